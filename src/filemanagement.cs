/*
 * Sets up working folders under the system temp path, records the user's source file, copies it
 * into the temp folder as a .txt file and then renames that file to the output type, reporting
 * each step on the console. All methods share the static path fields, so calls run in order:
 * resetfiles, passFileAsVars, then mweb2txt or writeToTxt to set TXTfile, and last txt2html, which
 * renames whatever TXTfile points to.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Policy;

public class filemanagement
{
    
    /// <summary>
    /// GetTempPath ends with a directory separator, so the paths below are built by plain
    /// concatenation.
    /// </summary>
    public static string tempPath = Path.GetTempPath();
    public static string mwebDir = "mweb" + Path.DirectorySeparatorChar;
    public static string permDir = "762rhui78s8/";
    public static string HTMLfileName = "index.html";
    /// <summary>
    /// Default working text file; mweb2txt and writeToTxt replace it with the path they produce.
    /// </summary>
    public static string TXTfile = tempPath + mwebDir + "index.txt";
    public static string pathToHtmFile = "";

    public static string userFileName = "";
    public static string userFilePath = "";
    public static string userFileTempPath = "";
    public static string userFileDir = "";

    private static string outPutFileType = PageCompiler.outPutFileType;
    /// <summary>
    /// Recursively deletes the mweb working folder and recreates it, so each run starts empty. The
    /// permDir folder is only created when missing, so it keeps its contents between runs.
    /// </summary>
    public static void resetfiles()
    {
        //para: tempPath, mwebDir
        string TempFolderPath = tempPath + mwebDir;
        string permFolderPath = tempPath + permDir;

        if (Directory.Exists(TempFolderPath)) {
            DirectoryInfo di = new DirectoryInfo(TempFolderPath);
            di.Delete(true);
            Console.WriteLine("DELETING old files in " + TempFolderPath);
        }
        if (!Directory.Exists(TempFolderPath))
        {

            Directory.CreateDirectory(TempFolderPath);
            Console.WriteLine("CREATING dir" + TempFolderPath);
        }

        if (!Directory.Exists(permFolderPath))
        {

            Directory.CreateDirectory(permFolderPath);
        }
    }
    /// <summary>
    /// Stores the chosen file's name, full path and folder for the later steps; an empty path is
    /// only reported and does not stop the run.
    /// </summary>
    public static void passFileAsVars(string filename, string filepath) {
        userFileName = filename;
        userFilePath = filepath;
        userFileDir =Path.GetDirectoryName( Path.GetFullPath(filepath));
        if (userFilePath == "") {
            Console.WriteLine("No file. ");
        }
        Console.WriteLine(" ");
        Console.WriteLine(" ");
        Console.WriteLine("File: " + userFileName);
        Console.WriteLine("Path: " + userFilePath);
    }

    public static void CopyDirectory(string sourceDir, string destinationDir, bool recursive, string folderName)
    {
        // The folder name is appended with no separator, and recursive calls pass an empty name,
        // so only the top level gets the suffix.
        destinationDir += folderName;
        // Get information about the source directory
        var dir = new DirectoryInfo(sourceDir);

        // Check if the source directory exists
        if (!dir.Exists)
            return;

        // Cache directories before we start copying
        DirectoryInfo[] dirs = dir.GetDirectories();

        // Create the destination directory
        Directory.CreateDirectory(destinationDir);

        // Get the files in the source directory and copy to the destination directory
        foreach (FileInfo file in dir.GetFiles()){
            string targetFilePath = Path.Combine(destinationDir, file.Name);
            // CopyTo without overwrite fails if the target file already exists.
            file.CopyTo(targetFilePath);
        }

        // If recursive and copying subdirectories, recursively call this method
        if (recursive)
        {
            foreach (DirectoryInfo subDir in dirs)
            {
                string newDestinationDir = Path.Combine(destinationDir, subDir.Name);
                CopyDirectory(subDir.FullName, newDestinationDir, true, "");
            }
        }
    }
    /// <summary>
    /// Copies the user's .mweb file into the temp folder and renames it to a .txt file.
    /// </summary>
    public static void mweb2txt(string[] args)
    {
        
        Console.WriteLine("CHANGING mweb to txt");
        // The copy keeps the user's file name, e.g. page.mweb becomes tempPath\mweb\page.mweb,
        // then page.txt after the move; the folder must already exist from resetfiles.
        string fileOrigPath = tempPath + mwebDir + userFileName;
        string fileNewPath = userFilePath;

        Console.WriteLine("Copying " + fileNewPath + " to " + fileOrigPath);
        File.Copy(fileNewPath, fileOrigPath, true);
        System.Console.WriteLine("Converting file" );
        File.Move(fileOrigPath, Path.ChangeExtension(fileOrigPath, ".txt"));
        Console.WriteLine("Changing " + fileOrigPath + " to " + Path.ChangeExtension(fileOrigPath, ".txt"));

        TXTfile = Path.ChangeExtension(fileOrigPath, ".txt");
        Console.WriteLine(TXTfile);

        printmessage.finished();
    }
    public static void writeToTxt(string[] writeThis, string filePath)
    {
        // Lines are written only when the file is new and an existing file is left unchanged;
        // either way its content is echoed to the console and it becomes TXTfile.
        if (!File.Exists(filePath))
        {
            using (StreamWriter sw = File.CreateText(filePath))
            {
                foreach (string w in writeThis)
                {
                    sw.WriteLine(w);
                }
            }
        }

        using (StreamReader sr = File.OpenText(filePath))
        {
            string s = "";
            while ((s = sr.ReadLine()) != null)
            {
                Console.WriteLine(s);
            }
        }
        TXTfile = filePath;
    }
    /// <summary>
    /// Renames the temp text document to the output file type.
    /// </summary>
    public static void txt2html() {

        Console.WriteLine("CHANGING temp doc to html");

        string path = TXTfile;
        if(File.Exists(path)){
            string fileType = PageCompiler.outPutFileType;
            // The new name uses the stem of userFileName in TXTfile's folder, e.g.
            // tempPath\mweb\page.txt with page.mweb and type html becomes page.html.
            File.Move(path, Path.ChangeExtension(Path.GetDirectoryName(path) + Path.DirectorySeparatorChar + userFileName, fileType));
            HTMLfileName = Path.ChangeExtension(Path.GetDirectoryName(path) + Path.DirectorySeparatorChar + userFileName, fileType);
            pathToHtmFile = HTMLfileName;

            Console.WriteLine("New file path: " + pathToHtmFile);
            Console.WriteLine("New file name: " + HTMLfileName);

            printmessage.finished();
        }
        else
        {
            printmessage.error("CANT FIND TEMP DOC");
        }
        
    }

}
