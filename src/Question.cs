using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One question card: its texts, picture and animator. Its picture loads through DownloadImages.
/// </summary>
public class Question : MonoBehaviour {

	public Text textName, textNumber, textHas, textSubscribers, textSubscribersThan, textButtonHigher, textButtonLower;
	public Image imageBackground;
	public Animator animator;
	public RectTransform rectTransform;

	Coroutine downloadImageCoroutine;

	public void DownloadImage(int indexToData, Image image, DataQuestion dataQuestion){
		downloadImageCoroutine = DownloadImages.instance.LoadImage (indexToData, image);
	}

	// Stops the download of the card's previous picture when the card is reused.
	public void CancelDownloadImageCoroutine(){
		if (downloadImageCoroutine != null)
			DownloadImages.instance.StopCoroutine (downloadImageCoroutine);
	}
}
