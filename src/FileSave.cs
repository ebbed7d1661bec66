/*
 * Opens a save dialog whose filter is one extension chosen by FileType; FileType values 0, 1 and 2
 * select mp4, mov and webm, 3 png and 4 eic.
 */
using System.IO;
using UnityEngine;

public static class FileSave {
    private static string PathToEXE = "FileOperationsSave";

    static class FileTypes
    {
        static string[] FileTypesArray = {
            "mp4", // Video file type
            "mov",
            "webm",
            "png", // Image file type
            "eic" // ChangeList file type
        };

        public static string GetTypeArgument(FileType type)
        {
            return FileTypesArray[(int)type];
        }
    }

    public static string OpenDialog(string Title, string StartupFolder, FileType fileType, string fileName = "")
    {
        return OpenFileDialog.SaveFileWithFilter(StartupFolder, FileTypes.GetTypeArgument(fileType), Title, fileName);
    }
}
