/*
 * Runs the in-app shop. Start greys out products already owned, initialises billing and queries
 * the product list. Buy buttons pass through a time lock and then hand off to GoogleIAB. Update
 * polls the product ID that Communicate records after a purchase, applies the matching reward,
 * shows a dialog and then clears the ID. Two countdowns, one from startup and one from the last
 * press, block buying while either is still above zero.
 */
using UnityEngine;

public class Shop : MonoBehaviour {

	/// <summary>
	/// Counts down from 1 second after Start, so buttons are refused briefly after the shop opens.
	/// </summary>
	private float buyWait;
	/// <summary>
	/// Counts down from 1 second after each accepted purchase press.
	/// </summary>
	private float buyForbitWait = 0f;

	private void checkDereEnable() {
		// Once the item is owned, disabling both the UIButton and the BoxCollider stops taps, and
		// the 0.5 alpha shows it as unavailable.
		if(Singleton<SystemCtrl>.instance.GetDereEnable() >= 1) {
			GameObject shopObj = GameObject.Find("BuyDere");
			UIButton targetButton = shopObj.GetComponent<UIButton>();
			targetButton.enabled = false;
			
			BoxCollider targetBoxColider = shopObj.GetComponent<BoxCollider>();
			targetBoxColider.enabled = false;
			
			UISprite targetSprite = shopObj.GetComponent<UISprite>();
			targetSprite.alpha = 0.5f;
		}
	}

	private void checkAdOff() {
		if(Singleton<SystemCtrl>.instance.GetDisableAd() >= 1) {
			GameObject shopObj = GameObject.Find("BuyAdOff");
			UIButton targetButton = shopObj.GetComponent<UIButton>();
			targetButton.enabled = false;
			
			BoxCollider targetBoxColider = shopObj.GetComponent<BoxCollider>();
			targetBoxColider.enabled = false;
			
			UISprite targetSprite = shopObj.GetComponent<UISprite>();
			targetSprite.alpha = 0.5f;
		}
	}

	void Start () {
		buyForbitWait = 0f;
		Singleton<SystemCtrl>.instance.adDraw (false);
		Singleton<SystemCtrl>.instance.adDrawTop (false);
		buyWait = 1.0f;
		Debug.Log ("Shop Start");

		checkDereEnable ();
		checkAdOff ();
		initIAB ();
		queryInventory ();
		Singleton<SoundPlayer>.instance.playSE("a_88");
    }

    // Update is called once per frame
    void Update ()
	{
		// Both timers may end slightly below zero; only a value above zero counts as locked.
		if (buyForbitWait > 0.0f) {
			buyForbitWait -= Time.deltaTime;
		}

		if (buyWait > 0.0f) {
			buyWait -= Time.deltaTime;
		}

		// 購入アイテムがあった場合(res = 1)
		if (Singleton<Communicate>.instance.GetBuyProductID () != string.Empty) {
			// アイテム情報を取得し、加算・更新する
			if (Singleton<Communicate>.instance.GetBuyProductID () == "intelligence_10") {
				// 学力
				Singleton<SystemCtrl>.instance.SetIntelligence (Singleton<SystemCtrl>.instance.GetIntelligence () + 10);
				string dialog = "ご購入ありがとうございます。\n学力が10アップしました！\n\n※ バックアップを取らずに\nアプリを消してしまうと\n  データを引き継げません。";
				Singleton<SystemCtrl>.instance
				.SetDialog (dialog);
			
			} else if (Singleton<Communicate>.instance.GetBuyProductID () == "intelligence_25") {

				// 学力
				Singleton<SystemCtrl>.instance.SetIntelligence (Singleton<SystemCtrl>.instance.GetIntelligence () + 25);
				string dialog = "ご購入ありがとうございます。\n学力が25アップしました！\n\n※ バックアップを取らずに\nアプリを消してしまうと\n  データを引き継げません。";
				Singleton<SystemCtrl>.instance
				.SetDialog (dialog);
			} else if (Singleton<Communicate>.instance.GetBuyProductID () == "intelligence_40") {
				// 学力
				Singleton<SystemCtrl>.instance.SetIntelligence (Singleton<SystemCtrl>.instance.GetIntelligence () + 40);
				string dialog = "ご購入ありがとうございます。\n学力が40アップしました！\n\n※ バックアップを取らずに\nアプリを消してしまうと\n  データを引き継げません。";
				Singleton<SystemCtrl>.instance
				.SetDialog (dialog);
			} else if (Singleton<Communicate>.instance.GetBuyProductID () == "open_dere") {
				// データ解放
				Singleton<SystemCtrl>.instance.SetDereEnable (1);
				Singleton<SystemCtrl>.instance.SetConfigDere (1);
				// Greys out the button right away, because the check at Start has already run.
				checkDereEnable ();
				
				string dialog = "ご購入ありがとうございます。\nデレモードが開放されました！\n\n※ バックアップを取らずに\nアプリを消してしまうと\n  データを引き継げません。";
				Singleton<SystemCtrl>.instance
				.SetDialog (dialog);
			} else if (Singleton<Communicate>.instance.GetBuyProductID () == "ad_off") {
				// 広告OFF
				Singleton<SystemCtrl>.instance.SetDisableAd ();
				checkAdOff ();
				
				string dialog = "ご購入ありがとうございます。\n広告がOFFになりました！\n\n※ バックアップを取らずに\nアプリを消してしまうと\n  データを引き継げません。";
				Singleton<SystemCtrl>.instance
				.SetDialog (dialog);
			}
			
			// Clearing the ID makes each purchase apply once. An ID that matches no branch is also
			// cleared, without any effect.
			Singleton<Communicate>.instance.SetBuyProductID (string.Empty);
		}
	}

	public bool GetBuyForbid(){
		// Example: the shop opens at t=0, so a press at 0.5 is refused. A press at 1.2 is accepted
		// and locks buying again until about 2.2.
		if (buyWait > 0.0f) {
			// 起動後1秒間は購入できないようにする
			return true;
		}
		
		if (buyForbitWait > 0.0f) {
			// 購入ボタンが押下された後1秒間は購入できないようにする
			return true;
		}
		return false;
    }

	public void SetBuyForbidTime() {
		buyForbitWait = 1.0f;
	}


	public void BuyDisableAd() {
		if (GetBuyForbid ()) {
			return;
		}

		// 購入可
		Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");
		SetBuyForbidTime ();
		
		// Communicate's collider is switched on before the purchase request is handed to
		// GoogleIAB.
		Singleton<Communicate>.instance.SetCollider (true);

		GoogleIAB.purchaseProduct ("ad_off");
	}

	public void BuyOpenKeyDere() {
		if (GetBuyForbid ()) {
			return;
		}
		
		// 購入可
		Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");
		SetBuyForbidTime ();

		Singleton<Communicate>.instance.SetCollider (true);
		
		GoogleIAB.purchaseProduct ("open_dere");
	}

	public void BuyIntelligence10() {
		if (GetBuyForbid ()) {
			return;
		}
		
		// 購入可
		Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");
		SetBuyForbidTime ();
		
		Singleton<Communicate>.instance.SetCollider (true);
		GoogleIAB.purchaseProduct ("intelligence_10");
	}

	public void BuyIntelligence25() {
		if (GetBuyForbid ()) {
			return;
		}
		
		// 購入可
		Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");
		SetBuyForbidTime ();
		
		Singleton<Communicate>.instance.SetCollider (true);
		
		GoogleIAB.purchaseProduct ("intelligence_25");
	}

	public void BuyIntelligence40() {
		if (GetBuyForbid ()) {
			return;
		}
		
		// 購入可
		Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");
		SetBuyForbidTime ();
		
		Singleton<Communicate>.instance.SetCollider (true);
		GoogleIAB.purchaseProduct ("intelligence_40");
	}


	public void BuyMagicStone()
	{
		Singleton<Communicate>.instance.SetCollider (true);
	    GoogleIAB.purchaseProduct(  "magic_stone_");

		Debug.Log ("BuyMagicStone End");
	}

	public void ConsumeMagicStone()
	{
	    GoogleIAB.consumeProduct(  "magic_stone_" );
		
		Debug.Log ("ConsumeMagicStone End");
	}

	public void BuyCostume()
	{
	    GoogleIAB.purchaseProduct(  "sample_cloth" );
	}

	
	// The Activity being destroyed is seen as an exit in Unity so it is imperative to unbind the IInAppBillingService in OnApplicationQuit
	private void OnApplicationQuit()
	{
		Debug.Log("OnApplicationQuit");
	    GoogleIAB.unbindService();
	}
	
	
	public void initIAB()
	{
		Debug.Log ("Initialize IAB Start");
	    // Pass in the fully licensed verified app's public key from the Android dev portal here. 
		string publicKey = "your public key from the Android developer portal here";
		publicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
	    GoogleIAB.init( publicKey );
		Debug.Log ("Initialize IAB End");
    }
	

	public void queryInventory()
	{
		// These product IDs are the ones Update turns into rewards.
		string[] skus = new string[] {
			"intelligence_10",
			"intelligence_25",
			"intelligence_40",
			"open_dere",
			"ad_off"
				};
			GoogleIAB.queryInventory( skus );
	}
}
