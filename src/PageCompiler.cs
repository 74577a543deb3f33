/*
 * Reads a page description file whose lines name aspects, checks its fixed start and end lines,
 * and joins each aspect's code from a JSON project file into one output list written to a temp
 * file. beginCompile must run before runProj or exportProj in the same process for them to use the
 * output extension it reads from the project; until then outPutFileType stays ".html". runProj and
 * exportProj both rebuild the same page path from filemanagement's TXTfile directory and
 * userFileName. All state lives in static fields shared across calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

public class PageCompiler
{

    /// <summary>
    /// Static fields initialise in textual order, so tempPath and mwebDir must stay above filePath,
    /// which concatenates them.
    /// </summary>
    private static string tempPath = filemanagement.tempPath;
    private static string mwebDir = filemanagement.mwebDir;
    public static string filePath = tempPath + mwebDir;
    public static string fileName = "index.mweb";
    public static string outPutFileType = ".html";
    /// <summary>
    /// Only when this is true does beginCompile scan its commands argument for "-export".
    /// </summary>
    public static bool commandsUsed = false;

    public static void GetMweb()

    {

    }


    public static void runProj()

    {

        // The page path is the directory of filemanagement.TXTfile plus userFileName, with its
        // extension swapped for outPutFileType; for example userFileName "site.txt" becomes
        // "site.html" by default.
        string cmdStartPath = Path.ChangeExtension(Path.GetDirectoryName(filemanagement.TXTfile) + Path.DirectorySeparatorChar + filemanagement.userFileName, PageCompiler.outPutFileType);
        Console.WriteLine("Checking " + cmdStartPath);
        if (File.Exists(cmdStartPath))
        {
            Console.WriteLine("Opening: " + cmdStartPath + " as html");
            Console.WriteLine("CMD: " + cmdStartPath);
            // On Unix the path is handed to xdg-open, quoted so spaces stay one argument; other
            // platforms pass the path straight to Process.Start.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                System.Diagnostics.Process.Start("xdg-open", "\"" + cmdStartPath + "\"");
            }
            else
            {
                System.Diagnostics.Process.Start(cmdStartPath);
            }




        }
        else
            printmessage.error("HTML file not found");

    }

    public static void exportProj()

    {

        string cmdStartPath = Path.ChangeExtension(Path.GetDirectoryName(filemanagement.TXTfile) + Path.DirectorySeparatorChar + filemanagement.userFileName, PageCompiler.outPutFileType);
        string exportFolder = filemanagement.userFileDir;
        Console.WriteLine("Checking " + cmdStartPath);
        Console.WriteLine(cmdStartPath);
        if (File.Exists(cmdStartPath))
        {

            // The destination is userFileDir/Exported/ with the same file name and extension as
            // the source page.
            string copyPATH = Path.ChangeExtension(exportFolder + Path.DirectorySeparatorChar + "Exported" + Path.DirectorySeparatorChar + filemanagement.userFileName, PageCompiler.outPutFileType);
            string targetDir = exportFolder + Path.DirectorySeparatorChar + "Exported" + Path.DirectorySeparatorChar;

            if (Directory.Exists(targetDir))
            {
                // File.Move with two arguments throws if the destination exists, so an earlier
                // export is deleted first.
                if (File.Exists(copyPATH))
                {
                    File.Delete(copyPATH);
                }
            }
            if (!Directory.Exists(targetDir))
            {
                Directory.CreateDirectory(targetDir);
                Console.WriteLine("CREATING dir" + targetDir);
            }






            Console.WriteLine("Exporting: " + cmdStartPath + " to " + copyPATH);
            // This moves rather than copies, so afterwards the page no longer sits beside TXTfile
            // and runProj reports it as not found until it is built again.
            File.Move(cmdStartPath, copyPATH);


        }
        else
            printmessage.error("HTML file not found");

    }


    public static void beginCompile(string[] commands)
    {
        string aspectPath = filemanagement.TXTfile;
        string workSpace = filemanagement.userFileDir + Path.DirectorySeparatorChar;
        Console.WriteLine("Compile starting");

        Console.WriteLine("...");
        Console.WriteLine("Compile started");

        Console.WriteLine("Checking for propper page start");

        string[] allaspectTxt = File.ReadAllLines(aspectPath);

        string projectjsonFile = workSpace + allaspectTxt[0];
        printmessage.data(projectjsonFile);

        if (allaspectTxt[1] != "^html")
        {
            printmessage.error("Html startup aspect not found on line 2");
        }
        else if (allaspectTxt[2] != "^head")
        {
            printmessage.error("head aspect not found on line 3");
        }
        else if (allaspectTxt[3] != "^body")
        {
            printmessage.error("body aspect not found on line 4");

        }


        else
        {
            Console.WriteLine("Checking for proper page end");
            // The last line must be exactly ^end; the number in the error is this zero-based
            // index, so a ten-line file reports 9.
            int aspectNumber = allaspectTxt.Length - 1;
            Console.WriteLine(allaspectTxt[aspectNumber]);
            if (allaspectTxt[aspectNumber] != "^end")
            {

                printmessage.error("^end aspect not found on line " + aspectNumber);
            }
            else
            {

                bool CommandExport = false;
                if (commandsUsed == true)
                {
                    foreach (string command in commands)
                    {
                        
                        if (command == "-export")
                            CommandExport = true;
                    }
                }
                Console.WriteLine("Asoccianting ^aspects with json code");
                using (StreamReader r = new StreamReader(projectjsonFile))
                {
                    string json = r.ReadToEnd();
                    // Each ProjectObJ has an aspect name, a code list and a varibles list; entry 0
                    // must be ^System, and its code list holds the stylesheet href, the resource
                    // folder, the imported folder and the output extension, in that order.
                    List<ProjectObJ> item = JsonConvert.DeserializeObject<List<ProjectObJ>>(json);
                    List<string> AllAspectCodes = new List<string>();




                    if (item[0].aspect != "^System")
                    {
                        printmessage.error("Project.json missing ^System on aspect 0");
                        return;
                    }
                    outPutFileType = item[0].code[3];
                    if (CommandExport == false)
                    {
                        string resourcePath = item[0].code[1];



                        // Trimming the trailing separator after GetFullPath lets GetFileName
                        // return the last folder name, so "res/" yields "res" instead of an empty
                        // string.
                        string fullResourcePath = Path.GetFullPath(resourcePath)
                       .TrimEnd(Path.DirectorySeparatorChar);

                        string resourceDirName = Path.GetFileName(fullResourcePath);


                        string importedPath = item[0].code[2];
                        string fullImportedPath = Path.GetFullPath(importedPath)
                       .TrimEnd(Path.DirectorySeparatorChar);

                        string importedDirName = Path.GetFileName(fullImportedPath);
                        Console.WriteLine(resourceDirName);
                        // Unless exporting, both folders are copied into the temp directory, each
                        // under its own folder name wrapped in separators, such as "/res/".
                        filemanagement.CopyDirectory(importedPath, filemanagement.tempPath + filemanagement.mwebDir, true, Path.DirectorySeparatorChar + importedDirName + Path.DirectorySeparatorChar);
                        filemanagement.CopyDirectory(resourcePath, filemanagement.tempPath + filemanagement.mwebDir, true, Path.DirectorySeparatorChar + resourceDirName + Path.DirectorySeparatorChar);
                    }
                    // contin starts false and is only ever set to false, so the ^head condition
                    // below always holds.
                    bool contin = false;
                    foreach (string aspect in allaspectTxt)
                    {



                        // Text after the first '&' supplies values for the aspect's variables in
                        // order, for example "^title&Home".
                        string[] aspectSplit = aspect.Split('&');
                        string aspectName = aspectSplit[0];

                        int itemCount = item.Count;
                        int itemIndex = 0;

                        while (itemIndex != itemCount)
                        {


                            if (aspectName == item[itemIndex].aspect)
                            {

                                printmessage.data(aspectName + " == " + item[itemIndex].aspect);


                                if (aspectName == "^end")
                                {


                                    // These three comment lines go before the ^end entry's own
                                    // code.
                                    AllAspectCodes.Add("<! –– MADE WITH THE HELP OF MWEB v1.0 ––>");
                                    AllAspectCodes.Add("<! –– MWEB FROM 'https://tools.example/'' ––>");
                                    AllAspectCodes.Add("<! –– THANK YOU FOR USING MWEB*/ ––>");

                                }
                                if (aspectName == "^head")
                                {
                                    if (CommandExport == false || contin == false)
                                    {
                                        contin = false;
                                        // Each ^head match adds a stylesheet link to
                                        // item[0].code[0] ahead of that entry's code.
                                        AllAspectCodes.Add("<link rel='stylesheet' href='" + item[0].code[0] + "'>");
                                    }



                                }





                                foreach (string varibale in item[itemIndex].code)
                                { // checks for varibales






                                    int indexPosition = 1;
                                    string varibaletoPush = varibale;
                                    //THIS IS FOR IF ANY VARIBALES NEED EXTRA STUFF
                                    //AFTER THEM!!!
                                    foreach (string var_getmore in item[itemIndex].varibles)
                                    {
                                        if (varibale == var_getmore)
                                        {
                                            varibaletoPush = aspectSplit[indexPosition]; //PUSHES OTHER VARIBLES except for first.
                                        }

                                        indexPosition++;
                                    }



                                    Console.WriteLine(" " + aspectName + "(code) = " + varibaletoPush);

                                    AllAspectCodes.Add(varibaletoPush);
                                }
                                foreach (string dataChecking in item[itemIndex].varibles)
                                { // checks for varibales

                                    Console.WriteLine(dataChecking);
                                }


                            }
                            itemIndex++;

                        }

                        Console.WriteLine(" ");
                    }



                    Console.WriteLine("Writing Aspect to html");


                    Console.WriteLine(filemanagement.tempPath + filemanagement.mwebDir + "jsonCode.txt");
                    // The joined code goes to jsonCode.txt in the temp directory, one entry per
                    // line as writeToTxt lays it out.
                    filemanagement.writeToTxt(AllAspectCodes.ToArray(), filemanagement.tempPath + filemanagement.mwebDir + "jsonCode.txt");
                }
                Console.WriteLine(" ");
                Console.WriteLine(" ");
                Console.WriteLine(" ");
                Console.WriteLine(" ");

                printmessage.finished();



            }



        }
    }


}
