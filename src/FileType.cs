/// <summary>
/// File kinds of the open/save dialogs; each value indexes FileOpen's and FileSave's filter arrays.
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
