/*
 * Renders the recorder camera from CameraController into its target texture and encodes the pixels
 * as PNG. It then writes them to a path the user picks in a save dialog. LastSnapshotPath stores
 * the chosen path in PlayerPrefs, so the next dialog opens there. MakeSnapshot needs the Recorder
 * to have a targetTexture.
 */
using System;
using System.IO;
using UnityEngine;


public class TakeSnapshot : MonoBehaviour
{
	private static string LAST_SNAPSHOT_PATH_KEY = "LastSnapshotPath";

	public Camera camera;

	private static string lastSnapshotPath;
	public static string LastSnapshotPath
	{
		get
		{
			// The cached value is used for the rest of the process, so PlayerPrefs is read only
			// while the cache is null or empty. Until a path is stored, the Pictures folder is
			// used.
			if(string.IsNullOrEmpty(lastSnapshotPath)) {
				lastSnapshotPath = PlayerPrefs.GetString(LAST_SNAPSHOT_PATH_KEY, FileOperations.GetPath(KnownFolder.Pictures));
			}
			return lastSnapshotPath;
		}
		set
		{
			lastSnapshotPath = value;
			PlayerPrefs.SetString(LAST_SNAPSHOT_PATH_KEY, value);
		}
	}

	public void MakeSnapshot()
	{

		Camera camera = CameraController.Instance.Recorder;
		string defaultName = string.Format("snapshot_{0}x{1}_{2}", camera.targetTexture.width, camera.targetTexture.height, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
		
		Texture2D snapshot = new Texture2D(camera.targetTexture.width,
                                           camera.targetTexture.height, TextureFormat.ARGB32, false);
    	camera.Render();
		
		// ReadPixels copies from the currently active RenderTexture, so the recorder's target must
		// be made active first.
		RenderTexture.active = camera.targetTexture;
		snapshot.ReadPixels(new Rect(0, 0, camera.targetTexture.width, camera.targetTexture.height), 0, 0);
		
		byte[] bytes = snapshot.EncodeToPNG();
		Destroy(snapshot);
		
		string filepath = FileOperations.Save("Choose where to save snapshot", LastSnapshotPath, FileType.Images, defaultName);
		filepath = filepath.Replace("file://", string.Empty);

		// A cancelled dialog gives an empty path, which skips both the write and the update of the
		// remembered path.
		if(!string.IsNullOrEmpty(filepath)) {
			LastSnapshotPath = filepath;
	        File.WriteAllBytes(filepath, bytes);
		}
		Debug.Log(string.Format("Snapthot saved to [{0}]", filepath));
	}
}
