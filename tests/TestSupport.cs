using System;
using System.Collections.Generic;
using System.IO;
using Foundation.Logging;
using Microsoft.Win32;
using Xunit;

// The tests share the registry, the user's folders and the test folder's FirstTime folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A key under HKEY_CURRENT_USER that is deleted again when the test made it. Each call opens the
/// key anew: under Mono an open key neither sees nor keeps what others write.
/// </summary>
public sealed class TempUserKey : IDisposable
{
    private readonly string _path;
    private readonly bool _existed;

    public TempUserKey(string path)
    {
        _path = path;
        using (var key = Registry.CurrentUser.OpenSubKey(path))
        {
            _existed = key != null;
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
        if (!_existed)
        {
            Registry.CurrentUser.DeleteSubKeyTree(_path, false);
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

    public TempFile(string path)
    {
        _path = path;
        _before = File.Exists(path) ? File.ReadAllBytes(path) : null;
    }

    public void Dispose()
    {
        if (_before == null)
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
