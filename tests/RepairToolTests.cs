/*
 * Runs the built repair tool under mono in a fresh temp folder and checks its exit code, console
 * output and what is left in the folder. One test fills the folder with the two files and the Meta
 * and Download trees the tool should clear, plus a launcher copy, and expects only that launcher
 * to remain. The other uses an empty folder and expects missing-file reports, a launch error and a
 * wait for Enter.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

public class RepairToolTests
{
    static string Built(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);

    /// <summary>
    /// A random name gives each test its own empty folder.
    /// </summary>
    static string NewGameFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

    // Runs the built tool with mono in the game folder, as a user does.
    static Process Start(string dir) => Process.Start(new ProcessStartInfo("mono", "\"" + Built("ESO_Repair_Tool.exe") + "\"")
    {
        WorkingDirectory = dir, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
    });

    [Fact]
    public void RepairsTheFolderAndLaunchesTheLauncher()
    {
        var dir = NewGameFolder();
        File.WriteAllText(Path.Combine(dir, "Game.version"), "1");
        File.WriteAllText(Path.Combine(dir, "eso-launcher.env.production-meta.json"), "{}");
        foreach (var folder in new[] { "Meta", "Download" })
        {
            Directory.CreateDirectory(Path.Combine(dir, folder, "sub"));
            File.WriteAllText(Path.Combine(dir, folder, "a"), "");
            File.WriteAllText(Path.Combine(dir, folder, "sub", "b"), "");
        }
        File.Copy(Built("ESO_Launcher.exe"), Path.Combine(dir, "ESO_Launcher.exe"));

        var tool = Start(dir);
        tool.StandardInput.Close(); // a tool that fails here gets no Enter and ends
        // ReadToEnd returns only once the tool closes its output, which in practice means it has
        // exited.
        var output = tool.StandardOutput.ReadToEnd();
        tool.WaitForExit();

        Assert.Equal(0, tool.ExitCode);
        // A single expected entry proves both subfolders, their nested files and both top-level
        // files are gone.
        Assert.Equal(new[] { "ESO_Launcher.exe" }, Directory.GetFileSystemEntries(dir).Select(Path.GetFileName));
        // The expected text uses "Version" while the file written is "Game.version", so this
        // matches the tool's message.
        Assert.Contains("Deleted Game.Version", output);
        Assert.Contains("Deleted eso-launcher.env.production-meta.json", output);
        Assert.Contains("Launching Game...", output);
        Assert.Contains("Launcher stand-in started in " + dir, output);
    }

    [Fact]
    public void ReportsMissingFilesAndWaitsForEnterWhenTheLauncherIsMissing()
    {
        var tool = Start(NewGameFolder());
        // False here means the tool was still running after two seconds, blocked waiting for
        // Enter.
        Assert.False(tool.WaitForExit(2000));
        tool.StandardInput.WriteLine();
        var output = tool.StandardOutput.ReadToEnd();
        tool.WaitForExit();

        Assert.Contains("Unable to Locate Game.Version", output);
        Assert.Contains("Unable to Locate eso-launcher.env.production-meta.json", output);
        // Process.Start throws Win32Exception when the file to run cannot be found.
        Assert.Contains("Error: System.ComponentModel.Win32Exception", output);
    }
}
