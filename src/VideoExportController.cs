/*
 * Renders the video after a save dialog. The dialog opens in the folder of the last saved render,
 * or in Documents when there is none yet, and offers the WebM type when transparency is on. A
 * cancelled dialog stops there; otherwise the path is kept, the render menu is closed and the
 * recording coroutine is started on the GameController.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// The Render button: asks where to save the video, then starts the render.
/// </summary>
public class VideoExportController : MonoBehaviour
{
    public static string LastRenderPath = string.Empty;

    public AnimationSettingsController AnimationSettings;

    public void Render()
    {
        bool transparent = UiController.TransparentVideo;
        string folder = string.IsNullOrEmpty(LastRenderPath) ? FileOperations.GetPath(KnownFolder.Documents) : Path.GetDirectoryName(LastRenderPath);
        string path = FileOperations.Save("Save video", folder, transparent ? FileType.Webm : FileType.Video, AnimationSettings.GetVideoFileName());
        if (string.IsNullOrEmpty(path))
        {
            return;
        }

        LastRenderPath = path;
        RecordingSettingsController.Instance.ShowHideMenuPanel(false);
        GameController.Instance.StartCoroutine(GameController.Instance.GenerateAnimationToRecord(path, transparent));
    }
}
