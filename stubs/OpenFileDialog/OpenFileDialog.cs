// Stand-in for the native file dialog plugin: prints the dialog's title and filter and takes the
// chosen path from the next input line (an empty line cancels).
using System;

public static class OpenFileDialog
{
    public static string OpenFileWithFilter(string startupFolder, string filter, string title)
    {
        return Ask(title, filter, startupFolder);
    }

    public static string SaveFileWithFilter(string startupFolder, string filter, string title, string fileName)
    {
        return Ask(title, filter, startupFolder + "/" + fileName);
    }

    static string Ask(string title, string filter, string start)
    {
        Console.WriteLine("[file dialog] " + title + " (" + filter + ") from " + start + ": type a path, or an empty line to cancel");
        string line = Console.In.ReadLine();
        return line == null ? string.Empty : line.Trim();
    }
}
