/*
 * Runs the main menu. Awake reads PlayerPrefs for the high score, seeds audio and gyroscope
 * defaults, and labels every language button. It then picks the saved or system language and calls
 * setTexts, which localizes the menu labels and picks their font and size. Start hides the
 * language picker and fades out a full-screen overlay. The UI button handlers all share the
 * loadingLevel flag, which blocks input while the picker is open or the play transition is
 * running.
 */
using UnityEngine;
using System.Collections;
using ArabicSupport;
using SmartLocalization;
using UnityEngine.UI;

public class Menu : MonoBehaviour {

	public Sprite ticked;
	public Sprite unticked;
	public Font normal;
	public Font hindi;
	public Font thai;
	public Font other;
	/// <summary>
	/// Found and hidden only in Start, so it is still null when Awake calls setTexts; the null
	/// checks in setTexts rely on that.
	/// </summary>
	private GameObject languagesCanvas;
	
	/// <summary>
	/// Set both when the language picker opens and when play starts; every handler that checks it
	/// returns early while it is true, and LanguagePressed clears it.
	/// </summary>
	private bool loadingLevel;
	private GameObject screen;
	
	private Text play;
	private Text controls;
	private Text audio;
	private Text bugcounter;
	
	private Image audioTick;
	private Image language;
	private Image bugicon;
	
	private LanguageManager lm;
	/// <summary>
	/// Each row holds a scene object name, the label shown on that button, and the code passed to
	/// LanguageManager and stored under the "language" key.
	/// </summary>
	private string[,] languages;

	void Awake()
	{
		bugicon = GameObject.Find("BugIcon").GetComponent<Image>();
		bugcounter = GameObject.Find("BugCounter").GetComponent<Text>();
		
		// The high score icon and counter are shown only once a score has been stored; otherwise
		// both are hidden.
		if(PlayerPrefs.HasKey("HighScore"))
		{
			bugcounter.text = PlayerPrefs.GetInt("HighScore").ToString();
		}
		else
		{
			bugicon.gameObject.SetActive(false);
			bugcounter.gameObject.SetActive(false);
		}
		
		// First-run defaults: audio on and gyroscope controls on.
		if(!PlayerPrefs.HasKey("AudioOn"))
		{
			PlayerPrefs.SetInt("AudioOn",1);
		}
		if(!PlayerPrefs.HasKey("GyroscopeOn"))
		{
			PlayerPrefs.SetInt("GyroscopeOn",1);
		}
		
		play = GameObject.Find("Play").GetComponent<Text>();
		controls = GameObject.Find("Controls").GetComponent<Text>();
		audio = GameObject.Find("Audio").GetComponent<Text>();
		audioTick = GameObject.Find("AudioTick").GetComponent<Image>();
		
		language =  GameObject.Find("Language").GetComponent<Image>();
		
		languages = new string[,] {
			{"English","English","en"},
			{"Spanish","español","es"},
			{"French", "français", "fr"},
			{"German", "Deutsch", "de"},
			{"Italian", "italiano", "it"},
			{"Arabic", "العربية", "ar"},
			{"Portuguese", "português", "pt"},
			{"Farsi", "فارسی", "fa"},
			{"Chinese", "中国的", "zh-CHS"},
			{"Japanese", "日本の", "ja"},
			{"Korean", "한국의", "ko"},
			{"Vietnamese", "Việt", "vi"},
			{"Turkish", "Türk", "tr"},
			{"Hindi", "हिंदी", "hi"},
			{"Thai", "ภาษาไทย", "th"},
			{"Russian", "русский", "ru"},
			{"Swahili", "Kiswahili", "sw"},
			{"Romanian", "român", "ro"},
			{"Malaysian", "Melayu", "ms"},
			{"Greek", "ελληνικά", "el"},
			{"Indonesian", "Indonesia", "id"},
			{"Polish", "polski", "pl"},
			{"Dutch", "Nederlands", "nl"},
			{"Belarusian", "беларускі", "be"},
			{"Danish", "dansk", "da"},
			{"Hungarian", "magyar", "hu"},
			{"Latvian", "Latvijas", "lv"},
			{"Lithuanian", "Lietuvos", "lt"},
			{"Norwegian", "norsk", "no"},
			{"Slovak", "slovenská", "sk"},
			{"Slovenian", "slovenščina", "sl"},
			{"Ukrainian" , "Український", "uk"},
			{"Swedish", "Svenska", "sv"},
			{"Bulgarian", "български", "bg"},
			{"Czech", "čeština", "cs"},
			{"Croatian", "hrvatski", "hr"},
			{"Finnish", "suomalainen", "fi"},
			{"Estonian", "eesti","et"}
		};
		
		// The first column of each row must name an active scene object with a child called
		// "name"; if it does not, Find returns null and this chain throws.
		for(int t = 0 ; t < languages.GetLength(0) ; t++)
		{
			GameObject.Find(languages[t,0]).transform.FindChild("name").GetComponent<Text>().text = languages[t,1];
		}
		
		// The Arabic and Farsi labels are passed through ArabicFixer a second time, after the loop
		// above has assigned them.
		GameObject.Find("Arabic").transform.FindChild("name").GetComponent<Text>().text = ArabicFixer.Fix(GameObject.Find("Arabic").transform.FindChild("name").GetComponent<Text>().text);
		GameObject.Find("Farsi").transform.FindChild("name").GetComponent<Text>().text = ArabicFixer.Fix(GameObject.Find("Farsi").transform.FindChild("name").GetComponent<Text>().text);
		
		lm = LanguageManager.Instance;
		
		// With no saved choice, the system language is applied and saved only if it is supported.
		// If it is not, nothing is stored, so setTexts finds no matching row and the language
		// image keeps its sprite.
		if(!PlayerPrefs.HasKey("language"))
		{
			string code = lm.GetSupportedSystemLanguage().languageCode;
			
			if(lm.IsLanguageSupported(code))
			{
				lm.ChangeLanguage(code);
				PlayerPrefs.SetString("language",code);
			}
		}
		else
		{
			lm.ChangeLanguage(PlayerPrefs.GetString("language"));
		}
		
		setTexts();
	}
	
	/// <summary>
	/// Shows the current language's flag sprite and writes the Play, Controls and Audio labels in
	/// the current language, with a font and size chosen per language.
	/// </summary>
	void setTexts()
	{
		// GameObject.Find does not return inactive objects, so the picker canvas is enabled
		// briefly to reach the flag buttons and then hidden again. During the Awake call the field
		// is null, and the canvas is still active from the scene.
		if(languagesCanvas)
		{
			languagesCanvas.SetActive(true);
		}
		
		for(int t = 0 ; t < languages.GetLength(0) ; t++)
		{
			if(languages[t,2].Equals(PlayerPrefs.GetString("language")))
			{
				language.sprite = GameObject.Find(languages[t,0]).GetComponent<Image>().sprite;
				
			}
		}
		
		if(languagesCanvas)
		{
			languagesCanvas.SetActive(false);
		}
		
		// The controls label key follows the GyroscopeOn preference.
		string yourControlsString = "Gyroscope";
		
		if(PlayerPrefs.GetInt("GyroscopeOn")!=1)
		{
			yourControlsString = "Joystick";
		}
		
		// Each row holds a localization key, the Text it goes into, and a base font size.
		object[,] texts = {
			
			{"Play",play,70},
			{yourControlsString,controls,35},
			{"Audio",audio,35}
		};
		
		Font f = normal;
		
		if(PlayerPrefs.GetString("language").Equals("th"))
			f = thai;
		else if(PlayerPrefs.GetString("language").Equals("hi"))
		{
			f = hindi;
		}
		
		for(int d = 0 ; d < texts.GetLength(0) ; d ++)
		{
			string text = lm.GetTextValue((string)texts[d,0]);

			if(PlayerPrefs.GetString("language").Equals("ar") || PlayerPrefs.GetString("language").Equals("fa"))
				text = ArabicFixer.Fix(text,false,false);
			
			Text textText = (Text)texts[d,1];
			
			bool usesOtherFont = false;
			
			// For these codes the font becomes `other`, overriding the Thai, Hindi or normal
			// choice. Because f is never reset inside the loop, that choice holds for all three
			// labels.
			string[] usedFonts = {"en","es","it","fr","de","nl","da","no","sv","fi","et"};
			
			for(int t = 0 ; t < usedFonts.Length ; t++)
			{
				if(usedFonts[t].Equals(PlayerPrefs.GetString("language")))
				{
					usesOtherFont=true;
				}
			}
			
			if(usesOtherFont)
			{
				f = other;
			}
			
			
			if(textText)
			{
				
				textText.font = f;
				textText.text = text;
				
				// The base size is scaled per font. For example, "Play" at 70 becomes 112 with
				// normal (×1.6) and 77 with other (×1.1). A size of 35 with thai gives 50.75,
				// which truncates to 50.
				int size = (int)texts[d,2];
				
				if(f==normal)
				{
					size = (int)(size*1.6f);
				}
				else if(f==thai)
				{
					size = (int)(size*1.45f);
				}
				else if(f==hindi)
				{
					size = (int)(size*1.5f);
				}
				else if(f==other)
				{
					size = (int)(size*1.1f);
				}
				
				object[,] exceptions = new object[0,3];
				
				for(int t = 0 ; t < exceptions.GetLength(0) ; t ++)
				{
					if(PlayerPrefs.GetString("language").Equals((string)exceptions[t,0]) && d==(int)exceptions[t,1])
					{
						size = (int)exceptions[t,2];
					}
					
					
				}
				
				textText.fontSize = size;
				
			}
				
		}
	}
	
	/// <summary>
	/// Start runs after Awake, so the language buttons were already found and labelled before the
	/// canvas is hidden here. The overlay is stretched to the screen and faded to transparent over
	/// 3 seconds.
	/// </summary>
	void Start () {
		
		Input.gyro.enabled = true;
		
		languagesCanvas = GameObject.Find("LanguagesCanvas");
		languagesCanvas.SetActive(false);

		screen = GameObject.Find("screen");		
		
		screen.GetComponent<GUITexture>().pixelInset = new Rect(0f, 0f, Screen.width,Screen.height);
		
		iTween.FadeTo(screen,iTween.Hash("alpha", 0, "time", 3f, "easetype", iTween.EaseType.linear));
	}
	
	/// <summary>
	/// Used by ControlsClicked. It calls ArabicFixer.Fix with the default overload, while setTexts
	/// passes two false flags.
	/// </summary>
	public string getText(string t)
	{
		string text = lm.GetTextValue(t);

		if(PlayerPrefs.GetString("language").Equals("ar") || PlayerPrefs.GetString("language").Equals("fa"))
			text = ArabicFixer.Fix(text);

		return text;
	}
	
	void Update () {
		
		// Master volume fades toward zero only during the play transition. Opening the language
		// picker also sets loadingLevel, but the canvas is then active, so the sound stays.
		if(loadingLevel && !languagesCanvas.activeSelf)
		{
			AudioListener.volume = Mathf.Lerp(AudioListener.volume,0f,Time.deltaTime*1.5f);
		}
		
	}
	
	/// <summary>
	/// The 3-second wait matches the overlay fade started in PlayClicked. After that it loads scene
	/// index 1 and asks the component on "Camera" to show an interstitial.
	/// </summary>
	private IEnumerator PlayLevel()
	{
		yield return new WaitForSeconds(3f);
		
		Application.LoadLevel(1);
		
		GameObject.Find ("Camera").GetComponent<GoogleMobileAdsDemoScript>().ShowInterstitial();
	}
	
	/// <summary>
	/// Highlights a button on press; the click handlers later set the colour to black. The audio
	/// tick is highlighted together with its label.
	/// </summary>
	public void ButtonDown(Text t)
	{
		if(loadingLevel)
			return;
		t.color = Color.yellow;
		
		if(t==audio)
		{
			audioTick.color = Color.yellow;
		}
	}
	
	public void LanguageClicked()
	{
		if(loadingLevel)
			return;
		
		loadingLevel = true;
		
		languagesCanvas.SetActive(true);
	}
	
	/// <summary>
	/// Matches the pressed label's parent object name against the first column. On a match it
	/// switches the language, saves the code and refreshes the labels.
	/// </summary>
	public void LanguagePressed(Text t)
	{
		
		t.color = Color.white;
		
		languagesCanvas.SetActive(false);
		
		loadingLevel = false;
		
		for(int d = 0 ; d < languages.GetLength(0) ; d ++)
		{
			if(languages[d,0].Equals(t.transform.parent.name))
			{
				lm.ChangeLanguage(languages[d,2]);
				PlayerPrefs.SetString("language",languages[d,2]);
				
				setTexts();
			}
		}
	}
	
	public void LanguageDown(Text t)
	{
		t.color = Color.yellow;
	}
	

	
	/// <summary>
	/// Locks input, fades the overlay to opaque over 3 seconds and starts PlayLevel, which changes
	/// scene when the fade ends.
	/// </summary>
	public void PlayClicked()
	{
		if(loadingLevel)
			return;
		
		play.color = Color.black;
		
		iTween.FadeTo(screen,iTween.Hash("alpha", 1, "time", 3f, "easetype", iTween.EaseType.easeInQuad));
		
		loadingLevel = true;
		
		StartCoroutine(PlayLevel());
	}
	
	public void AudioClicked()
	{
		
		if(loadingLevel)
			return;
		
		audio.color = Color.black;
		
		audioTick.color = Color.black;
		
		// Flips the stored setting, the tick sprite and the master volume together.
		if(PlayerPrefs.GetInt("AudioOn")==1)
		{
			PlayerPrefs.SetInt("AudioOn",0);
			audioTick.sprite = unticked;
			
			AudioListener.volume = 0f;
		}
		else
		{
			PlayerPrefs.SetInt("AudioOn",1);
			audioTick.sprite = ticked;
			
			AudioListener.volume = 1f;
		}
	}
	
	public void ControlsClicked()
	{
		if(loadingLevel)
			return;
		
		controls.color = Color.black;
		
		// Flips the stored setting and swaps the label text; the font and size stay as setTexts
		// last set them.
		if(PlayerPrefs.GetInt("GyroscopeOn")==1)
		{
			PlayerPrefs.SetInt("GyroscopeOn",0);
			controls.text = getText("Joystick");
		}
		else
		{
			PlayerPrefs.SetInt("GyroscopeOn",1);
			controls.text = getText("Gyroscope");
		}
	}
}
