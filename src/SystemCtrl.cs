using System;
using UnityEngine;
using NendUnityPlugin.AD;

class Book{
	public int kind;
	public Book(){
		this.kind = 0;
	}
}

public class SystemCtrl{
	public static SystemCtrl instance { get { return Singleton<SystemCtrl>.instance; } }
	private GameObject systemCtrlObj = null;

	int disableAd;
	int windowDrawDisable;
	int judgeOpen;
	bool homeInit;
	Book[] bookList;
    bool ad;
	NendAdBanner nendAdBanner;
	NendAdBanner nendAdBannerTop;
	private static int[] trophie = new int[16];
	private static float Stamina;
	private static DateTime StaminaTime;
	private static int Intelligence;
	private static int Judge;
	private static int Costume;
	private static int[] CostumeEnable;
	private static int dereEnable;
	private static int configDisableSound;
	private static int configDere;
	private static string configNickname;
	private static int maxCostume;
	private static string guid;
	private static int init;

	public SystemCtrl(){
		this.disableAd = PlayerPrefs.GetInt ("disableAd");
		this.windowDrawDisable = PlayerPrefs.GetInt ("WindowDrawDisable");
		this.judgeOpen = PlayerPrefs.GetInt ("JudgeOpen");
		this.homeInit = false;
		this.bookList = new Book[13];
		for(int index=0;index < 13;index++){
			this.bookList[index] = new Book ();
		}
		this.bookList [0].kind = 2;		//1
		this.bookList [1].kind = 2;		//2
		this.bookList [2].kind = 2;		//3
		this.bookList [3].kind = 2;		//4
		this.bookList [4].kind = 1;		//5
		this.bookList [5].kind = 2;		//6
		this.bookList [6].kind = 0;		//7
		this.bookList [7].kind = 0;		//8
		this.bookList [8].kind = 0;		//9
		this.bookList [9].kind = 0;		//10
		this.bookList [10].kind = 0;	//11
		this.bookList [11].kind = 0;	//12
		this.bookList [12].kind = 1;	//13

		init = PlayerPrefs.GetInt ("init");
		guid = PlayerPrefs.GetString ("guid");
		
		for (int index = 0; index < 16; index++) {
			string tro = "trophie"+index;
			trophie[index] = PlayerPrefs.GetInt (tro);
		}

		maxCostume = 3;
        #if UNITY_IPHONE
          Application.targetFrameRate = 60;
        #endif
        #if UNITY_ANDROID
           Application.targetFrameRate = 30;
        #endif

		Judge = PlayerPrefs.GetInt ("Judge");
		Intelligence = PlayerPrefs.GetInt ("Intelligence");
		CostumeEnable = new int[maxCostume];
		CostumeEnable [0] = PlayerPrefs.GetInt ("Costume1");
		CostumeEnable [1] = PlayerPrefs.GetInt ("Costume2");
		CostumeEnable [2] = PlayerPrefs.GetInt ("Costume3");
		Costume = PlayerPrefs.GetInt ("Costume");
		string stamina = PlayerPrefs.GetString ("StaminaTime");
		if (stamina != string.Empty) {
			StaminaTime = DateTime.FromBinary(Convert.ToInt64(stamina));
			Stamina = PlayerPrefs.GetFloat ("Stamina");
		} else {
			StaminaTime = DateTime.Now;
			Stamina = 5;
		}

		dereEnable = PlayerPrefs.GetInt("dereEnable");
		configDisableSound = PlayerPrefs.GetInt ("configDisableSound");
		configDere = PlayerPrefs.GetInt ("configDere");
		configNickname = PlayerPrefs.GetString ("configNickname");
		if (configNickname == string.Empty) {
			configNickname = "でふぉると";
		}
	}
	
	public void adInterstitialShow(){
		NendAdInterstitial.Instance.Show ();
	}
	public void adInit(){
		if (this.ad) {
			return;
		}
		this.ad = true;
		this.nendAdBanner = newAdBanner ("NendAdBanner");
		this.nendAdBannerTop = newAdBanner ("NendAdBannerTop");
		NendAdInterstitial.Instance.Load ();
	}
	private NendAdBanner newAdBanner(string name){
		GameObject obj = new GameObject (name);
		UnityEngine.Object.DontDestroyOnLoad (obj);
		return obj.AddComponent<NendAdBanner> ();
	}
	public void adDrawTop(bool flag){
		if (this.disableAd >= 1) {
			return;
		}
		if (flag) {
			this.nendAdBannerTop.Show ();
		} else {
			this.nendAdBannerTop.Hide ();
		}
	}
	public void adDraw(bool flag){
		if (this.disableAd >= 1) {
			return;
		}
		if (flag) {
			this.nendAdBanner.Show ();
		} else {
			this.nendAdBanner.Hide ();
		}
	}
	
	private bool apInit;
	public bool GetApInit(){
		return this.apInit;
	}
	public void SetApInit(){
		this.apInit = true;
	}
	
	public int GetWindowDrawDisable(){
		return this.windowDrawDisable;
	}
	public void SetWindowDrawDisable(int value){
		this.windowDrawDisable = value;
		PlayerPrefs.SetInt ("WindowDrawDisable", value);
	}
	public int GetJudgeOpen(){
		return this.judgeOpen;
	}
	public void SetJudgeOpen(int value){
		if (value <= this.judgeOpen) {
			return;
		}
		this.judgeOpen = value;
		PlayerPrefs.SetInt ("JudgeOpen", value);
	}
	public float GetExp(){
		return PlayerPrefs.GetFloat("Exp");
	}
	public void SetExp(float value){
		PlayerPrefs.SetFloat ("Exp", value);
	}
	public int GetDisableAd(){
		return this.disableAd;
	}
	public void SetDisableAd(){
		this.disableAd = 1;
		PlayerPrefs.SetInt ("disableAd", 1);
	}
	public bool GetHomeInit(){
		return this.homeInit;
	}
	public void SetHomeInit(){
		this.homeInit = true;
	}
	public int GetBookKind (int index){
		if (index < 0 || index >= 13) {
			return 0;
		}
		return this.bookList [index].kind;
	}
	
	public void SetDialog(string msg){
		Debug.Log ("SetDialog");
		GameObject uiroot = GameObject.Find ("UI Root");
		GameObject dialog = uiroot.transform.FindChild ("Dialog").gameObject;
		dialog.SetActive (true);
		GameObject label = dialog.transform.FindChild ("DialogLabel").gameObject;
		UILabel dialogLabel = label.GetComponent<UILabel> ();
		dialogLabel.text = string.Empty + msg;
		
		GameObject collider = uiroot.transform.FindChild ("DialogCollider").gameObject;
		collider.SetActive (true);
	}
	
	public void SetError(int err_cd,string err_msg){
		GameObject uiroot = GameObject.Find ("UI Root");
		GameObject dialog = uiroot.transform.FindChild ("Error").gameObject;
		dialog.SetActive (true);
		GameObject label = dialog.transform.FindChild ("ErrorLabel").gameObject;
		UILabel dialogLabel = label.GetComponent<UILabel> ();
		dialogLabel.text = "ErrorCode:"+err_cd+"\n"+err_msg;
	}
	
	public int GetInit(){
		return init;
	}
	public void SetInit(){
		init = 1;
		PlayerPrefs.SetInt ("init", 1);
	}
	public string GetGuid(){
		return guid;
	}
	public void SetGuid(string value){
		guid = value;
		PlayerPrefs.SetString ("guid", value);
	}
	public int GetTrophie(int index){
		return trophie [index];
	}
	public void SetTrophie(int index){
		trophie [index] = 1;
		string tro = "trophie" + index;
		PlayerPrefs.SetInt (tro, 1);
	}
	public int GetJudge(){
		return Judge;
	}
	public void SetJudge(int value){
		Judge = value;
		PlayerPrefs.SetInt ("Judge",value);
	}
	public void ChangeButtonImage(GameObject obj,string imageName){
		UISprite uisprite = obj.GetComponent<UISprite> ();
		if (uisprite == null) {
			return;
		}
		UIButton uiButton = obj.GetComponent<UIButton> ();
		if (uiButton == null) {
			return;
		}

		uisprite.spriteName = imageName;
		uiButton.normalSprite = imageName;
        uiButton.hoverSprite = imageName;
        uiButton.pressedSprite = imageName;
        uiButton.disabledSprite = imageName;
	}
	public int GetDereEnable(){
		return dereEnable;
	}
	public void SetDereEnable(int value){
		dereEnable = value;
		PlayerPrefs.SetInt ("dereEnable",value);
	}
	public int GetConfigDisableSound(){
		return configDisableSound;
	}
	public void SetConfigDisableSound(int value){
		configDisableSound = value;
		PlayerPrefs.SetInt ("configDisableSound",value);
	}
	public int GetConfigDere(){
		return configDere;
	}
	public void SetConfigDere(int value){
		configDere = value;
		PlayerPrefs.SetInt ("configDere",value);
	}
	public string GetConfigNickname(){
		return configNickname;
	}
	public void SetConfigNickname(string value){
		configNickname = value;
		PlayerPrefs.SetString ("configNickname",value);
	}
	public int GetCostumeEnable(int index){
		if (index < 0 || index >= maxCostume) {
			return 0;
		}
		return CostumeEnable[index];
	}
	public void SetCostumeEnable(int index){
		if (index < 0 || index >= maxCostume) {
			return;
		}
		CostumeEnable[index] = 1;
		string cost = "Costume" + (index + 1);
		PlayerPrefs.SetInt (cost, 1);
	}

	public void Init(){
		if (this.systemCtrlObj == null) {
			this.systemCtrlObj = new GameObject ("SystemCtrl");
		}
	}
	
	public void SetStamina(float value){
		Stamina = value;
	}
	public float calcStamina(){
		TimeSpan span = DateTime.Now - StaminaTime;
		float stamina = Stamina + (float)span.TotalSeconds / 60f;
		if((stamina) > 5){
			stamina = 5f;
		}
		return stamina;
	}
	public void CureStamina(){
		StaminaTime = DateTime.Now;
		Stamina = 5f;
		PlayerPrefs.SetFloat ("Stamina", Stamina);
        PlayerPrefs.SetString ("StaminaTime", StaminaTime.ToBinary ().ToString ());
	}
	public float GetStamina(){
		return this.calcStamina ();
	}

	public bool ConsumeStamina(int addIntelligence){
		if (addIntelligence <= 0) {
			GameObject obj;
			obj = GameObject.Find ("HomeCtrl");
			HomeCtrl homeCtrl = obj.GetComponent<HomeCtrl> ();
			homeCtrl.puzzlingStart ();
		}
		if (this.calcStamina() < 1) {
			return false;
		}
		Stamina = this.calcStamina() - 1;
		StaminaTime = DateTime.Now;
		PlayerPrefs.SetFloat ("Stamina", Stamina);
		PlayerPrefs.SetString ("StaminaTime", StaminaTime.ToBinary ().ToString ());
		if (addIntelligence >= 1) {
			GameObject obj = GameObject.Find ("EffUpPt");
			ParticleSystem particle = obj.GetComponent<ParticleSystem> ();
			if(particle.isPlaying == true){
				particle.Clear ();
			}
			particle.Play ();

			for(int index=0;index < 8;index++){
				string objName = "EffFlash"+index;
				Debug.Log (objName);
				GameObject sprite = GameObject.Find (objName);
				TweenPosition tp = sprite.GetComponent<TweenPosition> ();
				tp.from = new Vector3(UnityEngine.Random.Range (-350,350),UnityEngine.Random.Range (500,700),0f);
				sprite.transform.localPosition = tp.from;
				tp.ResetToBeginning ();
				tp.enabled = true;
				sprite.SetActive(true);
				string obj2Name = "EffFlashPt"+index;
				GameObject obj2 = GameObject.Find (obj2Name);
				ParticleSystem particle2 = obj2.GetComponent<ParticleSystem> ();
				particle2.startSize = UnityEngine.Random.Range (1,5) * 0.1f;
				particle2.Play ();
			}
		}

		Intelligence += addIntelligence;
		PlayerPrefs.SetInt ("Intelligence", Intelligence);
		return true;
	}
	public int GetIntelligence(){
		return Intelligence;
	}
	public void SetIntelligence(int value){
		Intelligence = value;
		PlayerPrefs.SetInt ("Intelligence", value);
	}

	public int GetCostume(){
		return Costume;
	}
	public void SetCostume(int value){
		Costume = value;
		PlayerPrefs.SetInt ("Costume",value);
	}
}
