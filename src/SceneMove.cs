/*
 * Handles button presses that play a sound and switch scenes, plus the login and registration
 * flows that run before a scene change. Start keeps the SoundPlayer, SystemCtrl and Communicate
 * objects alive across scene loads. Those singletons carry the state that every handler reads: the
 * init flag, intelligence, request results and the collider. moveHome chooses the next scene from
 * the current scene name and the saved "ModelInitCnt" value, falling back to Home.
 */
using UnityEngine;
using System.Collections;

public class SceneMove : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Singleton<SoundPlayer>.instance.playSE("se_cl02_00");

		// DontDestroyOnLoad keeps each object found by name alive through later LoadLevel calls,
		// so the singletons survive scene changes.
		GameObject SoundManager = GameObject.Find("SoundPlayer");
		DontDestroyOnLoad (SoundManager);

		// Each singleton's Init runs before its object is marked persistent.
		Singleton<SystemCtrl>.instance.Init();
		GameObject SystemCtrl = GameObject.Find("SystemCtrl");
		DontDestroyOnLoad (SystemCtrl);

		Singleton<Communicate>.instance.Init();
		GameObject Communicate = GameObject.Find("Communicate");
		DontDestroyOnLoad (Communicate);
    }

    // Update is called once per frame
    void Update ()
	{
	    
	}


	/// <summary>
	/// Leaving the manual uses the same routing as the other home moves.
	/// </summary>
	public void pressManualFinish() {
		moveHome ();
	}

	public void pressTitle() {
		Singleton<SoundPlayer>.instance.playSE("se_cl02_03");

		Application.LoadLevel ("Select");
	}
	

	public void pressCharactorSelect(){
		pressTitle ();
	}

	public void pressStart() {
		Singleton<SoundPlayer>.instance.playSE("se_cl02_03");

		// An init value of zero or less sends the player to the Init scene. Otherwise login and
		// the home request run before the scene changes.
		if (Singleton<SystemCtrl>.instance.GetInit() <= 0) {
			// 初回起動
			Application.LoadLevel ("Init");
        } else {
			StartCoroutine("Gamehome");
        }
    }


	public void pressDialog() {
		Singleton<SoundPlayer>.instance.playSE("se_cl02_03");

		GameObject dialog = GameObject.Find ("Dialog");
		if (dialog != null) {
			dialog.SetActive (false);
		}

		// GameObject.Find only returns active objects, so the collider is reached through
		// Transform.FindChild under "UI Root". It is deactivated whether or not a Dialog was
		// found.
		GameObject ui = GameObject.Find ("UI Root");
		GameObject child = ui.transform.FindChild ("DialogCollider").gameObject;
		child.SetActive (false);
	}

	public void pressError() {
		Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");
		Singleton<Communicate>.instance.SetCollider (false);
		GameObject error = GameObject.Find ("Error");
		if (error != null) {
			error.SetActive (false);
		}
	}

	public IEnumerator Gamehome(){

			// Logs in with the stored intelligence. Any result other than 1 reports the error code
			// and stops before the home request.
			Coroutine coroutineLogin = StartCoroutine(Singleton<Communicate>.instance.Login(Singleton<SystemCtrl>.instance.GetIntelligence()));
			yield return coroutineLogin;
			
			if(Singleton<Communicate>.instance.GetResult() != 1) {
				Singleton<SystemCtrl>.instance.SetError(Singleton<Communicate>.instance.GetErrCd(), "Login Error");
				yield break;
			}

		Coroutine coroutineGamehome = StartCoroutine(Singleton<Communicate>.instance.Gamehome());
		yield return coroutineGamehome;
		
		// モデルチェンジ後の場合、StoryでConfigBackupLoadシーンを読み込んでるので
		// ここではExamシーンを読まない
		if (Application.loadedLevelName == "Exam" || Application.loadedLevelName == "ConfigBackupLoad") {
			yield break;
        }

		// Communicate解凍後移動
		Singleton<Communicate>.instance.SetCollider(false);
        Application.LoadLevel("Home");
	}

	public void pressSkip() {
		Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");

		moveHome ();
	}

	public void pressHome(){
		Singleton<SoundPlayer>.instance.stopSE();
		Singleton<SoundPlayer>.instance.playSE("se_cl02_03");

		Application.LoadLevel ("Home");
	}

	public void pressInit() {
		Singleton<SoundPlayer>.instance.playSE("se_cl02_03");

		// Clears every saved preference before registering again.
		PlayerPrefs.DeleteAll ();
		StartCoroutine("Init");
	}

	public IEnumerator Init(){

		Coroutine coroutineResist = StartCoroutine(Singleton<Communicate>.instance.Resist());
		yield return coroutineResist;

		// Only a result of exactly 0 aborts registration; any other value continues. The new GUID
		// is saved right after SetInit.
		if(Singleton<Communicate>.instance.GetResult() == 0) {
			Singleton<Communicate>.instance.SetCollider(false);
			yield break;
		}

		Debug.Log ("SetInit");
		Singleton<SystemCtrl>.instance.SetInit();
		Singleton<SystemCtrl>.instance.SetGuid(Singleton<Communicate>.instance.GetGuid());


		// Logs in with 0 rather than the stored intelligence, then loads Story after the home
		// request. Neither of these two results is checked.
		Coroutine coroutineLogin = StartCoroutine(Singleton<Communicate>.instance.Login(0));
		yield return coroutineLogin;
		
		Coroutine coroutineGamehome = StartCoroutine(Singleton<Communicate>.instance.Gamehome());
		yield return coroutineGamehome;
		
		Application.LoadLevel ("Story");
	}

	public void pressContinue(){
		Singleton<SoundPlayer>.instance.playSE("se_cl02_03");

		Application.LoadLevel ("ConfigBackupLoad");
	}
	
	public void pressExam() {
		// Stops the music through the BgmCtrl component on the object named "BgmCtrl" before the
		// Exam scene loads.
		GameObject ObjBGM = GameObject.Find ("BgmCtrl");
		BgmCtrl ctrl = ObjBGM.GetComponent<BgmCtrl> ();
		ctrl.BgmStop();
		
		Singleton<SoundPlayer>.instance.playSE("se_cl02_03");

		Application.LoadLevel ("Exam");
	}

	public void pressConfig(){
		Singleton<SoundPlayer>.instance.playSE("se_cl02_03");

		if (Singleton<SystemCtrl>.instance.GetInit() <= 0) {
			// 初回起動
			Application.LoadLevel ("Init");
		} else {
			Application.LoadLevel ("Config");
		}
	}

	public void pressShop(){
		Singleton<SoundPlayer>.instance.playSE("se_cl02_03");

		Application.LoadLevel ("Shop");
	}

	public void pressCostume(){
		Singleton<SoundPlayer>.instance.playSE("se_cl02_03");

		Application.LoadLevel ("Costume");
	}

	public void pressTest(){
		Singleton<SoundPlayer>.instance.playSE("se_cl02_03");

		Application.LoadLevel ("Test");
	}

	public void pressInitIntelligenceJudge() {

		Singleton<SystemCtrl>.instance.SetIntelligence (0);
		Singleton<SystemCtrl>.instance.SetJudge (0);
	}

	public void pressIntelligenceUp10() {
		// Adds directly to the stored intelligence; no bound is applied here, so repeated 10-point
		// decreases can go below zero.
		Singleton<SystemCtrl>.instance.SetIntelligence (Singleton<SystemCtrl>.instance.GetIntelligence () + 10);
	}

	public void pressIntelligenceUp50() {
		Singleton<SystemCtrl>.instance.SetIntelligence (Singleton<SystemCtrl>.instance.GetIntelligence () + 50);
	}

	public void pressIntelligenceDown10() {
		Singleton<SystemCtrl>.instance.SetIntelligence (Singleton<SystemCtrl>.instance.GetIntelligence () - 10);
	}

	public void pressRanking() {
		Singleton<SoundPlayer>.instance.playSE("se_cl02_03");
		Application.LoadLevel ("Ranking");
	}

	public void pressRest() {
		Singleton<SoundPlayer>.instance.playSE("se_cl02_03");
		Singleton<SystemCtrl>.instance.adInterstitialShow ();
	}

	public void pressConfigBackupSave() {
		Singleton<SoundPlayer>.instance.playSE("se_cl02_03");
		Application.LoadLevel ("ConfigBackupSave");
	}

	public void pressConfigBackupLoad() {
		Singleton<SoundPlayer>.instance.playSE("se_cl02_03");
		Application.LoadLevel ("ConfigBackupLoad");
	}

	public void pressStory() {
		Singleton<SoundPlayer>.instance.playSE("se_cl02_03");
		Application.LoadLevel ("Story");
	}

	public void pressManual() {
		Singleton<SoundPlayer>.instance.playSE("se_cl02_03");
		Application.LoadLevel ("Manual");
	}

	public void pressMenuClose() {
		Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");
		// Resources.FindObjectsOfTypeAll also returns inactive objects. Every object whose name
		// contains "Menu" is hidden, except names containing "BtnMenu".
		foreach (GameObject gameObject in Resources.FindObjectsOfTypeAll(typeof(GameObject))) {
			if(gameObject.name.Contains("Menu") && !gameObject.name.Contains("BtnMenu")) {
				gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Story goes to Manual while ModelInitCnt is zero or less, otherwise to Config. Manual then
	/// runs Gamehome, or also goes to Config. Any other scene goes to Home. PlayerPrefs.GetInt
	/// returns 0 for a missing key, so a fresh install takes Story, then Manual, then the home
	/// flow.
	/// </summary>
	public void moveHome() {
		if (Application.loadedLevelName == "Story") {
			if (PlayerPrefs.GetInt ("ModelInitCnt") <= 0) {
				Application.LoadLevel ("Manual");
			} else {
				Application.LoadLevel ("Config");
			}
			return;
		}

		if (Application.loadedLevelName == "Manual") {
			if (PlayerPrefs.GetInt ("ModelInitCnt") <= 0) {
				StartCoroutine("Gamehome");
			} else {
				Application.LoadLevel ("Config");
			}
			return;
		}

		Application.LoadLevel ("Home");
	}
}
