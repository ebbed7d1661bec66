using System;

/// <summary>
/// Folders the file dialogs start in; the values are those of Environment.SpecialFolder.
/// </summary>
public enum KnownFolder
{
    Documents = (int)Environment.SpecialFolder.MyDocuments,
    Music = (int)Environment.SpecialFolder.MyMusic,
    Pictures = (int)Environment.SpecialFolder.MyPictures
}
