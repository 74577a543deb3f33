/*
 * Prints coloured console status lines, resetting the colour after each: green for finished, red
 * for errors, yellow for data.
 */
using System;

public class printmessage
{
    /// <summary>
    /// Becomes "yes" on the first error and is never reset here.
    /// </summary>
    public static string withError = "no";
    public static void finished() {
        Console.ForegroundColor = ConsoleColor.Green;
        Console.WriteLine("Finished");
        Console.ResetColor();
         
    }
    public static void error(string reason) {
        withError = "yes";
        Console.ForegroundColor = ConsoleColor.Red;
        Console.WriteLine("Error: " + reason);
        Console.ResetColor();
    }
    public static void data(string reason) {
        Console.ForegroundColor = ConsoleColor.Yellow;
        Console.WriteLine("DATA: " + reason);
        Console.ResetColor();
    }
}
