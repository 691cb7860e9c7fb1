/*
 * Runs the player character through one timed round. A tapped enemy button calls AttackToEnemy,
 * which picks a normal or special attack and sets state, dir and tapObj. Update then counts down
 * the timer, moves the character toward tapObj each frame, resolves the hit on arrival and adds
 * the score. It also keeps a 16-frame history of position, state and direction that positions a
 * trailing shadow. When time runs out, Update starts the SetScore coroutine, which submits the
 * score, sets rank, experience and intelligence through SystemCtrl and shows the result screen;
 * 0.8 seconds later shutdown is set and Update stops doing anything.
 */
using UnityEngine;
using System.Collections;

public class ErikaCtrl : MonoBehaviour {

	/// <summary>
	/// Size of the history arrays; the shadow reads index 3, so this must stay above 3.
	/// </summary>
	public const int PointMemLength = 16;				//座標履歴数

	/// <summary>
	/// Update tells attack kinds apart with state &lt; StateSpCharge, so normal states must stay
	/// below 10 and special ones at 10 or above.
	/// </summary>
	public const int StateWait = 0;						//待機状態
	public const int StateRun = 1;						//攻撃移動状態（スマッシュ）
	public const int StateAttack = 2;					//攻撃状態（スマッシュ）
	public const int StateSpCharge = 10;				//必殺技チャージ状態
	public const int StateSpRun = 11;					//攻撃移動状態（スティング）
	public const int StateSpAttack = 12;				//攻撃状態（スティング）

	/// <summary>
	/// Only compared for equality; DirR goes with an x scale of -1, DirL with +1.
	/// </summary>
	public const int DirL = 4;						//左向き
	public const int DirR = 6;						//右向き

    private ulong  score;							//スコア
    private float remainTime;						//残り時間
	private GameObject tapObj;						//攻撃中の敵オブジェクト

	private bool critical;							//クリティカルフラグ
	private float moveSpeed;						//移動速度
	private float deskWait;

	/// <summary>
	/// Counts down only while positive; AttackToEnemy sets it to -1 so no return to waiting happens
	/// while running.
	/// </summary>
	private float neutralWait;						//通常状態に戻るまでの時間
	private float spChargeWait;						//必殺技状態になるまでの時間
	private float shutdownWait;						//終了宣言を受け取ってからシャットダウン状態に入るまでの時間

	private bool shutdown;							//シャットダウン状態フラグ

	int state;										//エリカの状態（上記いずれかの値が入る）
	private int dir;										//エリカの向き（上記いずれかの値が入る）
	private int hit;

	/// <summary>
	/// Index 0 is the newest frame; each Update shifts every entry one slot older.
	/// </summary>
	private float[] pointX;							//過去のエリカのX座標を記憶
	private float[] pointY;							//過去のエリカのY座標を記憶
	private int[] stateList;						//過去のエリカのステータスを記録
	private int[] dirList;							//過去のエリカの向きを記録

	int crushBossCount;
	int criticalCount;
	/// <summary>
	/// Also feeds the experience bonus in SetScore.
	/// </summary>
	int crushCount;									//スコアゲージインクリメント用のデスカウント

	ExamCtrl examCtrl;
	/********************************************************/
	public int GetState(){ return state; }
    public float GetRemainTime() { return remainTime; }
	public int GetCriticalCount() { return criticalCount; }
	/********************************************************/
	// Use this for initialization
	void Start () {

		crushCount = 0;

		GameObject examCtrlObj = GameObject.Find("ExamCtrl");
		examCtrl = examCtrlObj.GetComponent<ExamCtrl>();

		shutdown = false;

		crushBossCount = 0;
		criticalCount = 0;
		hit = 0;
        score  = 0;
        // Round length in seconds; it does not run down during special charge and special run.
        remainTime  = 60;
		// Update moves moveSpeed/2 units per frame with no deltaTime scaling, so judge 3 gives 59,
		// i.e. 29.5 units per frame.
		moveSpeed = (50f+3f*SystemCtrl.instance.GetJudge());
		tapObj = null;
		neutralWait = 0;
		spChargeWait = 0;
		shutdownWait = 0;

		state  = StateWait;
		dir = DirL;

		pointX = new float[PointMemLength];
		pointY = new float[PointMemLength];
		stateList = new int[PointMemLength];
		dirList = new int[PointMemLength];
		for(int i = 0; i < PointMemLength; i++){
			pointX[i] = 0f;
			pointY[i] = 0f;
			stateList[i] = StateWait;
			dirList[i] = DirL;
		}

		GameObject scoreObj  = GameObject.Find("Score");
		UILabel scoreLabel = scoreObj.GetComponent<UILabel>();
		// Shows the starting score of 0 before any hit.
		scoreLabel.text = ""+score;
		SoundPlayer.instance.playSE("a_74");
	}

	public bool GetShutdown(){
		return shutdown;
	}
	
	// Update is called once per frame
	void Update ()
  {

		// The guards run in this order so that nothing moves or scores while paused, after the
		// round ends, or while EnemyGenerator.deskWait is positive.
		if(shutdown){
			return;
		}

		if( examCtrl.GetPause() )
		{
			return;
		}

		// Set only when time runs out; returning here keeps SetScore from starting twice during
		// the 0.8 s before shutdown.
		if(shutdownWait > 0f){
			shutdownWait -= Time.deltaTime;
			if(shutdownWait <= 0f){
				shutdown = true;
			}
			return;
		}

		if(EnemyGenerator.deskWait  > 0)
    {
        return;
    }

        
		//通常状態に戻るまでの時間
		if(neutralWait > 0)
		{
			// When the countdown crosses zero, the dim overlay is hidden and the waiting pose
			// returns; a new tap (-1) cancels a pending return.
			neutralWait  -= Time.deltaTime;
			
			if(neutralWait  <= 0)
			{
				GameObject black = GameObject.Find("black");
				
				if(black != null)
				{
					black.SetActive(false);
				}
				
				UISprite eSprite = GetComponent<UISprite>();
				eSprite.spriteName = "erika_taiki";
				state = StateWait;
			}
		}// if

		// 必殺技状態になるまでの時間
		if(state == StateSpCharge && spChargeWait > 0)
		{
			// spChargeWait is 1.0 from AttackToEnemy; movement only starts after this, since
			// Update returns early while in StateSpCharge.
			spChargeWait -= Time.deltaTime;
			if(spChargeWait <= 0)
			{
				UISprite eSprite = GetComponent<UISprite>();
				eSprite.spriteName = "erika_sting2";
				state = StateSpRun;
				
			}
		}// if
		
		//時間を減らす
		if(state != StateSpCharge && state != StateSpRun)
		{
			// Reaching zero plays the end sound, starts SetScore and sets the 0.8 s shutdown wait;
			// the next frames take the shutdownWait branch.
			remainTime -= Time.deltaTime;
			if(remainTime <= 0)
			{
				SoundPlayer.instance.playSE("se_cl02_07");
				StartCoroutine("SetScore");
				shutdownWait = 0.8f;
				return;
			}
		}
		
		// The cast truncates, so 12.7 seconds shows as 12.
		int time = (int)remainTime;
		GameObject timeObj = GameObject.Find("Time");
		UILabel timeLabel = timeObj.GetComponent<UILabel>();
		timeLabel.text = ""+time;
		
		//座標、状態、向きを記録
		for(int i = 0; i < (PointMemLength - 1); i++)
		{
			// Copies from the end backwards (j = 15 down to 1) so each slot is read before it is
			// overwritten; the oldest entry drops off.
			int j = (PointMemLength - 1) - i;
			pointX[j] = pointX[j-1];
			pointY[j] = pointY[j-1];
			stateList[j] = stateList[j-1];
			dirList[j] = dirList[j-1];
		}
		pointX[0] = gameObject.transform.localPosition.x;
		pointY[0] = gameObject.transform.localPosition.y;
		stateList[0] = state;
		dirList[0] = dir;
		
		// エリカの影の座標を指定
		GameObject tObj = GameObject.Find("Erika_Shadow1");
		// The shadow uses the entry from three frames ago, so it trails the character by three
		// frames.
		Vector3 shadowPos  = new Vector3(pointX[3],pointY[3],0);
		tObj.transform.localPosition = shadowPos;
		// エリカの影のスプライトを指定
		UISprite spr = tObj.GetComponent<UISprite>();
		switch (stateList[3])
		{
		case StateRun:
			spr.spriteName = "erika_smash1";
			break;
		case StateAttack:
			spr.spriteName = "erika_smash2";
			break;
		case StateSpCharge:
			spr.spriteName = "erika_sting1";
			break;
		case StateSpRun:
			spr.spriteName = "erika_sting2";
			break;
		case StateSpAttack:
			spr.spriteName = "erika_sting3";
			break;
		case StateWait:
		default:
			spr.spriteName = "erika_taiki";
			break;
		}
		// エリカの影の向きを指定
		if(dirList[3] == DirR)	// 向きが右
		{
			// Same mirroring rule as AttackToEnemy uses for the character.
			tObj.transform.localScale = new Vector3(-1f,1f,1f);
		}
		else					// 向きが左
		{
			tObj.transform.localScale = new Vector3(1f,1f,1f);
		}

		// During the charge the history and shadow still update, but neither the character nor the
		// target moves.
		if (state == StateSpCharge) {
			return;
		}

		//標的への移動処理
		if(tapObj != null)
		{
			Vector3 target  = new Vector3(tapObj.transform.localPosition.x,tapObj.transform.localPosition.y,0);
			if(state != StateSpRun)
			{
				// Stops 40 units short on the approach side, or 140 for the special run: facing
				// right at an enemy at x=300 gives 260 or 160.
				if(dir == DirR)
				{
					target.x -= 40f;
				}
				else if(dir == DirL)
				{
					target.x += 40f;
				}
			}
			else
			{
				if(dir == DirR)
				{
					target.x -= 140f;
				}
				else if(dir == DirL)
				{
					target.x += 140f;
				}
			}
			
			EnemyCtrl targetObj = tapObj.GetComponent<EnemyCtrl>();
			// Arrival test; each step is at most moveSpeed/2 and MoveTowards never overshoots, so
			// otherwise the else branch keeps stepping toward the target.
			if(Vector3.Distance(gameObject.transform.localPosition , target) < (moveSpeed + 1.0f) )
			{
				GameObject black = GameObject.Find("black");
				
				if(black != null)
				{
					black.SetActive(false);
				}

				string captureName = "";
				UISprite eSprite = GetComponent<UISprite>();
				UISprite spriteTap = tapObj.GetComponent<UISprite>() ;

				//通常攻撃の時は普通にスマッシュ
				if(state < StateSpCharge){
					// A normal hit kills male and female targets outright but takes one hp from a
					// boss.
					state = StateAttack;
					eSprite.spriteName = "erika_smash2";
					//画像を変える
					if(tapObj.name.Contains("Male")){
						captureName = "male_for_smash";
						targetObj.hp = 0;
					}else if(tapObj.name.Contains("Female")){
						captureName = "female_for_smash";
						targetObj.hp = 0;
					}else if(tapObj.name.Contains("Boss")){
						captureName = "petti_boss";
						targetObj.hp--;
					}
					SoundPlayer.instance.playSE("se_cl02_09");
				}else{
                    //必殺攻撃
					state = StateSpAttack;
					eSprite.spriteName = "erika_sting3";
					//画像を変える
					GameObject enemyGeneratorObj = GameObject.Find("EnemyGenerator");
					EnemyGenerator enemyGenerator = enemyGeneratorObj.GetComponent<EnemyGenerator>();
					if(tapObj.name.Contains("Male")){
                        //オスペット
						captureName = "male_for_sting";
						enemyGenerator.GenerateBoss();						//ボスペット出現
					}else if(tapObj.name.Contains("Female")){
                        //メスペット
						captureName = "female_for_sting";
						for (int i = 0; i<2; i++) {
							enemyGenerator.GenerateFemale();					//メスペット出現
						}
					}else if(tapObj.name.Contains("Boss")){
						//ボスペット
						captureName = "petti_boss";
						int delta = UnityEngine.Random.Range(2,6);
						for (int i = 0; i<delta; i++) {
							enemyGenerator.GenerateFemale();					//メスペット出現
						}
					}
					
					SoundPlayer.instance.playSE("se_cl02_10");
					// Mirrors the target to match the character's facing.
					if(dir == DirR)	// 向きが右
					{
						tapObj.transform.localScale = new Vector3(-1f,1f,1f);
					}
					else					// 向きが左
					{
						tapObj.transform.localScale = new Vector3(1f,1f,1f);
					}
					targetObj.hp = 0;

				}

				//ターゲットがボスなら揺らす
				if(tapObj.name.Contains("Boss")){
					// Shakes a boss 20 units to the right; AttackToEnemy puts it back at
					// tweenPosition.from on the next tap.
					TweenPosition tweenPosition = tapObj.GetComponent<TweenPosition>();
					tweenPosition.from = tapObj.transform.localPosition;
					tweenPosition.to = new Vector3(tapObj.transform.localPosition.x + 20f, tapObj.transform.localPosition.y, 0f);
					tweenPosition.enabled = true;
					targetObj.SetQuake(0.4f);
				}

				hit++;

				// All four button sprites are set so hover or press does not switch the target
				// back to its normal image.
				spriteTap.spriteName = captureName;
				UIButton uiButtonTap = tapObj.GetComponent<UIButton>();
                uiButtonTap.normalSprite = captureName;
                uiButtonTap.hoverSprite = captureName;
                uiButtonTap.pressedSprite = captureName;
                uiButtonTap.disabledSprite = captureName;

				//ターゲットのHpが0ならDestory
				if(targetObj.hp <= 0){
					//ターゲットがボスなら早めに消す
					if(tapObj.name.Contains("Boss")){
						// A boss goes after 0.4 s to match the quake; others stay 1 s so the
						// capture sprite is seen.
						Destroy(tapObj,0.4f);   
					}else{
						Destroy(tapObj,1.0f);    
					}
					
					//当たり判定をなくす
					BoxCollider boxTap = tapObj.GetComponent<BoxCollider>();
					// Turning the collider off stops further taps reaching the dying target during
					// the destroy delay.
					boxTap.enabled = false;

                    int intelligence = SystemCtrl.instance.GetIntelligence();
                    //1回抹殺でのスコア
                    ulong scoreTmp = targetObj.score;
                    //ボス判定
                    if( tapObj.name.Contains("Boss")){
						crushBossCount++;
						// Each boss kill adds its running count: the first adds 1, the third adds
						// 3.
						scoreTmp += (ulong)crushBossCount; 
                    }
					crushCount++;

					//知能により得点を変化させる
					//4000以下は線形、4001～は対数
					ulong point;
					// Example: base score 10 at intelligence 200 gives 2000; at 4001 it gives
					// 10*4000 + (ulong)log1.2(1) = 40000.
					if(intelligence <= 4000){
						point  = scoreTmp *(ulong)(intelligence);
					}else{
						point = scoreTmp * 4000  + (ulong)(Mathf.Log(intelligence-4000f, 1.2f));
					}

                    //スコア表示
                    
					GameObject enemyGeneratorObj = GameObject.Find("EnemyGenerator");
					EnemyGenerator enemyGenerator = enemyGeneratorObj.GetComponent<EnemyGenerator>();
					GameObject pfObjEnemyScore = enemyGenerator.GetObjEnemyScore();
					GameObject objEnemyScore = GameObject.Instantiate(pfObjEnemyScore) as GameObject;
                    objEnemyScore.transform.localPosition = tapObj.transform.localPosition;
                    
					TweenPosition tweenPosition = objEnemyScore.GetComponent<TweenPosition>();
					tweenPosition.from = tapObj.transform.localPosition;

					TweenScale tScale = objEnemyScore.GetComponent<TweenScale>();
					if(tapObj.name.Contains("Boss")){
						tScale.to = new Vector3(2f, 2f, 1f);
					}else if(tapObj.name.Contains("Male")){
						tScale.to = new Vector3(1.5f, 1.5f, 1f);
					}

					GameObject objUIRoot = GameObject.Find("UI Root");
					UIRoot uiRoot = objUIRoot.GetComponent<UIRoot>();

					// The popup rises one tenth of the UI root's manual width above the enemy.
					tweenPosition.to = new Vector3(tapObj.transform.localPosition.x, tapObj.transform.localPosition.y + uiRoot.manualWidth/10f, 0f);
					objEnemyScore.name = "EnemyScore";
					
					UILabel uiLabel = objEnemyScore.GetComponent<UILabel>();
					uiLabel.text = ""+point;

					tweenPosition.enabled = true;

					//初心者モードはBを上限にする
					if(SystemCtrl.instance.GetJudge() <= 4 && score < 100000 && point >= 10000){
						point = 10000;
					}

					score += point;

					// The second chain replaces the costume cap whenever judgeOpen is 3 or less;
					// for example, judgeOpen 2 gives 49999 whatever costumes are enabled.
					ulong scoreMax = 9999999999999999;								//ペット装備でスコア上限を開放
					if(SystemCtrl.instance.GetCostumeEnable(1) == 0)
					{
						scoreMax = 19999;
					}
					else if(SystemCtrl.instance.GetCostumeEnable(2) == 0)
					{
						scoreMax = 99999;
					}
					else
					{
						scoreMax = 9999999999999999;							//上限解除
					}

					//検定でスコア上限を開放
					if(SystemCtrl.instance.GetJudgeOpen() <= 0){
						scoreMax = 19999;
					}else if(SystemCtrl.instance.GetJudgeOpen() <= 1){
						scoreMax = 29999;
					}else if(SystemCtrl.instance.GetJudgeOpen() <= 2){
						scoreMax = 49999;
					}else if(SystemCtrl.instance.GetJudgeOpen() <= 3){
						scoreMax = 99999;
					}

					// Keeps the shown and submitted score within the cap.
					if(score >scoreMax){
						score = scoreMax;
					}

					GameObject scoreObj  = GameObject.Find("Score");
					UILabel scoreLabel = scoreObj.GetComponent<UILabel>();
					scoreLabel.text = ""+score;
				}

                //変数の終了処理
				tapObj = null;
				// Drops the target and returns to the waiting pose 0.2 s later.
				neutralWait = 0.2f;
			}else{
                //ターゲットへ向かって移動
				gameObject.transform.localPosition = Vector3.MoveTowards(gameObject.transform.localPosition,target,(moveSpeed/2));
			}
		}
	}// Update

	//スコアをサーバーに送り、結果を表示する
	IEnumerator SetScore(){

		int upIntelligenceValue = 0;

		//クリア前の検定を保存
		int judgeBefore = SystemCtrl.instance.GetJudge();
		// Saved before SetScore changes them, for the comparisons below.
		int judgeOpenBefore = SystemCtrl.instance.GetJudgeOpen();

		//アイテムの取得を更新
    	Coroutine coroutineLogin = StartCoroutine(Communicate.instance.Login(SystemCtrl.instance.GetIntelligence()));
		// Waits for Login to finish before the score is sent.
		yield return coroutineLogin;

		//スコアを送る

		Communicate.instance.SetScoreValue(score);
		// Up to three attempts; result 1 counts as success. Each failure, including the third,
		// waits 3 s, and the result screen follows either way.
		for(int i=0 ; i<3 ; i++){
			Coroutine coroutineSetScore = StartCoroutine(Communicate.instance.SetScore());		       
			yield return coroutineSetScore;
		    int setScoreResult = Communicate.instance.GetResult();			
			Debug.Log("SetScore result:"+setScoreResult);
			if(setScoreResult == 1){
				break;
			}else{
				yield return new WaitForSeconds(3f);
		    }
		}
		
		Communicate.instance.SetCollider(false);

  		GameObject uiRoot = GameObject.Find("UI Root");
		
		// FindChild is used because these objects start inactive, and GameObject.Find only returns
		// active objects.
		GameObject resultBlack = uiRoot.transform.FindChild("Result_Black").gameObject;
		GameObject result = uiRoot.transform.FindChild("Result").gameObject;
		GameObject resultIntelligenceUp = uiRoot.transform.FindChild("ResultIntelligenceUp").gameObject;
		GameObject resultIntelligenceValue = uiRoot.transform.FindChild("ResultIntelligenceValue").gameObject;

		GameObject resultScore = uiRoot.transform.FindChild("ResultScore").gameObject;
		GameObject resultJudge = uiRoot.transform.FindChild("ResultJudge").gameObject;
		
		GameObject resultMaxScoreLabel = uiRoot.transform.FindChild("ResultMaxScoreLabel").gameObject;
		GameObject resultMaxScore = uiRoot.transform.FindChild("ResultMaxScore").gameObject;


		// スコア表示
		UILabel scoreLabel = resultScore.GetComponent<UILabel>();
		scoreLabel.text = "" + score;

		UISprite judgeSprite = resultJudge.GetComponent<UISprite>();
		// Example: 35000 gives Rank_C and judge 3; anything under 10000 gives Rank_F and judge 0.
		if (score >= 10000 && score < 20000) {
			judgeSprite.spriteName = "Rank_E";
			SystemCtrl.instance.SetJudge(1);
		} else if (score >= 20000 && score < 30000) {
			judgeSprite.spriteName = "Rank_D";
			SystemCtrl.instance.SetJudge(2);
		} else if (score >= 30000 && score < 50000) {
			judgeSprite.spriteName = "Rank_C";
			SystemCtrl.instance.SetJudge(3);
		} else if (score >= 50000 && score < 100000) {
			judgeSprite.spriteName = "Rank_B";
			SystemCtrl.instance.SetJudge(4);
		} else if (score >= 100000) {
			judgeSprite.spriteName = "Rank_A";
			SystemCtrl.instance.SetJudge(5);
		} else{
			judgeSprite.spriteName = "Rank_F";
			SystemCtrl.instance.SetJudge(0);
	    }

		// Passes the new judge to SetJudgeOpen; if the open level rose, the next branch restores
		// stamina and grants no experience.
		SystemCtrl.instance.SetJudgeOpen(SystemCtrl.instance.GetJudge());	//検定済みの箇所を更新
		
		//レベルアップのためにextをもらっておく
		bool intelligenceUp = false;
		//検定を解いていない場合、経験値を与える
		float bonusIntelligence = 0;

		//今回検定が上昇した or 検定をクリアした 回復処理
		if(SystemCtrl.instance.GetJudgeOpen() > judgeOpenBefore){
			SystemCtrl.instance.CureStamina();
		}else{
		    //検定から経験値をもらう

			//知能
			int intelligence = SystemCtrl.instance.GetIntelligence();

			//経験値を取得する確率
			int random = Random.Range(0,20);
			float probability;
			if(random < 3){
				probability = 0.00002f;
			}else if(random < 13){
				probability = 0.00003f;
			}else if(random < 19){
				probability = 0.00004f;
			}else{
				probability = 0.00005f;
			}

			//検定後、レベルが下がった場合
			if(SystemCtrl.instance.GetJudge() < judgeBefore){
				bonusIntelligence = 0;
			}
			//検定後、レベルが2上がった場合
			else if(SystemCtrl.instance.GetJudge() - judgeBefore >= 2){
				bonusIntelligence = 0.3f;	//もらう経験値はmax0.3
			}
			//まだ検定を解いていないのなら
			else if(judgeOpenBefore <= 0){
				//一回潰すたびにインテリジェンス (倒した数) * (知能) * (知能) * (知能上昇確率)
				bonusIntelligence = (float)crushCount * (float)intelligence * intelligence * probability;
			}
			//検定の最高レベルが5以上で、知能が550以上なら
			else if(judgeOpenBefore >= 5 && intelligence >= 550){
				//もらう経験値はmax0.3
				bonusIntelligence = 0.3f;
			}
			//上記の条件に達していないのなら
			else{
				//昔解いた検定レベルにより、intelligenceを変える。
				int delta = 0;

				//1つ目　50
				if(judgeOpenBefore <= 1){
					delta  = 50;
				}
				//2つ目 100
				else if(judgeOpenBefore <=2){       
					delta  = 100;
				}	
				//3つめ150
				else if(judgeOpenBefore <=3){       
					delta  = 150;
				}
				//4つめ250
				else if(judgeOpenBefore <=4){       
					delta  = 250;
				}	
				//5つめ500
				else{       
					delta  = 500;
				}

				//小さければ小さいほど得られる経験値は大きい
				delta  = -delta;
				// Intelligence minus the tier threshold, floored at 1: judgeOpenBefore 2 and
				// intelligence 130 gives 30, and with 30 kills and 3e-5 the bonus is 0.81.
				delta  = delta + intelligence;
				if(delta < 1){
					delta = 1;
				}
				bonusIntelligence = (float)crushCount * (float)delta * delta * probability;
			}

			//もらう経験値はmax0.1に設定
			if(bonusIntelligence < 0){
				bonusIntelligence = 0;
			}
			// Cut to 0.1 only when the score tier and intelligence match one of these pairs;
			// otherwise a larger bonus is kept.
			if(bonusIntelligence > 0.1f){
				if(score < 10000 && intelligence >= 50){
					bonusIntelligence = 0.1f;
				}else if(score < 20000 && intelligence >= 100){
					bonusIntelligence = 0.1f;
				}else if(score < 30000 && intelligence >= 150){
					bonusIntelligence = 0.1f;
				}else if(score < 50000 && intelligence >= 250){
					bonusIntelligence = 0.1f;
				}else if(score < 100000 && intelligence >= 500){
					bonusIntelligence = 0.1f;
				}
			}


			float exp = SystemCtrl.instance.GetExp();
			exp += bonusIntelligence;
			// Each whole point of exp raises intelligence by one, at most 8 per play; any
			// remainder still at 1 or more is set to 0.9.
			for(int i = 0; i < 8; i++){ 		//１プレイで上がる知能は最大8
				if(exp < 1.0){
					break;
				}

				intelligenceUp = true;
				SystemCtrl.instance.SetIntelligence( (SystemCtrl.instance.GetIntelligence() ) + 1);	//経験値が1を超えていれば知能をあげる
				upIntelligenceValue ++;
				exp -= 1.0f;
			}// for

			if(exp >= 1.0f){
				exp = 0.9f;
			}

			SystemCtrl.instance.SetExp(exp);						//経験値をセットする
		}// if



		//結果音を鳴らす
		if(score < 30000){
			//d・e・fの時
			if(Random.Range(0,2) <= 0){
				// Range(0,2) returns 0 or 1, so each clip plays half the time; under 30000 covers
				// ranks D, E and F.
				SoundPlayer.instance.playSE("a_78");
			}else{
				SoundPlayer.instance.playSE("a_79");
			}
		}else{
			//c・b・aの時
			if(Random.Range(0,2) <= 0){
				SoundPlayer.instance.playSE("a_80");
			}else{
				SoundPlayer.instance.playSE("a_81");
			}
		}   

		// リザルト画面の表示
		if(intelligenceUp){	// 知能が上がった場合
			// The gain line is shown only when intelligence went up this play.
			resultIntelligenceUp.SetActive(true);
			// 上がった知能を表示
			UILabel uiLabelResultIntelligenceValue = resultIntelligenceValue.GetComponent<UILabel>();
			uiLabelResultIntelligenceValue.text = "+" + upIntelligenceValue;
			resultIntelligenceValue.SetActive(true);
		}
		resultBlack.SetActive(true);
		result.SetActive(true);
		resultScore.SetActive(true);
		resultJudge.SetActive(true);
		resultMaxScoreLabel.SetActive(true);
		resultMaxScore.SetActive(true);

		//ハイスコアを表示
		UILabel uiLabelResultMaxScore = resultMaxScore.GetComponent<UILabel>();
		// Shows the best score held by Communicate after the submission above.
		uiLabelResultMaxScore.text = Communicate.instance.GetBestScore().ToString();
		

	}
	

	//ボタンが押されたら攻撃状態に入る
	public void AttackToEnemy(){

		// Taps are ignored while running or in any special state; in StateAttack or StateWait a
		// tap picks a new target.
		if(state == StateRun || state == StateSpCharge || state == StateSpRun)
		{
			return;
		}
		
		// UIButton.current is the button firing the click event, so this must be called from a
		// button callback.
		tapObj = UIButton.current.gameObject;
		
		EnemyCtrl targetObj = tapObj.GetComponent<EnemyCtrl>();
		if(targetObj.hp <= 0)
		{	// ターゲットの体力がなければ何もしない
			// Clearing tapObj keeps Update from moving toward a dead target.
			tapObj = null;
			return;
		}
		
		// Faces right when the target lies further right; Update uses dir for the stop offset.
		if(tapObj.transform.localPosition.x > this.gameObject.transform.localPosition.x)	// 向きが右
		{
			// エリカの向きを右方向に変更
			this.gameObject.transform.localScale = new Vector3(-1f,1f,1f);
			dir = DirR;
		}
		else		// 向きが左
		{
			// エリカの向きを左方向に変更
			this.gameObject.transform.localScale = new Vector3(1f,1f,1f);
			dir = DirL;
		}
		
		UISprite eSprite = GetComponent<UISprite>();
		UISprite spriteTap = tapObj.GetComponent<UISprite>() ;

		// ターゲットまでの移動状態に入る
		int spCutRate = 5;
		
		// Special chance in percent is 5 + criticalCount, capped at judge*2, raised to at least 5
		// and capped at 15. Example: judge 3 and 4 criticals gives 9, capped to 6, so normal
		// attacks happen 94% of the time.
		spCutRate += criticalCount;
		
		int maxRate = SystemCtrl.instance.GetJudge()*2;
		if(spCutRate > maxRate){
			spCutRate = maxRate;
		}
		
		if(spCutRate < 5){
			spCutRate = 5;
			
		}

		if(spCutRate > 15){
			spCutRate = 15;
		}

		if(Random.Range(0,100) < (100-spCutRate))
		{	// 通常攻撃
			eSprite.spriteName = "erika_smash1";
			state = StateRun;
			SoundPlayer.instance.playSE("se_cl02_11");


		}
		else
		{	// 必殺攻撃
			//a_75〜	擬音です。
			switch (Random.Range(0,3))
			{
				case 0:
					// Range(0,3) returns 0 to 2, so the default case is never taken.
					SoundPlayer.instance.playSE("a_75");
					break;
				case 1:
					SoundPlayer.instance.playSE("a_76");
					break;
				case 2:
					SoundPlayer.instance.playSE("a_77");
					break;
				default:
					break;
			}
			
			// Raises both the next special chance and the movement speed.
			criticalCount++;

			// At judge 5 or higher, a special near the end leaves at least one second on the
			// clock.
			if(SystemCtrl.instance.GetJudge() >= 5 && remainTime < 1f){
				remainTime = 1f;
			}
			
			
			eSprite.spriteName = "erika_sting1";
			state = StateSpCharge;
			// 必殺攻撃までのウェイト時間
			spChargeWait = 1.0f;
			// Freezes the target so it stays put during the charge and the run.
			targetObj.moveSpeed = 0f;
			
			GameObject uiObj = GameObject.Find("UI Root");
			GameObject blackObj = uiObj.transform.FindChild("black").gameObject;
			blackObj.SetActive(true);
			
			SoundPlayer.instance.playSE("se_cl02_12");

			//ターゲットを前面に持ってくる
			spriteTap.depth = 81;

			// Mathf.Pow returns a float, so the 4th special adds 16/8 = 2; the gain lasts for the
			// rest of the round, up to 200.
			moveSpeed += Mathf.Pow(criticalCount,2) /8;	// 必殺連発で移動速度UP
			if(moveSpeed > 200f)
	    	{
                 moveSpeed = 200f;
             }

			//ターゲットがボス
			if(tapObj.name.Contains("Boss")){
				GameObject enemyGeneratorObj = GameObject.Find("EnemyGenerator");
				EnemyGenerator enemyGenerator = enemyGeneratorObj.GetComponent<EnemyGenerator>();
				// A special on a boss shortens the next boss interval by 0.5.
				enemyGenerator.IntervalBossAdd(-0.5f);				//ボスペットの次回出現間隔を調整
			}
		}// if
		
		//ターゲットがボスの時だけ場所を元に戻す
		if(!tapObj.name.Contains("Boss")){
			// A boss skips this depth raise in the normal case; a shaking boss is put back at the
			// tween start so the approach target is its rest position.
			spriteTap.depth = 81;
		}else{
			TweenPosition tweenPosition = tapObj.GetComponent<TweenPosition>();
			if(tweenPosition != null){
				if(tweenPosition.enabled){
					tapObj.transform.localPosition = tweenPosition.from;
					tweenPosition.enabled = false;
				}
			}
		}
		
        // Negative so the neutral countdown in Update does not fire until a hit sets it to 0.2.
        neutralWait = -1;
		hit = 0;




   
	}

}
