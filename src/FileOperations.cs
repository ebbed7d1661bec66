using System;
using UnityEngine;

public static class FileOperations
{
	public static string Open (string Title, string StartupFolder, FileType FileTypesInt)
	{
		return FileOpen.OpenDialog (Title, StartupFolder, FileTypesInt);
	}

	public static string Save (string Title, string StartupFolder, FileType FileTypesInt, string fileName = "")
	{
		return FileSave.OpenDialog (Title, StartupFolder, FileTypesInt, fileName);
	}

	public static string GetPath (KnownFolder knownFolder)
	{
		// KnownFolder is passed where an Environment.SpecialFolder is expected, so its values must
		// match that enum.
		var desktopDir = Environment.GetFolderPath(knownFolder);

		return desktopDir;
	}
}
