/*
 * Shows the exam's end-of-round screens and the pause overlay. pressResult runs once the Erika
 * controller reports shutdown. It may unlock a costume from the current judge value and show a
 * popup over an animated background. pressCostumeGet, or pressResult directly when nothing was
 * unlocked, then calls checkMessage. checkMessage hides the result panel, records newly earned
 * trophies and shows one of three rank messages. Update counts down the popup's tap delay and
 * cycles the background's three images while that background is active. pressPause and
 * pressPauseContinue show or hide the pause overlay and set the pause flag that GetPause returns.
 */
using UnityEngine;

public class ExamCtrl : MonoBehaviour {
	/// <summary>
	/// Cached in Start. Update animates it only while it is active; pressResult and checkMessage
	/// switch it on or off.
	/// </summary>
	GameObject objCostumeBg;
	UISprite uiSpriteCostumeBg;
	/// <summary>
	/// Counted in frames, not seconds. Update subtracts 1 each frame, and at 0 or below it swaps
	/// the image and restores 7.
	/// </summary>
	float costumeBgFrameWait;
	/// <summary>
	/// Set by pressPause and cleared by pressPauseContinue; SetPause lets another component
	/// override it.
	/// </summary>
	bool pause;
	/// <summary>
	/// Seconds left before pressCostumeGet accepts a tap. pressResult sets it to 1 and Update
	/// counts it down.
	/// </summary>
	float waitTimeCostume;
	
	public bool GetPause()
	{
		return pause;
	}
	
	public void SetPause(bool value)
	{
		pause = value;
	}

	void Start () {
		Singleton<SystemCtrl>.instance.adDrawTop(false);

		pause = false;
		
		GameObject objUIRoot = GameObject.Find ("UI Root");
		objCostumeBg = objUIRoot.transform.FindChild("CostumeBg").gameObject;
		uiSpriteCostumeBg = objCostumeBg.GetComponent<UISprite>();
		costumeBgFrameWait = 7;
		waitTimeCostume = 0f;

		GameObject objPause = GameObject.Find ("Pause");
		// Moves the Pause object to the screen's width and height in its parent's local space.
		objPause.transform.localPosition = new Vector3(Screen.width, Screen.height, 0f);
	}

	void Update () {
		// Subtraction stops once the value is 0 or less, so it ends only slightly below zero.
		if(waitTimeCostume > 0)
		{
			waitTimeCostume -= Time.deltaTime;
		}
		
		if(objCostumeBg.activeSelf)
		{
			// At 60 frames per second each image stays for about 7/60 ≈ 0.12 s, so the cycle speed
			// follows the frame rate.
			costumeBgFrameWait --;
			if(costumeBgFrameWait <= 0)
			{
				if(uiSpriteCostumeBg.spriteName == "syuutyuusen_1")
				{
					uiSpriteCostumeBg.spriteName = "syuutyuusen_2";
				}
				else if(uiSpriteCostumeBg.spriteName == "syuutyuusen_2")
				{
					uiSpriteCostumeBg.spriteName = "syuutyuusen_3";
				}
				else
				{
					// Any name other than the first two, including whatever the sprite starts
					// with, restarts the cycle at the first image.
					uiSpriteCostumeBg.spriteName = "syuutyuusen_1";
				}
				
				costumeBgFrameWait = 7;
			}
		}
	}

	public void enablePause() {
		// GameObject.Find returns only active objects, so Pause must be active when this runs.
		GameObject objPause = GameObject.Find ("Pause");
		BoxCollider collider;
		collider = objPause.GetComponent<BoxCollider>();
		collider.enabled = true;
	}

	public void pressPause() {
		Singleton<SoundPlayer>.instance.playSE("se_cl02_03");

		pause = true;
		// The overlay parts are reached through UI Root's transform because they are inactive
		// before this call, and GameObject.Find skips inactive objects.
		GameObject objUIRoot = GameObject.Find ("UI Root");
		GameObject objBlack = objUIRoot.transform.FindChild("Result_Black").gameObject;
		GameObject objPauseBase = objUIRoot.transform.FindChild("PauseBase").gameObject;
		GameObject objPauseContinue = objUIRoot.transform.FindChild("PauseContinue").gameObject;
		GameObject objPauseMoveHome = objUIRoot.transform.FindChild("PauseMoveHome").gameObject;
		objBlack.SetActive(true);
		objPauseBase.SetActive(true);
		objPauseContinue.SetActive(true);
		objPauseMoveHome.SetActive(true);
	}

	public void pressPauseContinue() {
		Singleton<SoundPlayer>.instance.playSE("se_cl02_03");
		
		pause = false;
		GameObject objUIRoot = GameObject.Find ("UI Root");
		GameObject objBlack = objUIRoot.transform.FindChild("Result_Black").gameObject;
		GameObject objPauseBase = objUIRoot.transform.FindChild("PauseBase").gameObject;
		GameObject objPauseContinue = objUIRoot.transform.FindChild("PauseContinue").gameObject;
		GameObject objPauseMoveHome = objUIRoot.transform.FindChild("PauseMoveHome").gameObject;
		objBlack.SetActive(false);
		objPauseBase.SetActive(false);
		objPauseContinue.SetActive(false);
		objPauseMoveHome.SetActive(false);
	}
	
	public void pressResult() {
		Debug.Log("pressResult");
		GameObject objErika = GameObject.Find ("Erika");
		ErikaCtrl ctrlErika = objErika.GetComponent<ErikaCtrl>();
		// Taps are ignored until Erika's controller reports shutdown.
		if(!ctrlErika.GetShutdown())
		{
			return;
		}
		
		GameObject objUIRoot = GameObject.Find ("UI Root");
		GameObject objCostumeGet = objUIRoot.transform.FindChild("CostumeGet").gameObject;
		UISprite costumeGetSprite = objCostumeGet.GetComponent<UISprite>();
		
		// 新規コスチュームを入手したか
		bool costumeEnable = false;
		
		// コスチューム入手
		switch(Singleton<SystemCtrl>.instance.GetJudge())
		{
			// コスチューム1
			case 1:
				// Judge 1 unlocks costume 1 and judge 4 unlocks costume 2, each only if its
				// current value is 0 or less. Any other judge unlocks nothing and falls through to
				// checkMessage.
				if(Singleton<SystemCtrl>.instance.GetCostumeEnable(1) <= 0)
				{
					Singleton<SystemCtrl>.instance.SetCostumeEnable(1);
					costumeEnable = true;
					costumeGetSprite.spriteName = "isyou_get_1";
				}
				break;
			
			// コスチューム2
			case 4:
				if(Singleton<SystemCtrl>.instance.GetCostumeEnable(2) <= 0)
				{
					Singleton<SystemCtrl>.instance.SetCostumeEnable(2);
					costumeEnable = true;
					costumeGetSprite.spriteName = "isyou_get_2";
				}
				break;
		}


		// A new costume shows its popup over the animated background and arms a one-second tap
		// delay. Otherwise the rank message appears at once.
		if(costumeEnable)
		{
			waitTimeCostume = 1f;
			objCostumeBg.SetActive(true);
			objCostumeGet.SetActive(true);
		}
		else
		{
			checkMessage();
		}
	}
	
	public void pressCostumeGet() {
		Debug.Log("pressCostumeGet");
		// Taps are ignored until Update has run waitTimeCostume down to 0 or less, about one
		// second after pressResult.
		if(waitTimeCostume > 0)
		{
			return;
		}
		
		checkMessage();
		return;
	}
	
	void checkMessage() {
		Debug.Log("checkMessage");
		GameObject objUIRoot = GameObject.Find ("UI Root");
		
		GameObject objCostumeGet = objUIRoot.transform.FindChild("CostumeGet").gameObject;
		// Hides the costume popup and every part of the result panel before one of the three rank
		// messages is shown.
		objCostumeGet.SetActive(false);
		
		GameObject objResult = objUIRoot.transform.FindChild("Result").gameObject;
		GameObject objResultIntelligenceUp = objUIRoot.transform.FindChild("ResultIntelligenceUp").gameObject;
		GameObject objResultIntelligenceValue = objUIRoot.transform.FindChild("ResultIntelligenceValue").gameObject;
		GameObject objResultScore = objUIRoot.transform.FindChild("ResultScore").gameObject;
		GameObject objResultJudge = objUIRoot.transform.FindChild("ResultJudge").gameObject;
		GameObject objMaxScoreLabel = objUIRoot.transform.FindChild("ResultMaxScoreLabel").gameObject;
		GameObject objMaxScore = objUIRoot.transform.FindChild("ResultMaxScore").gameObject;
		objResult.SetActive(false);
		objResultIntelligenceUp.SetActive(false);
		objResultIntelligenceValue.SetActive(false);
		objResultScore.SetActive(false);
		objResultJudge.SetActive(false);
		objMaxScoreLabel.SetActive(false);
		objMaxScore.SetActive(false);

		bool isTrophieRankIn = false;
		// A trophy counts when Communicate reports 1 or more for it and SystemCtrl still has 0 or
		// less. Each such trophy among the four is recorded, and any one of them selects the
		// rank-in message.
		for(int i=0;i<4;i++)
		{
			if(Singleton<SystemCtrl>.instance.GetTrophie(i) <= 0 && Singleton<Communicate>.instance.GetTrophie(i) >= 1)
			{
				isTrophieRankIn = true;
				Singleton<SystemCtrl>.instance.SetTrophie(i);
			}
		}
		
		if(isTrophieRankIn)
		{
			// トロフィーイン
			objCostumeBg.SetActive(true);
			// The rank-in message keeps the animated background running; the other two branches
			// switch it off.
			GameObject objRankIn = objUIRoot.transform.FindChild("MessageRankIn").gameObject;
			GameObject objRankInLabel = objUIRoot.transform.FindChild("MessageRankInLabel").gameObject;
			UILabel uiLabelRankIn = objRankInLabel.GetComponent<UILabel>();
			// The label shows the current place followed by a fixed suffix.
			uiLabelRankIn.text = "" + Singleton<Communicate>.instance.GetMyRankNow() + "位";
			objRankIn.SetActive(true);
			objRankInLabel.SetActive(true);
		}
		else
		{
			// Places count from 1 at the top, so a smaller place number than before is a rank up.
			if(Singleton<Communicate>.instance.GetMyRankNow() < Singleton<Communicate>.instance.GetMyRankPre())
			{
				//ランクアップ
				objCostumeBg.SetActive(false);
				// For example, a previous place of 12 and a current place of 8 shows this message
				// with 8.
				GameObject objRankUp = objUIRoot.transform.FindChild("MessageRankUp").gameObject;
				GameObject objRankUpLabel = objUIRoot.transform.FindChild("MessageRankUpLabel").gameObject;
				UILabel uiLabelRankUp = objRankUpLabel.GetComponent<UILabel>();
				uiLabelRankUp.text = "" + Singleton<Communicate>.instance.GetMyRankNow() + "位";
				objRankUp.SetActive(true);
				objRankUpLabel.SetActive(true);
			}
			else
			{
				//現ランク
				objCostumeBg.SetActive(false);
				GameObject objRankCurrent = objUIRoot.transform.FindChild("MessageRankCurrent").gameObject;
				GameObject objRankCurrentLabel = objUIRoot.transform.FindChild("MessageRankCurrentLabel").gameObject;
				GameObject objRankCurrentScore = objUIRoot.transform.FindChild("MessageRankCurrentScore").gameObject;
				UILabel uiLabelRankCurrent = objRankCurrentLabel.GetComponent<UILabel>();
				uiLabelRankCurrent.text = "" + Singleton<Communicate>.instance.GetMyRankNow() + "位";
				UILabel uiLabelScore = objRankCurrentScore.GetComponent<UILabel>();
				// Only the current-rank message also shows the best score from Communicate.
				uiLabelScore.text = "" + Singleton<Communicate>.instance.GetBestScore();
				objRankCurrent.SetActive(true);
				objRankCurrentLabel.SetActive(true);
				objRankCurrentScore.SetActive(true);
			}
		}
	}
}
