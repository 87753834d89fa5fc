using System;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The strings of the current language, read through MultipleLanguage from
/// Resources/Languages/&lt;GetLanguageName()&gt;; each string field takes the string of its own name.
/// </summary>
public class MultipleLanguageDatabase : Singleton<MultipleLanguageDatabase>
{
	// The settings dropdown lists the languages in this order.
	public enum Languages { english, portuguese, spanish, french, italian, german, chinese, japanese, korean, swedish }

	public static int currentLang;

	public string subtitle, noAds, settings, language, imageQuality, privacyPolicy, restore, moreGames, updateDatabase, lastUpdate;
	public string highScore, ranking, play, low, medium, high, yes, no, dialogExitGameTitle, dialogExitGameMessage, dialogUpdateDatabase;
	public string score, menu, has, higher, lower, subscribers, than, newBestScore, average, dialogExitMenuTitle, dialogExitMenuMessage;
	public string youScored, shareTitle, keepGoing, startNewGame, shareMessage;
	// One per section of PlayerDataControll.sections, in its order.
	public string[] sectionsName;

	protected override void Init ()
	{
		currentLang = ObscuredPrefs.GetInt ("language");
		SetStrings ();
	}

	// The name as Application.systemLanguage spells it.
	public string GetLanguageName ()
	{
		string name = ((Languages)currentLang).ToString ();
		return char.ToUpper (name [0]) + name.Substring (1);
	}

	public void ChangeLanguage (int lang)
	{
		currentLang = lang;
		ObscuredPrefs.SetInt ("language", lang);
		SetStrings ();
	}

	// The next language: the menu's dropdown moves to it, and its handler changes the language.
	public void ChangeLanguage ()
	{
		MenuController.instance.dropdownLanguage.value = (currentLang + 1) % Enum.GetValues (typeof(Languages)).Length;
	}

	void SetStrings ()
	{
		MultipleLanguage strings = new MultipleLanguage (GetLanguageName ());
		foreach (FieldInfo field in GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			if (field.FieldType == typeof(string))
				field.SetValue (this, strings.getString (field.Name));
		sectionsName = Array.ConvertAll (PlayerDataControll.instance.sections, strings.getString);
	}
}
