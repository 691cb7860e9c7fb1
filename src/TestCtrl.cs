/*
 * Runs a scripted sequence of full-screen images ("cuts") with sound effects, ending in a Lose or
 * a Win outcome chosen by SystemCtrl.instance.GetJudge(). Start stops the background music, caches
 * the camera tween and every picture under "UI Root", and, when the judge value is 5 or more,
 * starts the SetGoal coroutine. Most ToCut methods hide the object the previous cut showed and
 * activate the next one, so they must run after Start and in cut order. Shake and Update share the
 * timers and the shake counter: each shake moves the camera briefly, and the fourth one starts the
 * "Call" objects pulsing and then removes them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// タスククラス
/// </summary>
public class TestCtrl : MonoBehaviour {

	// 震動時間
	float timeShake;

	// カメラオブジェクト
    GameObject objCamera;

	// 絵の震動用コンポーネント
	TweenPosition tweenPositionCamera;

	// 絵
	GameObject objUiRoot;
	GameObject objErikaLookup1;
	GameObject objErikaLookup2;
	GameObject objErikaLookup3;
	GameObject objErikaLookup4;
	GameObject objErikaLookup5_Lose;
	GameObject objErikaLookup5_Win;
	GameObject objErikaLookup5_Win_1;
	GameObject objErikaLookup5_Win_2;
	GameObject objErikaLookup5_Win_3;
	GameObject objErikaLookdown;
	GameObject objErikaLose;
	GameObject objPaper;
	GameObject objPlate1_1;
	GameObject objPlate1_2;
	GameObject objPlate2;
	GameObject objPlateWin;
	GameObject objPlateLose;
	GameObject objLose;
	GameObject objWin;
	GameObject objPetal0;
	GameObject objPetal1;
	GameObject objPetal2;
	GameObject objPetal3;
	GameObject objPetal4;
	GameObject objBlack;
	GameObject objWhiteCurtain;

	// 震動回数
	int shake;

	// 一旦切断時間
	float timeCut1;

	/// <summary>
	/// 選択目標セットコルーチン
	/// </summary>
	IEnumerator SetGoal(){
		//選択結果取得
		Coroutine coroutineLogin = StartCoroutine (Communicate.instance.Login(SystemCtrl.instance.GetIntelligence()));
		// Yielding on the started coroutine makes this wait until Login finishes, so the goal is
		// only sent after the login result is available.
		yield return coroutineLogin;

		//選択結果送信
		Coroutine coroutineSetGoal = StartCoroutine (Communicate.instance.SetGoal());
		// The collider is switched off only once SetGoal has fully completed.
		yield return coroutineSetGoal;

		//当たり判定除去
		Communicate.instance.SetCollider (false);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Start () {

		//広告非表示
		SystemCtrl.instance.adDraw (false);
		SystemCtrl.instance.adDrawTop (false);

		//音楽停止
		GameObject objBgm1 = GameObject.Find ("Bgm1");
		GameObject objBgm2 = GameObject.Find ("Bgm2");

		// Both music objects must be found; if either is missing, neither track is stopped.
		if ((objBgm1 != null) && (objBgm2 != null)) {
			
			AudioSource audioSource1 = objBgm1.GetComponent<AudioSource>();
			AudioSource audioSource2 = objBgm2.GetComponent<AudioSource>();

			audioSource1.Stop ();
			audioSource2.Stop ();

		}


		// 絵表示制御
		shake = 0;

		// 震動制御
		timeShake = 0.0f;
        // The camera must exist and carry a TweenPosition, because Shake and Update use the cached
        // tween directly.
        objCamera = GameObject.Find("Camera");
		tweenPositionCamera = objCamera.GetComponent<TweenPosition>();
		
		// 絵
        objUiRoot = GameObject.Find("UI Root");
		// Each name is looked up under the UI Root's transform, and every one must exist, since
		// .gameObject is read from the result straight away.
		objErikaLookup1 = objUiRoot.transform.FindChild ("ErikaLookup1").gameObject;
		objErikaLookup2 = objUiRoot.transform.FindChild ("ErikaLookup2").gameObject;
		objErikaLookup3 = objUiRoot.transform.FindChild ("ErikaLookup3").gameObject;
		objErikaLookup4 = objUiRoot.transform.FindChild ("ErikaLookup4").gameObject;
		objErikaLookup5_Lose = objUiRoot.transform.FindChild ("ErikaLookup5_Lose").gameObject;
		objErikaLookup5_Win = objUiRoot.transform.FindChild ("ErikaLookup5_Win").gameObject;
		objErikaLookup5_Win_1 = objUiRoot.transform.FindChild ("ErikaLookup5_Win_1").gameObject;
		objErikaLookup5_Win_2 = objUiRoot.transform.FindChild ("ErikaLookup5_Win_2").gameObject;
		objErikaLookup5_Win_3 = objUiRoot.transform.FindChild ("ErikaLookup5_Win_3").gameObject;
		objErikaLookdown = objUiRoot.transform.FindChild ("ErikaLookdown").gameObject;
		objErikaLose = objUiRoot.transform.FindChild ("ErikaLose").gameObject;
		objPaper = objUiRoot.transform.FindChild ("Paper").gameObject;
		objPlate1_1 = objUiRoot.transform.FindChild ("Plate1_1").gameObject;
		objPlate1_2 = objUiRoot.transform.FindChild ("Plate1_2").gameObject;
		objPlate2 = objUiRoot.transform.FindChild ("Plate2").gameObject;
		objPlateWin = objUiRoot.transform.FindChild ("PlateWin").gameObject;
		objPlateLose = objUiRoot.transform.FindChild ("PlateLose").gameObject;
		objWin = objUiRoot.transform.FindChild ("Win").gameObject;
		objPetal0 = objUiRoot.transform.FindChild ("Petal0").gameObject;
		objPetal1 = objUiRoot.transform.FindChild ("Petal1").gameObject;
		objPetal2 = objUiRoot.transform.FindChild ("Petal2").gameObject;
		objPetal3 = objUiRoot.transform.FindChild ("Petal3").gameObject;
		objPetal4 = objUiRoot.transform.FindChild ("Petal4").gameObject;
		objLose = objUiRoot.transform.FindChild ("Lose").gameObject;
		objBlack = objUiRoot.transform.FindChild ("Black").gameObject;
		objWhiteCurtain = objUiRoot.transform.FindChild ("WhiteCurtain").gameObject;

		// 一旦切断制御
		timeCut1 = 0.0f;

		// Five is the same threshold ToCut11 uses, so the goal is only sent in the run that will
		// show the Win branch.
		if (SystemCtrl.instance.GetJudge () >= 5) {

			//Win制御
			StartCoroutine ("SetGoal");
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update(){


		// timeCut1 is only set above zero on the fourth shake, and the countdown can cross zero
		// only once, so this block runs once each time it is armed.
		if (timeCut1 > 0) {
			timeCut1 -= Time.deltaTime;
			if (timeCut1 <= 0) {

				// 一旦切断
				for (int i = 1; i <= 4; i++) {
					// This removes Call1 through Call4 by name and then reveals the image that
					// ToCut3 later hides.
					string targetName = "Call" + i;
					GameObject target = GameObject.Find(targetName);
					Destroy(target);
				}

                objErikaLookdown.SetActive(true);
			}
		}

		// When the 0.1 s shake window runs out, the camera tween is stopped and the camera snapped
		// back to the origin before the shake is counted.
		if (timeShake > 0) {
			timeShake -= Time.deltaTime;
			if (timeShake <= 0) {

				tweenPositionCamera.enabled = false;
				objCamera.transform.localPosition = new Vector3(0, 0, 0);

				// 指定回数分セリフを震動
				shake++;
				// The test is for exactly 4, so a fifth shake (for example the one from
				// ToCut12_2_Lose) does not restart the pulse or the cut timer.
				if(shake == 4){
					
					for(int i = 1;i<=4; i++){
						string targetName = "Call" + i;
						GameObject target = GameObject.Find(targetName);
						TweenScale tw = target.GetComponent<TweenScale>();
						// The scale goes from 1.0 to 1.05 over one second, ignoring time scale,
						// and ResetToBeginning restarts the tween from the "from" value.
						tw.from = new Vector3 (1.0f, 1.0f, 1.0f);
						tw.to = new Vector3 (1.05f, 1.05f, 1.05f);
						tw.duration = 1.0f;
						tw.delay = 0.0f;
						tw.ignoreTimeScale = true;
						tw.enabled = true;
						tw.ResetToBeginning ();

					}


					// This one-second wait matches the tween duration, so Update destroys the Call
					// objects just as the scale-up finishes.
					timeCut1 = 1.0f;
				}

			}
		}

    }
	
    /// <summary>
    /// 絵震動
    /// </summary>
	public void Shake(){
		// Calling again before 0.1 s has passed only resets the timer, so two quick calls count as
		// a single shake; four calls spaced more than 0.1 s apart bring shake to 4.
		timeShake = 0.1f;
		tweenPositionCamera.enabled = true;

		//イスを軋ませる音
		if (shake < 4) {
			// The creak sound plays only for the first four shakes.
			SoundPlayer.instance.playSE ("se_cl02_20");
		}
	}

	/// <summary>
	/// Cut.2へ
	/// </summary>
	public void ToCut2(){

		//紙が落ちる音
		SoundPlayer.instance.playSE ("se_cl02_21");

	}

    /// <summary>
    /// Cut.3へ
    /// </summary>
	public void ToCut3(){
		objErikaLookdown.SetActive(false);
		objPaper.SetActive(true);

		//書く音
		SoundPlayer.instance.playSE ("se_cl02_22");

    }

    /// <summary>
    /// Cut.4へ
    /// </summary>
	public void ToCut4(){
		objPaper.SetActive(false);
		objErikaLookup1.SetActive(true);
    }

    /// <summary>
    /// Cut.5へ
    /// </summary>
	public void ToCut5(){
		objErikaLookup1.SetActive(false);
		objPlate1_1.SetActive(true);
    }

    /// <summary>
    /// Cut.6へ
    /// </summary>
	public void ToCut6(){
		objPlate1_1.SetActive(false);
		objErikaLookup2.SetActive(true);
    }

    /// <summary>
    /// Cut.7へ
    /// </summary>
	public void ToCut7(){
		objErikaLookup2.SetActive(false);
		objPlate1_2.SetActive(true);
    }

    /// <summary>
    /// Cut.8へ
    /// </summary>
	public void ToCut8(){
		objPlate1_2.SetActive(false);
		objErikaLookup3.SetActive(true);
    }

    /// <summary>
    /// Cut.9へ
    /// </summary>
	public void ToCut9(){
		objErikaLookup3.SetActive(false);
		objPlate2.SetActive(true);
    }

    /// <summary>
    /// Cut.10へ
    /// </summary>
	public void ToCut10(){
		objPlate2.SetActive(false);
		objErikaLookup4.SetActive(true);
    }

    /// <summary>
    /// Cut.11へ
    /// </summary>
	public void ToCut11(){
		objErikaLookup4.SetActive(false);

		// A judge value below 5 picks the Lose branch, and 5 or more picks the Win branch, which
		// also matches the test in Start.
		if (SystemCtrl.instance.GetJudge () < 5) {
			objPlateLose.SetActive(true);

		} else {
			objPlateWin.SetActive(true);
		}
    }

    /// <summary>
    /// Cut.12_1_Lose へ.
    /// </summary>
	public void ToCut12_1_Lose(){
		objPlateLose.SetActive(false);
		objErikaLookup5_Lose.SetActive(true);

    }
    /// <summary>
    /// Cut.12_2_Loseへ
    /// </summary>
	public void ToCut12_2_Lose(){
		objErikaLookup5_Lose.SetActive(false);
		objErikaLose.SetActive(true);
				
		// This reuses the camera shake and also raises the shake counter past 4.
		Shake ();

		//カンテン消去音
		SoundPlayer.instance.playSE ("se_cl02_23");

		//殺傷音
		SoundPlayer.instance.playSE ("se_cl02_24");

    }

    /// <summary>
    /// Cut.13へ
    /// </summary>
	public void ToCut13_Lose(){

		objErikaLose.SetActive(false);
		//絵取得
		objLose.SetActive(true);

		//花
		if (SystemCtrl.instance.GetJudge () >= 1) {
			// The petals add up with the judge value: a judge of 3 shows Petal0 to Petal2. Petal4
			// appears only in ToCut13_Win.
			objPetal0.SetActive (true);
		}

		if (SystemCtrl.instance.GetJudge () >= 2) {
			objPetal1.SetActive (true);
		}

		if (SystemCtrl.instance.GetJudge () >= 3) {
			objPetal2.SetActive (true);
		}

		if (SystemCtrl.instance.GetJudge () >= 4) {
			objPetal3.SetActive (true);
		}

		//アウト
		objBlack.SetActive(true);

		//座る音
		SoundPlayer.instance.playSE ("se_cl02_25");

		//Loseの音楽再生
		SoundPlayer.instance.playSE ("a_85");

    }

    /// <summary>
    /// Cut.12_1_Winへ
    /// </summary>
	public void ToCut12_1_Win(){
		objPlateWin.SetActive(false);
		objErikaLookup5_Win.SetActive(true);

		//絵に点滅開始指示
		objErikaLookup5_Win_1.SetActive (true);
		// All three blinking layers are switched on together over the Win image.
		objErikaLookup5_Win_2.SetActive (true);
		objErikaLookup5_Win_3.SetActive (true);

    }

    /// <summary>
    /// Cut.12_1_1へ
    /// </summary>
	public void ToCut12_1_1_Win(){

		//Winの音楽再生
		SoundPlayer.instance.playSE ("se_cl02_26");
		SoundPlayer.instance.playSE ("se_cl02_27");

    }

    /// <summary>
    /// Cut.12_1_2へ
    /// </summary>
	public void ToCut12_1_2_Win(){

    }

    /// <summary>
    /// Cut.12_2_Winへ
    /// </summary>
	public void ToCut12_2_Win(){
		// The white curtain fades itself out and then destroys itself through WhiteCtrl.
		objWhiteCurtain.SetActive(true);
    }

    /// <summary>
    /// Cut.13へ
    /// </summary>
	public void ToCut13_Win(){
		//絵取得
		objWin.SetActive (true);

		//花
		objPetal0.SetActive (true);

		// On a win all five petals are shown, whatever the judge value is.
		objPetal1.SetActive (true);

		objPetal2.SetActive (true);

		objPetal3.SetActive (true);

		objPetal4.SetActive (true);

		//アウト
		objBlack.SetActive(true);

		//ガッツポーズ音
		SoundPlayer.instance.playSE ("se_cl02_28");

		//WINの音楽再生
		SoundPlayer.instance.playSE ("a_84");

    }

    //ホームへ遷移
	public void MoveHome(){
        // This loads the "Title" scene by name, which replaces the current scene and this
        // controller with it.
        Application.LoadLevel("Title");

	}

}
