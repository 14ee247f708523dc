/*
 * Sends text to the console of the process that launched the app, and builds a fixed list of
 * option-value pairs for exercising argument handling.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Installer
{
    public class Helper
    {
        [DllImport("Kernel32.dll")]
        public static extern bool AttachConsole(int processId);

        public void WriteToConsole(string message)
        {
            // Passing -1 attaches to the parent process's console, so the WriteLine output appears
            // in the terminal that started the app.
            AttachConsole(-1);
            Console.WriteLine("\n" + message);
        }

        public string[] BuildArgumentsTest()
        {
            string[] args = {
                "--Path", @"C:\Users\jdoe\Desktop\TestInstall\test",
                "--Start", "true",
                "--S",  "true",
                "--Enablevdi", "true",
                "--Cachedelay", "100",
                "--Defaultdriveletter", "j:",
                "--Metadatalocation","roaming",
                "--Setdriveletter","true"   };

            return args;
        }
    }
}
