using System;
using System.IO;
using Xunit;

// The stand-ins read the data folder named by a process-wide environment variable.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh stand-in data folder for one test, named by CIMACCESSOR_STANDIN_DATA.
/// </summary>
public class StandInData : IDisposable
{
    /// <summary>
    /// A new Guid per instance keeps each test's files apart from every other run.
    /// </summary>
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "cimaccessor-" + Guid.NewGuid().ToString("N"));

    public StandInData()
    {
        Directory.CreateDirectory(Folder);
        Environment.SetEnvironmentVariable("CIMACCESSOR_STANDIN_DATA", Folder);
    }

    /// <summary>
    /// Parent folders are created first, so nested relative paths can be written directly.
    /// </summary>
    public void Write(string path, string text)
    {
        var file = Path.Combine(Folder, path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }

    public virtual void Dispose()
    {
        // The deletion is recursive, taking every file the test wrote.
        Directory.Delete(Folder, true);
    }
}
