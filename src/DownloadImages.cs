/*
 * Shows images for questions of the current section and caches each one in that section's folder,
 * named by the question id. Start stores the instance and makes sure the folder exists. LoadImage
 * starts a coroutine. If a cached file exists, the coroutine builds a sprite from it. Otherwise it
 * fetches the question's image link, saves the result as JPG and shows the fetched texture. In
 * both cases the Image gets the sprite and a white tint.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using System;

public class DownloadImages : MonoBehaviour {

	public static DownloadImages instance;

	void Start(){
		instance = this;

		CreateSpriteArray ();
	}

	void CreateSpriteArray(){
		if (!Directory.Exists (Path.Combine (Application.persistentDataPath, PlayerDataControll.instance.sections [PlayerDataControll.instance.currentSection]))) {
			Directory.CreateDirectory (Application.persistentDataPath + "/" + PlayerDataControll.instance.sections [PlayerDataControll.instance.currentSection]);
		}

	}

	/// <summary>
	/// Resolves id against the folder and returns null when the result lands outside it, for
	/// example an id of "../x". The trailing separator on the prefix stops a sibling folder such as
	/// "ab" from matching "a".
	/// </summary>
	private static string ImagePath(string folder, string id){
		string baseDir = Path.GetFullPath (folder);
		string full = Path.GetFullPath (Path.Combine (baseDir, id));
		string prefix = baseDir.TrimEnd (Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		if (!full.StartsWith (prefix, StringComparison.Ordinal)) {
			return null;
		}
		return full;
	}

	public Coroutine LoadImage(int indexToData, Image image){
		return StartCoroutine (DownloadImage (indexToData, image));

	}

	IEnumerator DownloadImage(int indexToData, Image image){

		string path = ImagePath (Application.persistentDataPath + "/" + PlayerDataControll.instance.sections [PlayerDataControll.instance.currentSection], GameController.instance.dataQuestion [indexToData].id);

		// An id rejected by ImagePath ends the coroutine and leaves the image unchanged.
		if (path == null) {
			yield break;
		}

		if (File.Exists (path)) {
			byte[] bytes = File.ReadAllBytes (path);

			Texture2D tex = new Texture2D (2,2);
			// LoadImage replaces the 2x2 size with the decoded image's dimensions.
			tex.LoadImage (bytes);

			Sprite sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f));

			image.sprite = sprite;
			image.color = Color.white;

		} else {

			string linkImage = GameController.instance.dataQuestion [indexToData].linkImage;
			WWW www = new WWW (linkImage);

			yield return www;

			// On a fetch error nothing is cached or shown, so the next call tries the download
			// again.
			if (www.error == null) {

				// Re-encodes to JPG whatever format was fetched, so the cached file can differ
				// from the downloaded bytes.
				byte[] bytes = www.texture.EncodeToJPG ();

				File.WriteAllBytes (path, bytes);

				Sprite sprite = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), new Vector2 (0.5f, 0.5f));

				image.sprite = sprite;
				image.color = Color.white;
			}
		}
	}

}
