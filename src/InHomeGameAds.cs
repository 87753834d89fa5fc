using UnityEngine;

/// <summary>
/// The menu's modal with the studio's own ad.
/// </summary>
public class InHomeGameAds : MonoBehaviour
{
	public static InHomeGameAds instance;
	public GameObject modal;

	void Awake ()
	{
		instance = this;
	}

	public void ShowGameAds ()
	{
		modal.SetActive (true);
	}

	public void HideGameAds ()
	{
		modal.SetActive (false);
	}

	public bool ModalIsOpenned ()
	{
		return modal.activeSelf;
	}
}
