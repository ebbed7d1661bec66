/// <summary>
/// File kinds of the open/save dialogs; each value indexes the filter arrays of FileOpen and FileSave.
/// </summary>
public enum FileType
{
    Video,
    Mov,
    Webm,
    Images,
    ChangeList,
    Audio
}
