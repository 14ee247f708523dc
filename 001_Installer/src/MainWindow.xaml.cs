/*
 * Drives the installer window. The constructor registers a loader for embedded DLLs, loads the
 * layout, points InitializeInstall's static callbacks at this window, builds the installer,
 * applies embedded images and then reads the command line. --s or --S hides the window and may
 * start installation at once, and --Help hides and closes it. The callbacks use Dispatcher.Invoke
 * so they can be called from any thread, and the buttons start installation, close the window or
 * launch the installed client.
 */
#region

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using IWshRuntimeLibrary;
using Microsoft.Win32;
using MessageBox = System.Windows.MessageBox;
using Orientation = System.Windows.Controls.Orientation;
using Path = System.IO.Path;
using Point = System.Windows.Point;

#endregion

namespace Installer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Created once in the constructor. The callbacks' catch blocks use it to write failures to
        /// the log.
        /// </summary>
        InitializeInstall installer;

        public MainWindow()
        {
            // Hooked before InitializeComponent because the runtime raises AssemblyResolve only
            // when normal probing fails, and DLLs carried as embedded resources can be found only
            // through this handler.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomainOnAssemblyResolve;

            try
            {
                InitializeComponent();
            }
            catch (Exception exx)
            {
                MessageBox.Show("Failed to load"+exx.GetBaseException());
            }
       
            //Esable Callback delegates
            InitializeInstall.UpdateProgressAction = UpdateProgress;
            // These static hooks are set before the installer is built or started, so its
            // progress, close, text and view updates already reach this window.
            InitializeInstall.SendClose = SendClose;
            InitializeInstall.UpdateOutPut = SetDisplay;
            InitializeInstall.DisplayView = SetView;
            //Initilize installer
                    
            installer = new InitializeInstall();
            installer.BuildInstaller();
            InitializeGraphic();

            // The first element is the executable path. Contains needs an exact, case-sensitive
            // match, so only --s, --S and --Help are recognised below.
            var args = Environment.GetCommandLineArgs();

            if(!args.Contains("--Help")){

           
                if (args.Contains("--s")||args.Contains("--S")) {
                    
                    Hide();
                
                    // When EnabledVdiUpdate returns true, StartInstallation is not called here.
                    if (!installer.EnabledVdiUpdate()) {
                        installer.StartInstallation();    
                    }

                
                }
                
            }

            if (args.Contains("--Help")) {
                
                Hide();
                Close();
            }

        }

        Assembly CurrentDomainOnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            var folderPath = "Installer.Dll.";
            // Example: a request for "Foo.Core, Culture=neutral, PublicKeyToken=null" keeps
            // "Foo.Core" and looks up the resource "Installer.Dll.Foo.Core.dll".
            var assemblyName = args.Name.Split(',')[0].Trim();

            var assembly = Assembly.GetExecutingAssembly();
            var resourcename = folderPath + assemblyName + ".dll";


            var input = assembly.GetManifestResourceStream(resourcename);
            // Returning null lets the runtime report its usual load failure when the DLL is not
            // embedded.
            if (input == null) return null;

            // Assembly.Load takes a byte array, so the resource is copied in 16 KiB chunks until
            // Read returns 0.
            var buffer = new byte[16*1024];
            byte[] data = null;
            using (input)
            using (var ms = new MemoryStream()) {
                int read;

                while ((read = input.Read(buffer,0,buffer.Length))>0) {
                    ms.Write(buffer,0,read);
                }

                data = ms.ToArray();
            }

            return Assembly.Load(data);

        }

        private void InitializeGraphic()
        {
            var graphicStream = Assembly.GetExecutingAssembly()
                .GetManifestResourceStream("Installer.ClientGraphic.about page.bmp");

            if (graphicStream != null)
            {
                var bmp = new BitmapImage();
                bmp.BeginInit();
                bmp.StreamSource = graphicStream;
                // OnLoad decodes the image during EndInit, which is why the stream can be closed
                // right after. A missing resource leaves the sidebar unchanged.
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.EndInit();
                ImageSideBar.Source = bmp;
                graphicStream.Close();
            }

            var programIconstream = Assembly.GetExecutingAssembly()
                .GetManifestResourceStream("Installer.ClientGraphic.programIcon.ico");


            if (programIconstream != null)
            {
                MainWindowIcon.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(programIconstream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);

                programIconstream.Close();
            }
        }

        public void UpdateProgress(int progress)
        {
            try
            {
                Dispatcher.Invoke(() =>
                {

                    // Zero switches the bar to indeterminate. Any other value, e.g. 40, makes it
                    // determinate with Value 40.
                    if (progress == 0)
                    {
                        InstallerProgress.IsIndeterminate = true;
                    }
                    else
                    {
                        InstallerProgress.IsIndeterminate = false;
                        InstallerProgress.Value = progress;
                    }

                });
            }
            catch (Exception ex)
            {
                installer.WriteTolog("failed001: "+ex.Message);
            }
        }

        public void SendClose(int close)
        {
            try
            {
                // Only a value of 1 closes the window; other values are ignored.
                Dispatcher.Invoke(() => { CheckClose(close); });
            }
            catch (Exception ex)
            {
                installer.WriteTolog("failed002: "+ex.Message);
            }
        }
        public void SetView(InstallationView view)
        {
            try
            {
                Dispatcher.Invoke(() => { SetCurrentView(view); });
            }
            catch (Exception ex)
            {
                installer.WriteTolog("failed003: " + ex.Message);
            }
        }

        public void SetCurrentView(InstallationView view)
        {
            var product = installer.GetApplicationName();
            // The application name is the one argument passed to GetText for texts that take it;
            // the others get null.
            var textdata = new[] {product};
            switch (view) {
                    
                case InstallationView.AlreadyInstalled:
                    DisplayTest1.Text = installer.GetApplicationName();
                    DisplayTest2.Text = installer.GetText("l_ApplicationIsInstalled",null);
                    ButtonCancel.Content = installer.GetText("ButtonCancel", null);
                    ButtonInstall.Content = installer.GetText("l_install", null);
                    // Only Cancel stays usable when the software is already installed.
                    ButtonInstall.IsEnabled = false;
                        
                    break;
                case InstallationView.Welcome:
                    DisplayTest1.Text =installer.GetText("l_FirstMessageThree",textdata);
                    DisplayTest2.Text = installer.GetText("l_FirstMessageOne",textdata)+"\r\n"+ installer.GetText("l_FirstMessageTwo",null);
                    ButtonCancel.Content = installer.GetText("ButtonCancel",null);
                    ButtonInstall.Content = installer.GetText("l_install",null);
                       
                    break;
                case InstallationView.Installation:
                    DisplayTest1.Text = installer.GetApplicationName();
                    DisplayTest2.Text = installer.GetText("l_Installing",null);
                    ButtonCancel.IsEnabled = false;
                    break;
                case InstallationView.InstallationDone:
               
                    DisplayTest1.Text = installer.GetApplicationName();
                    DisplayTest2.Text = installer.GetText("l_ProgramInstalled",textdata);
                    // The finished view clears the info text, hides Cancel and Install and shows
                    // only the Finish button.
                    InfoLabel.Text = "";
                    FinishButton.Content = installer.GetText("l_DoneButton",null);
                    ButtonCancel.Visibility = Visibility.Hidden;
                    ButtonInstall.Visibility = Visibility.Hidden;
                    FinishButton.Visibility = System.Windows.Visibility.Visible;
                     
                    break;
            }
        }

        public void SetDisplay(string message)
        {
            // Unlike the other callbacks it has no catch, so an exception from Invoke reaches the
            // caller.
            Dispatcher.Invoke(() => { InfoLabel.Text = message; });
        }


        private void CheckClose(int close)
        {
            if (close.Equals(1)) Close();
        }
      
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ButtonInstall_Click(object sender, RoutedEventArgs e)
        {
            InstallerProgress.Visibility = Visibility.Visible;
            InfoLabel.Visibility = Visibility.Visible;
            // The progress bar and info label are shown before the installation starts. Install is
            // disabled only after StartInstallation returns.
            installer.StartInstallation();
            ButtonInstall.IsEnabled = false;
        }

        private void FinishButton_OnClick(object sender, RoutedEventArgs e)
        {
            installer.StartPcClient();
        }
    }
}
