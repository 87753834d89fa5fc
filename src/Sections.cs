/*
 * Holds inspector-assigned text, image, transform and button references for one UI section.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sections : MonoBehaviour {


	public Text textName,textHighScore,textRanking,textPlay;
	public Image image;
	public RectTransform rectTransform;
	public Button button,buttonRanking;

}
