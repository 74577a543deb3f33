/*
 * Console entry point that takes a source file path and optional flags from the command line, then
 * runs a fixed pipeline: convert the file to text, compile it with PageCompiler, convert the text
 * to HTML, and finally export or run the result. The flag printmessage.withError is re-read before
 * each stage, so a stage runs only while it still reads "no". The flags live in the static command
 * array and in PageCompiler.commandsUsed. The -help and -fast flags are handled only after the
 * pipeline finishes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace mweb1._0
{
    class Program
    {
        /// <summary>
        /// These static initializers copy the other classes' values once, when Program is first
        /// initialised, so later changes to those fields are not seen here.
        /// </summary>
        static string tempPath = filemanagement.tempPath;
        static string mwebDir = filemanagement.mwebDir;

        static string fileName = PageCompiler.fileName;
        static string filePath = PageCompiler.filePath;
        /// <summary>
        /// Used only in the export and run result messages.
        /// </summary>
        static string outPutFileType = PageCompiler.outPutFileType;

        static string closeInput = "";
        /// <summary>
        /// Stays null unless at least one flag follows the file path; both loops over it below
        /// first check PageCompiler.commandsUsed.
        /// </summary>
        public static string[] command;


        static void Main(string[] args)
        {
            string testerror = printmessage.withError;
            // Resets the working files before any argument is examined.
            filemanagement.resetfiles();

            // Replaces the passed args with the full command line, whose element 0 is the program
            // path. The source file is therefore args[1] and flags start at index 2. For example,
            // "mweb page.mweb -export -fast" gives length 4 and command = ["-export", "-fast"].
            args = System.Environment.GetCommandLineArgs();

            // Printed count includes the program path.
            Console.WriteLine(args.Length);

            if (args.Length >= 2)
            {
                if (args.Length >= 3)
                {

                    PageCompiler.commandsUsed = true;
                    int argcount = args.Count();

                    int c = 2;

                    List<string> commandList = new List<string>();

                    // Copies args[2] through the last argument, stopping when c reaches argcount.
                    while(c != argcount)
                    {
                        commandList.Add(args[c]);
                        c += 1;
                    }

                    command = commandList.ToArray();

                    printmessage.data("COMMAND: " + string.Join(" ", command));
                }
                // A missing file is only reported here; whether the later stages run depends on
                // the withError flag, not on this branch.
                if (File.Exists(args[1]))
                {

                    filePath = args[1];

                    fileName = Path.GetFileName(filePath);


                    // Gives filemanagement the name and path; the local fileName is also kept for
                    // the result messages.
                    filemanagement.passFileAsVars(fileName, filePath);

                    printmessage.data("FileName-" + fileName + " FilePath-" + filePath);
                }
                else
                {
                    printmessage.error("Not a file or file doesnt exist");

                }
            }
            else
            {
                printmessage.error("NO FILE SPECIFIED");

            }

            Console.WriteLine(" ");
            Console.WriteLine(" ");

            Console.WriteLine(" ");
            Console.WriteLine(" ");

            Console.WriteLine(" ");
            Console.WriteLine(" ");

            Console.WriteLine("Hello, World! This is v1.0 of mweb");

            Console.WriteLine(" ");
            Console.WriteLine(" ");

            Console.WriteLine("============");

            testerror = printmessage.withError;

            if (testerror == "no")
            {
                Console.WriteLine("converting mweb into readable txt...");
                // Receives command, which may be null when no flags were given.
                filemanagement.mweb2txt(command);
                Console.WriteLine("============");
            }

            testerror = printmessage.withError;

            if (testerror == "no")
            {
                Console.WriteLine("Compiling aspects...");
                PageCompiler.beginCompile(command);
                Console.WriteLine("============");
            }

            testerror = printmessage.withError;

            if (testerror == "no")
            {
                Console.WriteLine("Converting temp txt into html...");
                filemanagement.txt2html();
                Console.WriteLine("============");
            }


            testerror = printmessage.withError;

            if (testerror == "no")
            {

                // Records whether any export happened, so that running the project is skipped
                // after an export.
                bool doneExport = false;

                if (PageCompiler.commandsUsed)
                {

                    // Every "-export" occurrence triggers its own export, so a repeated flag
                    // exports more than once.
                    foreach (string co in command)
                    {
                        if(co == "-export")
                        {
                            doneExport = true;
                            Console.WriteLine("exporting html...");
                            PageCompiler.exportProj();
                            Console.WriteLine("============");

                            testerror = printmessage.withError;

                            // Only "yes" and "no" produce a message; any other flag value prints
                            // nothing.
                            if(testerror == "yes")
                            {
                                Console.ForegroundColor = ConsoleColor.DarkYellow;


                                Console.WriteLine("");
                                Console.WriteLine("Treid to export " + fileName + " as " + outPutFileType + " but returned error(s)");
                                Console.WriteLine("");
                            }

                            if (testerror == "no")
                            {
                                Console.ForegroundColor = ConsoleColor.DarkGreen;

                                Console.WriteLine("");
                                Console.WriteLine("exported " + fileName + " as " + outPutFileType);
                                Console.WriteLine("");
                            }

                        }
                    }

                }

                // Without -export, the compiled project is run instead.
                if (!doneExport)
                {
                    Console.WriteLine("running html...");
                    PageCompiler.runProj();
                    Console.WriteLine("============");

                    testerror = printmessage.withError;

                    if (testerror == "yes")
                    {
                        Console.ForegroundColor = ConsoleColor.DarkYellow;

                        Console.WriteLine("");
                        Console.WriteLine("Treid to run " + fileName + " as " + outPutFileType + " but returned error(s)");
                        Console.WriteLine("");
                    }

                    if (testerror == "no")
                    {
                        Console.ForegroundColor = ConsoleColor.DarkGreen;

                        Console.WriteLine("");
                        Console.WriteLine("Ran " + fileName + " as " + outPutFileType);
                        Console.WriteLine("");
                    }

                }

            }
            Console.WriteLine("-=DONE=-");
            // Undoes the green or yellow colour set by the result messages.
            Console.ResetColor();


            Console.WriteLine("");

            Console.WriteLine("");

            bool fastcommand = false;


            // Flags are checked after the pipeline, so -help prints its list only after the
            // compile has already run.
            if (PageCompiler.commandsUsed)
            {
                foreach (string co in command)
                {
                    if (co == "-help")
                    {
                        Console.WriteLine("-fast, skips the output");
                        Console.WriteLine("-help, prints all commands");
                        Console.WriteLine("-export, exports .mweb as .html to project-folder/Exported");

                        Console.WriteLine(" ");

                        Console.WriteLine(" ");
                    }

                    if (co == "-fast")
                    {
                        fastcommand = true;
                    }
                }
            }

            // Keeps the console open by waiting for a line of input unless -fast was given.
            if (fastcommand == false)
            {
                Console.WriteLine("Type any thing and press enter to quit. (Note you can turn this off by adding the -fast command, use -help for info on all commands)");
                closeInput = Console.ReadLine();
                // Echoes whatever text was typed before Enter.
                Console.WriteLine("Quiting with exit signature of " + closeInput);
            }

            
        }
    }
}
