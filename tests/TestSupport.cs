using System;
using System.Collections.Generic;
using System.IO;
using Foundation.Logging;
using Microsoft.Win32;
using Xunit;

// The tests share the registry, the user's folders and the test folder's FirstTime folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A key under HKEY_CURRENT_USER; what the test made of its path is deleted again. Each call opens
/// the key anew: under Mono an open key neither sees nor keeps what others write.
/// </summary>
public sealed class TempUserKey : IDisposable
{
    private readonly string _path;
    private readonly string _made;

    public TempUserKey(string path)
    {
        _path = path;
        var parts = path.Split('\\');
        for (var i = 1; i <= parts.Length && _made == null; i++)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(string.Join("\\", parts, 0, i)))
            {
                _made = key == null ? string.Join("\\", parts, 0, i) : null;
            }
        }

        Registry.CurrentUser.CreateSubKey(path).Dispose();
    }

    public object GetValue(string name)
    {
        using (var key = Registry.CurrentUser.OpenSubKey(_path))
        {
            return key.GetValue(name);
        }
    }

    public void SetValue(string name, object value)
    {
        using (var key = Registry.CurrentUser.OpenSubKey(_path, true))
        {
            if (value == null)
            {
                key.DeleteValue(name, false);
            }
            else
            {
                key.SetValue(name, value);
            }
        }
    }

    public void Dispose()
    {
        if (_made != null)
        {
            Registry.CurrentUser.DeleteSubKeyTree(_made, false);
        }
    }
}

/// <summary>
/// A file of the user's that the test may change: put back as it was afterwards.
/// </summary>
public sealed class TempFile : IDisposable
{
    private readonly string _path;
    private readonly byte[] _before;
    private readonly bool _folderExisted;

    public TempFile(string path)
    {
        _path = path;
        _before = File.Exists(path) ? File.ReadAllBytes(path) : null;
        _folderExisted = Directory.Exists(System.IO.Path.GetDirectoryName(path));
    }

    public void Dispose()
    {
        if (!_folderExisted)
        {
            Directory.Delete(System.IO.Path.GetDirectoryName(_path), true);
        }
        else if (_before == null)
        {
            File.Delete(_path);
        }
        else
        {
            File.WriteAllBytes(_path, _before);
        }
    }
}

public class RecordingLog : ILog
{
    public List<string> Entries { get; } = new List<string>();

    public void LogException(Exception e) => Entries.Add("exception: " + e.Message);
    public void LogException(Exception e, string message) => Entries.Add("exception: " + message);
    public void LogError(string message) => Entries.Add("error: " + message);
    public void LogInfo(string message) => Entries.Add("info: " + message);
}

public static class TempFolder
{
    public static string Create()
    {
        var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }
}
