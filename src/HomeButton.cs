/*
 * Handles the home screen's image buttons. Awake sizes each button's GUITexture from the screen
 * height according to the object's name. OnMouseDown picks an action by name. Most buttons play a
 * sound and load a scene. BtnMenu opens the menu panel. BtnInit clears saved preferences. The
 * BtnUp and BtnDown buttons change intelligence by a fixed step. Clicks are ignored while the menu
 * is open.
 */
using UnityEngine;

public class HomeButton : MonoBehaviour {
	// Use this for initialization
	void Awake () {
		int w = 0;
		int h = 0;
		if(this.gameObject.name == "BtnExam")
		{
			// On a 1080-pixel-high screen, integer division gives 154×154 for BtnExam, 108×90 for
			// BtnMenu, and 120×120 for every other button.
			w = Screen.height / 7;
			h = Screen.height / 7;
		}
		else if(this.gameObject.name == "BtnMenu")
		{
			w = Screen.height / 10;
			h = Screen.height / 12;
		}
		else
		{
			w = Screen.height / 9;
			h = Screen.height / 9;
		}
		Rect newPixelInset = new Rect(0, 0, w, h);

		GUITexture gt = GetComponent<GUITexture>();
		gt.pixelInset = newPixelInset;
	}

	private void Start () {
	}
		
	// Update is called once per frame
	private void Update () {
	}
	
	void OnMouseDown() {
		GameObject objMenu = GameObject.Find ("MenuBase");
		// MenuBase is only found while it is active, that is, while the menu is open, so clicks on
		// these buttons do nothing until it closes.
		if(objMenu != null)
		{
			return;
		}
		
		// Any playing sound effect is stopped before the clicked button's own sound starts.
		Singleton<SoundPlayer>.instance.stopSE();
		
		if(this.name == "BtnTest") {
			Singleton<SoundPlayer>.instance.playSE("se_cl02_03");
			
			// Only the Test and Exam buttons stop the BgmCtrl music before changing scene.
			GameObject objBgmCtrl = GameObject.Find ("BgmCtrl");
			BgmCtrl bgmCtrl = objBgmCtrl.GetComponent<BgmCtrl>();
			bgmCtrl.BgmStop();
			
			Application.LoadLevel("Test");
		}
		else if(this.name == "BtnRanking") {
			Singleton<SoundPlayer>.instance.playSE("se_cl02_03");
			Application.LoadLevel("Ranking");
		}
		else if(this.name == "BtnCostume") {
			Singleton<SoundPlayer>.instance.playSE("se_cl02_03");
			Application.LoadLevel("Costume");
		}
		else if(this.name == "BtnShop") {
			Singleton<SoundPlayer>.instance.playSE("se_cl02_03");
			Application.LoadLevel("Shop");
		}
		else if(this.name == "BtnConfig") {
			Singleton<SoundPlayer>.instance.playSE("se_cl02_03");
			Application.LoadLevel("Config");
		}
		else if(this.name == "BtnExam") {
			Singleton<SoundPlayer>.instance.playSE("se_cl02_03");
			
			GameObject objBgmCtrl = GameObject.Find ("BgmCtrl");
			BgmCtrl bgmCtrl = objBgmCtrl.GetComponent<BgmCtrl>();
			bgmCtrl.BgmStop();
			
			Application.LoadLevel("Exam");
		}
		else if(this.name == "BtnMenu") {
			Singleton<SoundPlayer>.instance.playSE("se_cl02_03");
			
			GameObject objUIRoot = GameObject.Find ("UI Root");
			// These menu parts are inactive until now, so they are reached through UI Root's
			// transform rather than GameObject.Find.
			objUIRoot.transform.FindChild("MenuBlack").gameObject.SetActive(true);
			objUIRoot.transform.FindChild("MenuBase").gameObject.SetActive(true);
			objUIRoot.transform.FindChild("MenuExam").gameObject.SetActive(true);
			objUIRoot.transform.FindChild("MenuRank").gameObject.SetActive(true);
			objUIRoot.transform.FindChild("MenuTest").gameObject.SetActive(true);
			objUIRoot.transform.FindChild("MenuCostume").gameObject.SetActive(true);
			objUIRoot.transform.FindChild("MenuShop").gameObject.SetActive(true);
			objUIRoot.transform.FindChild("MenuConfig").gameObject.SetActive(true);
			objUIRoot.transform.FindChild("MenuCharacterSelect").gameObject.SetActive(true);
			objUIRoot.transform.FindChild("MenuRest").gameObject.SetActive(true);
			objUIRoot.transform.FindChild("MenuClose").gameObject.SetActive(true);
		}
		else if(this.name == "BtnInit") {
			// Deletes every saved PlayerPrefs key and value.
			PlayerPrefs.DeleteAll();
		}
		else if(this.name == "BtnUp10") {
			// Reads the current intelligence from SystemCtrl and writes it back 10 higher; the
			// next two buttons work the same way with +50 and −10.
			Singleton<SystemCtrl>.instance.SetIntelligence(Singleton<SystemCtrl>.instance.GetIntelligence()+10);
		}
		else if(this.name == "BtnUp50") {
			Singleton<SystemCtrl>.instance.SetIntelligence(Singleton<SystemCtrl>.instance.GetIntelligence()+50);
		}
		else if(this.name == "BtnDown10") {
			Singleton<SystemCtrl>.instance.SetIntelligence(Singleton<SystemCtrl>.instance.GetIntelligence()-10);
		}
	}

}
