/*
 * Loads image files into textures, either straight from their path or through a temporary copy
 * under Application.dataPath/texture that is deleted after loading; also reads a file's write time
 * and newline-free text.
 */
using System;
using System.IO;
using UnityEngine;

public class ImageLoader : MonoBehaviour
{
	private DateTime GetFileLastWriteTime(string filePath) {
		return File.GetLastWriteTime (filePath);
	}
		
	private string GetDataFromFile(string filePath){
		if (File.Exists (filePath)) {
			// Only \n is removed, so \r from Windows line ends stays; a missing file yields an
			// empty string.
			return File.ReadAllText (filePath).Replace ("\n", string.Empty);
		}
		return string.Empty;
	}

    private Texture2D GetLogoByPathOld(string path)
    {
		path = CopyImageTexture (path);

		Debug.Log ("Opened image ending path: " + path);
		Texture2D texture = new Texture2D(0, 0);
		byte[] texBytes;
		WWW link = new WWW("file:///" + path);
		Texture2D webInput = null;

		if (File.Exists (path)) {
			link.LoadImageIntoTexture (texture);
			texBytes = File.ReadAllBytes(path);
			webInput = new Texture2D (texture.width, texture.height);
			webInput.LoadImage (texBytes);
		}

		// Delete copied texture image
		if (File.Exists (path)) {
			File.Delete (path);
		}

		return webInput;
	}

	/// <summary>
	/// Resolved loading image as texture with extension. 
	/// Unity dropped loading images without extensions.
	/// </summary>
	/// <returns>The image texture.</returns>
	/// <param name="pathFrom">Path from.</param>
	private string CopyImageTexture(string pathFrom)
	{
		if (!Directory.Exists (Application.dataPath + "/texture")) {
			Directory.CreateDirectory (Application.dataPath + "/texture");
		}

		string ext = new FileInfo(pathFrom).Extension;
		// The copy keeps the source extension: "C:/img/logo.PNG" becomes
		// dataPath/texture/image.PNG. File.Copy throws if that file already exists, so each copy
		// must be deleted before the next.
		string texturePath = Application.dataPath + "/texture/image" + ext;

		Debug.Log ("Copying image texture from: " + pathFrom + "; to: " + texturePath);

		File.Copy (pathFrom, texturePath);

		return texturePath;
	}

	private Texture2D GetLogoByPath(string path)
	{
		Debug.Log ("Opened image ending path: " + path);
		Texture2D texture = new Texture2D(0, 0);
		byte[] texBytes;
		WWW link = new WWW("file:///" + path);
		Texture2D webInput = null;

		if (File.Exists (path)) {
			// The WWW load only sizes the texture; the returned texture is built anew from the raw
			// bytes, and null comes back when the file is missing.
			link.LoadImageIntoTexture (texture);
			texBytes = File.ReadAllBytes(path);
			webInput = new Texture2D (texture.width, texture.height);
			webInput.LoadImage (texBytes);
		}

		return webInput;
	}
}
