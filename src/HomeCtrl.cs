/*
 * Runs the home screen. Start sets ad display, caches the effect sprites, picks a random book,
 * hides the debug buttons, and shows the rank image for the current judge. It also binds the
 * intelligence label and the five stamina icons and loads the costume model. Each frame, Update
 * types out Erika's line, crossfades the four puzzling sprites while that effect runs, and
 * refreshes intelligence and stamina from SystemCtrl. The public Start methods for each effect
 * reset its tweens and activate its objects; the matching Finish methods deactivate them. GetBook
 * exposes the randomly chosen book index.
 */
using UnityEngine;

public class HomeCtrl : MonoBehaviour {
	//================================
	// フレーム設定
	//================================
	const float deltaPuzzling = 0.07f;
	
	/// <summary>
	/// Its alpha, driven by a TweenAlpha in puzzlingStart, scales both halves of the puzzling
	/// crossfade in Update.
	/// </summary>
	UISprite uiSpriteEffFailBase;
	
	UISprite uiSpriteEffFailPuzzling0;
	UISprite uiSpriteEffFailPuzzling1;
	UISprite uiSpriteEffFailPuzzling2;
	UISprite uiSpriteEffFailPuzzling3;
	

	// 知能
	UILabel intelligenceLabel;
	// Staminaアイコン
	UISprite[] staminaPoint;
	// ゾーン本
	int book;
	// Erikaのセリフ
	float timeTalk;
	/// <summary>
	/// Holds the full line being typed out. It stays null until SetTalkMsg runs, so Update never
	/// writes to the label before SetTalkMsg has looked it up.
	/// </summary>
	string strTalkMsg;
	UILabel uiLabelTalkMsg;

	public Camera m_camera;
	public GameObject m_targetPanel;

	void Start () {
		Singleton<SystemCtrl>.instance.adDraw(true);
		Singleton<SystemCtrl>.instance.adDrawTop(true);

		// A nonzero setting hides the talk window here, and SetTalkMsg then blanks every message.
		if(Singleton<SystemCtrl>.instance.GetWindowDrawDisable() != 0)
		{
			GameObject objTalk = GameObject.Find("Talk");
			UISprite uiSpriteTalk = objTalk.GetComponent<UISprite>();

			uiSpriteTalk.alpha = 0f;
		}

		//================================
		// 暴発エフェクト
		//================================
		GameObject objUIRoot = GameObject.Find ("UI Root");
		GameObject obj;

		obj = objUIRoot.transform.FindChild("EffFailBase").gameObject;
		uiSpriteEffFailBase = obj.GetComponent<UISprite>();

		obj = objUIRoot.transform.FindChild("EffFailPuzzling0").gameObject;
		uiSpriteEffFailPuzzling0 = obj.GetComponent<UISprite>();
		obj = objUIRoot.transform.FindChild("EffFailPuzzling1").gameObject;
		uiSpriteEffFailPuzzling1 = obj.GetComponent<UISprite>();
		obj = objUIRoot.transform.FindChild("EffFailPuzzling2").gameObject;
		uiSpriteEffFailPuzzling2 = obj.GetComponent<UISprite>();
		obj = objUIRoot.transform.FindChild("EffFailPuzzling3").gameObject;
		uiSpriteEffFailPuzzling3 = obj.GetComponent<UISprite>();

		// Starts the crossfade from the first puzzling sprite.
		puzzling = 0;


		// テスト
		GameObject.Find ("Bg");

		SetBookRandom();
		
		// テスト用ボタンを非表示
		GameObject btnInit = GameObject.Find ("BtnInit");
		GameObject btnUp10 = GameObject.Find ("BtnUp10");
		GameObject btnUp50 = GameObject.Find ("BtnUp50");
		GameObject btnDown10 = GameObject.Find ("BtnDown10");
		// The debug buttons are found while they are still active and then hidden, so
		// GameObject.Find cannot return them later.
		btnInit.SetActive(false);
		btnUp10.SetActive(false);
		btnUp50.SetActive(false);
		btnDown10.SetActive(false);
		
		// Rank
		GameObject judge = GameObject.Find ("Judge");
		UISprite judgeSprite = judge.GetComponent<UISprite>();
		// Judge 5 shows Rank_A, and each lower value shows the next letter down to Rank_E for 1.
		// Any other value shows Rank_F.
		switch(Singleton<SystemCtrl>.instance.GetJudge())
		{
		case 5:
			judgeSprite.spriteName = "Rank_A";
			break;
		case 4:
			judgeSprite.spriteName = "Rank_B";
			break;
		case 3:
			judgeSprite.spriteName = "Rank_C";
			break;
		case 2:
			judgeSprite.spriteName = "Rank_D";
			break;
		case 1:
			judgeSprite.spriteName = "Rank_E";
			break;
		default:
			judgeSprite.spriteName = "Rank_F";
			break;
		}

		// Intelligence
		GameObject goIntelligence = GameObject.Find ("Intelligence");
		intelligenceLabel = goIntelligence.GetComponent<UILabel>();

		// Stamina
		staminaPoint = new UISprite[5];
		// StaminaPoint_1 through StaminaPoint_5 are stored at indices 0 to 4.
		for (int i=0; i<5; i++) {
			string s = "StaminaPoint_" + (i+1);
			Debug.Log(s);
			GameObject staminaPointGameObject = GameObject.Find (s);
			staminaPoint[i] = staminaPointGameObject.GetComponent<UISprite>();
		}

		intelligenceLabel.text = "" + Singleton<SystemCtrl>.instance.GetIntelligence();
		Debug.Log("intelligenceLabel:");
		
		drawCostume();
		// Calling Update once here fills in the talk text, intelligence and stamina icons before
		// the first frame.
		Update();
	}


	public void SetTalkMsg(string msg)
	{
		if(Singleton<SystemCtrl>.instance.GetWindowDrawDisable() != 0)
		{
			// The message is still stored as an empty string, so Update keeps writing an empty
			// label.
			msg = string.Empty;
		}

		// Resetting the timer restarts the typing from the first character.
		timeTalk = 0f;
		strTalkMsg = msg;

		// The label is looked up on first use, so this works even if called before Start.
		if(uiLabelTalkMsg == null)
		{
			GameObject objTalkMsg = GameObject.Find ("TalkMsg");
			uiLabelTalkMsg = objTalkMsg.GetComponent<UILabel>();
		}
		
		// A message of 40 or more characters uses size 72; one of 39 or fewer uses 96.
		if(msg.Length > 39)
		{
			uiLabelTalkMsg.fontSize = 72;
		}
		else
		{
			uiLabelTalkMsg.fontSize = 96;
		}
		
	}
	
	public int GetBook()
	{
		return book;
	}

	public void SetBookRandom()
	{
		// Random.Range with integers excludes 13, so book is 0 to 12 and the sprite is book_1 to
		// book_13.
		book = Random.Range(0, 13);
		
		GameObject objBook = GameObject.Find ("Book");
		UISprite uiSpriteBook = objBook.GetComponent<UISprite>();
		uiSpriteBook.spriteName = "book_"+(book+1);
	}
	
	//================================
	// 暴発パズルモーション
	//================================
	public void puzzlingFinish()
	{
		// These lookups use GameObject.Find, which only sees active objects, so this must follow
		// puzzlingStart while the effect is still shown.
		puzzlingEnable = false;
		
		for(int i=0;i<4;i++)
		{
			string objectName = "EffFailPuzzling" + i;
			GameObject obj = GameObject.Find (objectName);
			obj.SetActive(false);
		}
		
		GameObject objEffFailBase = GameObject.Find ("EffFailBase");
		objEffFailBase.SetActive(false);
	}
	
	int puzzling;
	float alphaPuzzling;
	bool puzzlingEnable;
	
	public void puzzlingStart()
	{
		// 効果用オブジェクトをセットアップ
		GameObject objUIRoot = GameObject.Find ("UI Root");
		
		for(int i=0;i<4;i++)
		{
			string objectName = "EffFailPuzzling" + i;
			GameObject obj = objUIRoot.transform.FindChild(objectName).gameObject;
			
			// Tweenの値をセット
			TweenPosition positionPuzzling;
			
			positionPuzzling = obj.GetComponent<TweenPosition>();
			// Each object is placed at its tween's start before the tween is replayed, so it
			// begins from the same spot every time.
			obj.transform.localPosition = positionPuzzling.from;
			positionPuzzling.ResetToBeginning();
			positionPuzzling.PlayForward();
			obj.SetActive(true);
		}
		
		// 暴発パズルモーション1つ目（Base）をセット
		GameObject obj2 = objUIRoot.transform.FindChild("EffFailBase").gameObject;
		UISprite uiSpriteBase = obj2.GetComponent<UISprite>();
		// The base starts fully transparent, and because Update multiplies by this alpha, the
		// puzzling sprites start hidden too.
		uiSpriteBase.alpha = 0f;
		
		// Tweenの値をセット
		TweenPosition positionPuzzlingBase = obj2.GetComponent<TweenPosition>();
		obj2.transform.localPosition = positionPuzzlingBase.from;
		positionPuzzlingBase.ResetToBeginning();
		positionPuzzlingBase.PlayForward();
		
		TweenRotation rotationPuzzlingBase = obj2.GetComponent<TweenRotation>();
		rotationPuzzlingBase.ResetToBeginning();
		rotationPuzzlingBase.PlayForward();

		TweenAlpha alphaPuzzlingBase = obj2.GetComponent<TweenAlpha>();
		alphaPuzzlingBase.ResetToBeginning();
		alphaPuzzlingBase.PlayForward();

		alphaPuzzlingBase.ResetToBeginning();
		alphaPuzzlingBase.PlayForward();
		
		obj2.SetActive(true);

		// puzzling and alphaPuzzling are not reset here, so a replayed effect continues the
		// crossfade where it last stopped.
		puzzlingEnable = true;
	}

	//================================
	// ストロークモーション
	//================================
	public void StrokeStart()
	{
		// エフェクト用オブジェクトをセットアップ
		GameObject objUIRoot = GameObject.Find ("UI Root");
		GameObject obj = objUIRoot.transform.FindChild("EffStroke").gameObject;
		
		// Tweenの値をセット
		TweenPosition position;
		
		position = obj.GetComponent<TweenPosition>();
		obj.transform.localPosition = position.from;
		position.ResetToBeginning();
		position.PlayForward();
		
		TweenRotation rotation;
		rotation = obj.GetComponent<TweenRotation>();
		rotation.ResetToBeginning();
		rotation.PlayForward();
		
		obj.SetActive(true);
	}
	
	public void StrokeFinish()
	{
		GameObject obj = GameObject.Find ("EffStroke");
		obj.SetActive(false);
	}

	//================================
	// ヒットモーション
	//================================
	public void HitStart()
	{
		// エフェクト用オブジェクトをセットアップ
		GameObject objUIRoot = GameObject.Find ("UI Root");
		GameObject obj = objUIRoot.transform.FindChild("EffHit").gameObject;
		
		// Tweenの値をセット
		TweenPosition position;
		
		position = obj.GetComponent<TweenPosition>();
		obj.transform.localPosition = position.from;
		position.ResetToBeginning();
		position.PlayForward();
		
		TweenRotation rotation;
		rotation = obj.GetComponent<TweenRotation>();
		rotation.ResetToBeginning();
		rotation.PlayForward();
		
		TweenScale scale;
		scale = obj.GetComponent<TweenScale>();
		scale.ResetToBeginning();
		scale.PlayForward();
		
		obj.SetActive(true);
	}
	
	public void HitFinish()
	{
		GameObject obj = GameObject.Find ("EffHit");
		obj.SetActive(false);
	}

	//================================
	// 拾うモーション
	//================================
	public void PickStart(Vector3 pos)
	{
		Vector3 p;
		// The pos argument does not set the position. The current mouse position is converted to
		// world space through m_camera, then into m_targetPanel's local space.
		Vector3 worldPoint = m_camera.ScreenToWorldPoint(Input.mousePosition);        
		p = m_targetPanel.transform.InverseTransformPoint(worldPoint);
		Debug.Log("PickStart:"+p.x+","+p.y);

		// エフェクト用オブジェクトをセットアップ
		GameObject objUIRoot = GameObject.Find ("UI Root");
		GameObject obj = objUIRoot.transform.FindChild("EffPick").gameObject;

		// Tweenの値をセット
		TweenPosition position;

		position = obj.GetComponent<TweenPosition>();
		// The effect slides in from 100 units right and 100 below the point. For example, a tap at
		// local (200, 50) tweens from (300, −50) to (200, 50).
		position.from = new Vector3(p.x+100.0f, p.y-100.0f, 0.0f);
		position.to = new Vector3(p.x, p.y, 0.0f);
		obj.transform.localPosition = position.from;
		position.ResetToBeginning();
		position.PlayForward();

		TweenScale scale;
		scale = obj.GetComponent<TweenScale>();
		scale.ResetToBeginning();
		scale.PlayForward();

		obj.SetActive(true);
	}
	
	public void PickFinish()
	{
		GameObject obj = GameObject.Find ("EffPick");
		obj.SetActive(false);
	}

	void Update () {
		// エリカのセリフを文字毎に更新
		timeTalk += Time.deltaTime;
		// At 16 characters per second, half a second shows the first 8 characters. The index is
		// clamped to the length so Substring stays in range.
		int index = (int)(timeTalk * 16.0f);
		if(strTalkMsg != null)
		{
			if(index > strTalkMsg.Length)
			{
				index = strTalkMsg.Length;
			}

			uiLabelTalkMsg.text = strTalkMsg.Substring(0, index);
		}

		//================================
		// 暴発パズルモーション
		//================================
		if(puzzlingEnable)
		{
			Debug.Log("puzzling:"+puzzling);
			UISprite curr = uiSpriteEffFailPuzzling0;
			UISprite next = uiSpriteEffFailPuzzling1;
			if(puzzling <= 0)
			{
				curr = uiSpriteEffFailPuzzling0;
				next = uiSpriteEffFailPuzzling1;
			}
			else if(puzzling == 1)
			{
				curr = uiSpriteEffFailPuzzling1;
				next = uiSpriteEffFailPuzzling2;
			}
			else if(puzzling == 2)
			{
				curr = uiSpriteEffFailPuzzling2;
				next = uiSpriteEffFailPuzzling3;
			}
			else
			{
				curr = uiSpriteEffFailPuzzling3;
				next = uiSpriteEffFailPuzzling0;
			}
			
			// The current and next sprites share the base's alpha. One fades out as the other
			// fades in, and their alphas always sum to the base alpha.
			curr.alpha = (1.0f - alphaPuzzling) * uiSpriteEffFailBase.alpha;
			next.alpha = (alphaPuzzling) * uiSpriteEffFailBase.alpha;
			
			// At 0.07 per frame, alpha reaches 1.05 after 15 frames. Each step therefore lasts 15
			// frames and a full cycle of four sprites lasts 60 frames.
			alphaPuzzling += deltaPuzzling;
			if(alphaPuzzling >= 1.0f)
			{
				puzzling ++;
				alphaPuzzling = 0f;
				if(puzzling >= 4)
				{
					puzzling = 0;
				}
			}
		}

		// If the label has not been bound, the intelligence and stamina refresh is skipped.
		if(intelligenceLabel == null)
		{
			return;
		}

		intelligenceLabel.text = "" + Singleton<SystemCtrl>.instance.GetIntelligence();
		
		//================================
		// Stamina バーの更新
		//================================
		updateStamina();	
	}
	
	private void updateStamina()
	{
		float f = Singleton<SystemCtrl>.instance.GetStamina();

		for (int i=0; i<5; i++) {
			// Icon k (0-based) is opaque when stamina is at least k+1. For example, stamina 2.5
			// lights icons 0 and 1 and leaves icons 2 to 4 at half alpha.
			if(f >= 5-i) {
				staminaPoint[5-1-i].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
			else {
				staminaPoint[5-1-i].color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
			}
		}
	}


	private void drawCostume() {
		// Passes SystemCtrl's current costume value to the Live2D manager to switch the shown
		// model.
		LAppLive2DManager.Instance.ChangeModelSpecify (Singleton<SystemCtrl>.instance.GetCostume());
	}
}
