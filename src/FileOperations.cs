/*
 * Single entry point for file dialogs and known folder paths; Open and Save forward to FileOpen
 * and FileSave, which pick the extension filters.
 */
using System;
using UnityEngine;

public static class FileOperations
{
	public static string Open (string Title, string StartupFolder, FileType fileType)
	{
		return FileOpen.OpenDialog (Title, StartupFolder, fileType);
	}

	public static string Save (string Title, string StartupFolder, FileType fileType, string fileName = "")
	{
		return FileSave.OpenDialog (Title, StartupFolder, fileType, fileName);
	}

	public static string GetPath (KnownFolder knownFolder)
	{
		// KnownFolder's values are Environment.SpecialFolder's, so the cast maps it directly.
		return Environment.GetFolderPath((Environment.SpecialFolder)knownFolder);
	}
}
