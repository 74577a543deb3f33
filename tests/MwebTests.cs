/*
 * Runs mweb.exe under mono as a child process and checks what it prints and writes. Site builds a
 * throwaway site folder with a page, a project.json and two resource folders. Mweb runs the tool
 * in that folder, sends it stdin and collects its stdout. Exported reads back the exported page.
 * The tests cover export, run, page and project errors, variable filling, help and the exit
 * prompt, and they run one at a time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

// Every run of mweb empties the same <temp>/mweb folder, so the runs must not overlap.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MwebTests
{
    /// <summary>
    /// Takes mweb.exe from the test assembly's folder and uses the current directory when workDir
    /// is null. Only stdout is captured; stderr is not redirected.
    /// </summary>
    static string Mweb(string args, string input = "", string workDir = null)
    {
        var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mweb.exe") + "\" " + args)
        {
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = workDir ?? Directory.GetCurrentDirectory(),
        };
        start.EnvironmentVariables["BROWSER"] = "cat"; // xdg-open hands the page to cat in place of a browser
        using (var process = Process.Start(start))
        {
            process.StandardInput.Write(input);
            // Closing stdin after writing means any line mweb reads ends with this input.
            process.StandardInput.Close();
            // Output is read to the end before WaitForExit, so the child never stalls on a full
            // stdout pipe.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }

    /// <summary>
    /// '|' stands for a line break, which Site converts. The first line names the project file and
    /// each later line is one aspect. Values after '&amp;' fill that aspect's varibles in order, as
    /// the variable test shows.
    /// </summary>
    const string Page = "project.json|^html|^head|^body|^h1&Hello|^p&First para|^end";
    /// <summary>
    /// A JSON fragment without brackets, so Site can put the ^System entry in front and wrap the
    /// whole list.
    /// </summary>
    const string Aspects = @"{""aspect"":""^html"",""code"":[""<html>""],""varibles"":[]},
        {""aspect"":""^head"",""code"":[""<head></head>""],""varibles"":[]},
        {""aspect"":""^body"",""code"":[""<body>""],""varibles"":[]},
        {""aspect"":""^h1"",""code"":[""<h1>"",""TITLE"",""</h1>""],""varibles"":[""TITLE""]},
        {""aspect"":""^p"",""code"":[""<p>"",""TEXT"",""</p>""],""varibles"":[""TEXT""]},
        {""aspect"":""^a"",""code"":[""<a href="",""HREF"","">"",""TEXT"",""</a>""],""varibles"":[""TEXT"",""HREF""]},
        {""aspect"":""^end"",""code"":[""</body></html>""],""varibles"":[]}";

    // Writes <temp>/mweb-tests/<name>/site with the page, its project.json and both resource folders.
    static string Site(string name, string page, bool withSystem = true)
    {
        string dir = Path.Combine(Path.GetTempPath(), "mweb-tests", name);
        string site = Path.Combine(dir, "site");
        // Deleting the folder from an earlier run keeps old exports from making a test pass.
        if (Directory.Exists(dir))
            Directory.Delete(dir, true);
        Directory.CreateDirectory(Path.Combine(site, "assets"));
        Directory.CreateDirectory(Path.Combine(site, "imports"));
        File.WriteAllText(Path.Combine(site, "assets", "style.css"), "h1 { color: red; }");
        File.WriteAllText(Path.Combine(site, "imports", "extra.js"), "var x = 1;");
        File.WriteAllText(Path.Combine(site, "index.mweb"), page.Replace("|", "\n"));
        // Its code list holds, in order: the stylesheet path that ends up in the link tag, the
        // absolute assets and imports folders that a run copies, and the ".html" extension named
        // in the messages. The trailing comma lets it precede Aspects.
        string system = "{\"aspect\":\"^System\",\"code\":[\"assets/style.css\",\"" + site + "/assets\",\"" + site + "/imports\",\".html\"],\"varibles\":[]},";
        // With withSystem false the list starts straight with ^html, which the error theory
        // expects to fail on aspect 0.
        File.WriteAllText(Path.Combine(site, "project.json"), "[" + (withSystem ? system : "") + Aspects + "]");
        return dir;
    }

    static string[] Exported(string dir)
    {
        return File.ReadAllLines(Path.Combine(dir, "site", "Exported", "index.html"));
    }

    [Fact]
    public void ExportMovesThePageToExported()
    {
        string dir = Site("export", Page);

        // The working directory is the site itself, so the page path is bare.
        string output = Mweb("index.mweb -export -fast", "", Path.Combine(dir, "site"));

        Assert.Contains("exported index.mweb as .html", output);
        // The stylesheet link follows <html>, and three credit comments come just before the ^end
        // line.
        Assert.Equal(new[] { "<html>", "<link rel='stylesheet' href='assets/style.css'>", "<head></head>", "<body>",
            "<h1>", "Hello", "</h1>", "<p>", "First para", "</p>",
            "<! –– MADE WITH THE HELP OF MWEB v1.0 ––>", "<! –– MWEB FROM 'https://tools.example/'' ––>",
            "<! –– THANK YOU FOR USING MWEB*/ ––>", "</body></html>" }, Exported(dir));
    }

    [Fact]
    public void RunOpensThePageInTheBrowser()
    {
        string dir = Site("run", Page);

        string output = Mweb("site/index.mweb -fast", "", dir);

        string mweb = Path.Combine(Path.GetTempPath(), "mweb");
        // The page is rebuilt as newline-terminated text so its copies can be counted in the
        // output.
        string page = string.Join("\n", File.ReadAllLines(Path.Combine(mweb, "index.html"))) + "\n";
        Assert.Contains("Ran index.mweb as .html", output);
        // The compile echoes the page once; cat, standing in for the browser, prints it again.
        Assert.Equal(3, output.Split(new[] { page }, StringSplitOptions.None).Length);
        // A run copies both resource folders into <temp>/mweb.
        Assert.Equal(new[] { "style.css" }, Directory.GetFiles(Path.Combine(mweb, "assets")).Select(Path.GetFileName));
        Assert.Equal(new[] { "extra.js" }, Directory.GetFiles(Path.Combine(mweb, "imports")).Select(Path.GetFileName));
    }

    /// <summary>
    /// The first four cases break the html, head, body, end order, and the error names the line.
    /// The last case leaves out ^System.
    /// </summary>
    [Theory]
    [InlineData("project.json|^head|^head|^body|^end", true, "Html startup aspect not found on line 2")]
    [InlineData("project.json|^html|^body|^body|^end", true, "head aspect not found on line 3")]
    [InlineData("project.json|^html|^head|^head|^end", true, "body aspect not found on line 4")]
    [InlineData("project.json|^html|^head|^body|^p&no end", true, "^end aspect not found on line 4")]
    [InlineData(Page, false, "Project.json missing ^System on aspect 0")]
    public void BrokenPageOrProjectStopsBeforeExport(string page, bool withSystem, string error)
    {
        // Every case reuses the "broken" folder, and Site clears it first.
        string dir = Site("broken", page, withSystem);

        string output = Mweb("site/index.mweb -export -fast", "", dir);

        Assert.Contains("Error: " + error, output);
        Assert.False(Directory.Exists(Path.Combine(dir, "site", "Exported")), output);
    }

    [Fact]
    public void EachVariableTakesTheValueAtItsPosition()
    {
        // ^a gets two values, which map to TEXT and HREF in that order.
        string dir = Site("variables", "project.json|^html|^head|^body|^a&Click&x.html|^end");

        Mweb("site/index.mweb -export -fast", "", dir);

        // Skip(4) passes the html, link, head and body lines, leaving the five lines of ^a.
        Assert.Equal(new[] { "<a href=", "x.html", ">", "Click", "</a>" }, Exported(dir).Skip(4).Take(5));
    }

    [Fact]
    public void HelpListsTheCommandsAfterAMissingPageError()
    {
        string output = Mweb("nope.mweb -help -fast");

        int error = output.IndexOf("Error: Not a file or file doesnt exist");
        Assert.True(error >= 0, output);
        // Help text still follows the missing-page error, so the error does not stop the command
        // list.
        Assert.True(output.IndexOf("-fast, skips the output") > error, output);
        Assert.Contains("-help, prints all commands", output);
        Assert.Contains("-export, exports .mweb as .html to project-folder/Exported", output);
    }

    [Fact]
    public void WithoutFastItWaitsForALineAndQuitsWithIt()
    {
        // Without -fast, mweb waits for a line on stdin and names it in its quit message.
        string output = Mweb("nope.mweb", "bye\n");

        Assert.Contains("Quiting with exit signature of bye", output);
    }
}
