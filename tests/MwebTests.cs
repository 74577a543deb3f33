using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// Every run of mweb empties the same <temp>/mweb folder, so the runs must not overlap.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MwebTests
{
    static string Mweb(string args, string input = "", string workDir = null)
    {
        var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mweb.exe") + "\" " + args)
        {
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = workDir ?? Directory.GetCurrentDirectory(),
        };
        using (var process = Process.Start(start))
        {
            process.StandardInput.Write(input);
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }

    [Fact]
    public void HelpListsTheCommandsAfterAMissingPageError()
    {
        string output = Mweb("nope.mweb -help -fast");

        int error = output.IndexOf("Error: Not a file or file doesnt exist");
        Assert.True(error >= 0, output);
        Assert.True(output.IndexOf("-fast, skips the output") > error, output);
        Assert.Contains("-help, prints all commands", output);
        Assert.Contains("-export, exports .mweb as .html to project-folder/Exported", output);
    }

    [Fact]
    public void WithoutFastItWaitsForALineAndQuitsWithIt()
    {
        string output = Mweb("nope.mweb", "bye\n");

        Assert.Contains("Quiting with exit signature of bye", output);
    }
}
