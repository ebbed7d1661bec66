/*
 * Opens a file dialog filtered to the comma-separated extensions listed for a FileType and returns
 * what OpenFileDialog.OpenFileWithFilter returns.
 */
using System.IO;
using UnityEngine;

public static class FileOpen {
    private static string PathToEXE = "FileOperations";

    static class FileTypes
    {
        static string[] FileTypesArray = {
            "ogv,mp4,3gp,flv,webm,avi,mkv,asf,mov,wmv", // Video file type
            string.Empty,
            string.Empty,
            "png,jpg,jpeg,tiff,bmp", // Image file type
            "eic", // ChangeList file type
            "mp3,wav,ogg" // Audio file type
        };

        public static string GetTypeArgument(FileType type)
        {
            // The enum value indexes the array directly, so entry order must match FileType
            // numbering: video 0, image 3, change list 4, audio 5.
            return FileTypesArray[(int)type];
        }
    }

    public static string OpenDialog(string Title, string StartupFolder, FileType fileType)
    {
        return OpenFileDialog.OpenFileWithFilter(StartupFolder, FileTypes.GetTypeArgument(fileType), Title);
    }
}
