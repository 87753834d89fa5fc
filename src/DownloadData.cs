/*
 * Keeps one persistent instance that, on start, makes a folder per section under persistent
 * storage and fetches each section's JSON when no download time is stored or the stored time is on
 * an earlier day. Each fetch runs as its own coroutine. A response that parses as DataCollection
 * is written to that section's "data" file and raises a shared success counter. Once the counter
 * equals the section count, the current time is stored and the menu's last-update text is
 * refreshed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class DownloadData : MonoBehaviour
{
	public static DownloadData instance;

	public int successDownload;

	void Start ()
	{
		// A second copy destroys itself before touching any folder, so only the first copy keeps
		// running across scene loads.
		if (instance != null) {
			Destroy (gameObject);
			return;
		}

		for (int sec = 0; sec < PlayerDataControll.instance.sections.Length; sec++) {
			if (!Directory.Exists (Path.Combine (Application.persistentDataPath, PlayerDataControll.instance.sections [sec]))) {
				Directory.CreateDirectory (Application.persistentDataPath + "/" + PlayerDataControll.instance.sections [sec]);
			}
		}

		instance = this;

		DontDestroyOnLoad (gameObject);

		CheckDownloads ();
	}

	void CheckDownloads ()
	{
		if (!ObscuredPrefs.HasKey ("downloadData")) {
			RequestDownloads ();

		} else {
			DateTime whenDownloaded = DateTime.FromBinary (ObscuredPrefs.GetLong ("downloadData"));

			// Refetches only when the stored time is on another calendar date and lies before now,
			// so a stored time later today or in the future skips the refetch.
			if (whenDownloaded.Date != DateTime.Now.Date) {
				if (whenDownloaded.Ticks < DateTime.Now.Ticks) {
					RequestDownloads ();
				}
			}
		}

	}

	public void RequestDownloads ()
	{
		// Reset so the completion check counts only this round's successes.
		successDownload = 0;
		for (int sec = 0; sec < PlayerDataControll.instance.sections.Length; sec++) {
			DownloadJsonFromServer (PlayerDataControll.instance.sections [sec]);
		}
	}

	public void DownloadJsonFromServer (string data)
	{
		StartCoroutine (DownloadJson (data));
	}

	IEnumerator DownloadJson (string data)
	{
		string url = "http://content-server.example/APIs/higher_lower/database/" + data + ".json";

		WWW www = new WWW (url);

		yield return www;

		if (www.error == null) {
			byte[] message = System.Text.Encoding.UTF8.GetBytes (www.text);

			try {
				// The parsed result is thrown away; a parse failure skips the write and the count.
				JsonUtility.FromJson<DataCollection> (www.text);
				string filePath = Path.Combine (Application.persistentDataPath + "/" + data, "data");
				File.WriteAllBytes (filePath, message);

				successDownload++;
			} catch (Exception e) {
				
			}
		}

		// Runs after every fetch, failed ones included; with three sections, the time is saved
		// only on the third success.
		if (successDownload == PlayerDataControll.instance.sections.Length) {
			ObscuredPrefs.SetLong ("downloadData", DateTime.Now.ToBinary());
			try {
				MenuController.instance.SetLastUpdateText ();
			} catch (Exception e) {
				
			}
		}
	}
}
