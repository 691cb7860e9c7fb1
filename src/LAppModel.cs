/*
 * Drives one Live2D character inside a Unity scene, from loading its files through per-frame
 * animation and drawing to the reactions shown for taps and flicks. The object is built from an
 * LAppModelProxy and must then be loaded through LoadFromStreamingAssets or Init. After that the
 * host calls Update and Draw each frame and forwards touch, flick, tap and shake input. Update and
 * the input handlers share the SoundPlayer and SystemCtrl singletons, the expressionName and
 * timeIdle fields and the HomeCtrl found by name. Update watches which sound effect is playing and
 * how far it has got, and switches expressions and talk text to match the sounds that Init and the
 * tap and flick handlers start.
 */
using System;
using UnityEngine;
using live2d.framework;

public class LAppModel : L2DBaseModel
{
		// 親クラスを記録する(スレッド内から本スクリプトへアクセスするため)
		private LAppModelProxy parent;
		private LAppView view;
		
		/// <summary>
		/// Prefix joined directly to every relative path from the settings file, in Init and in
		/// StartMotion; it is set only by LoadFromStreamingAssets.
		/// </summary>
		private String modelHomeDir;
		private ModelSetting modelSetting;
		private System.Random rand = new System.Random();
		/// <summary>
		/// Last matrix built by Draw, reused by DrawHitArea; it keeps its default value until Draw
		/// has run once.
		/// </summary>
		private Matrix4x4 matrixHitArea;
		
		/// <summary>
		/// Voice output for motion sounds, taken from the proxy's own AudioSource; null when the
		/// proxy has none.
		/// </summary>
		private AudioSource asVoice;
		
		/// <summary>
		/// Mesh bounds of the proxy, used by Draw to size the model and returned by GetBounds.
		/// </summary>
		private Bounds bounds;
		
		private bool useMic = false;
		
		/// <summary>
		/// Multiplier from smoothed volume to mouth opening; a volume of 0.1 opens the mouth to
		/// 0.8.
		/// </summary>
		private float scaleVolume = 8f;
		/// <summary>
		/// Previous smoothed volume, the state that the smoothing step in Update blends with each
		/// frame.
		/// </summary>
		private float lastVolume;
		private bool smoothing = true;
		/// <summary>
		/// Source whose output drives lip sync; it is found on the "SoundPlayer" object in Init,
		/// not the proxy, so sound effects rather than asVoice move the mouth.
		/// </summary>
		private AudioSource audioSourceMouth;
	
		public LAppModel(LAppModelProxy p)
		{
				// Skips all setup when the base class already reports the model as initialized.
				if (isInitialized()) {
						return;
				}
				
				this.parent = p;
				
				// AudioSourceを確認
				if (this.parent.GetComponent<AudioSource>() != null) {
						// playOnAwake is cleared so the voice plays only when StartVoice calls
						// Play.
						asVoice = this.parent.gameObject.GetComponent<AudioSource>();
						asVoice.playOnAwake = false;
				} else {
						if (LAppDefine.DEBUG_LOG) UnityEngine.Debug.Log("Live2D : AudioSource Component is NULL !");
				}
				
				// 上記のようなAudioSourceがアタッチしていない場合はnullが返る
				
				// obj最大の大きさを得る
				bounds = this.parent.GetComponent<MeshFilter>().sharedMesh.bounds;
				
				// ビューを作成する。
				this.view = new LAppView(this, this.parent.transform);
				
				// 加速度の開始
				this.view.StartAccel();
				
				// デバッグモーション
				if (LAppDefine.DEBUG_LOG) this.mainMotionManager.setMotionDebugMode(true);
		}
		
		/**
		 * StreamingAssetsにあるファイルを読み込み、モデルを初期化する。
		 */
		public void LoadFromStreamingAssets(string dir, string filename)
		{
				// dir is joined to filename with no separator, so it must end with one, e.g.
				// "models/" + "model.json".
				if (LAppDefine.DEBUG_LOG) UnityEngine.Debug.Log(dir + filename);
				
				this.modelHomeDir = dir;
				// The platform manager reads the settings JSON, and Init parses it; later paths
				// use the same modelHomeDir prefix.
				string json = live2d.framework.Live2DFramework.getPlatformManager().loadString(this.modelHomeDir + filename);
				
				Init(json);
		}
		/// <summary>
		/// Last talk message sent, compared by SetTalkMsg so that an unchanged line is not pushed
		/// again.
		/// </summary>
		private string currentMsg;
		/// <summary>
		/// Found only when Init runs in the "Home" scene; otherwise it stays null and the talk and
		/// body-tap calls are skipped.
		/// </summary>
		private HomeCtrl homeCtrl;
		/**
		 * Jsonから各種パラメータを読み込む。
		 */
		public void Init (string modelJson)
		{
			
			// Clears the message cache so the first SetTalkMsg after a reload always reaches
			// HomeCtrl.
			currentMsg = string.Empty;
			if (Application.loadedLevelName == "Home"){
		    	GameObject objHomeCtrl = GameObject.Find("HomeCtrl");
				if(objHomeCtrl != null) homeCtrl = objHomeCtrl.GetComponent<HomeCtrl>();
			}
				expressionName = string.Empty;
				// Restarts the idle timer that Update counts toward its 30-second idle reaction.
				timeIdle = 0;
				
				
				GameObject objSoundPlayer = GameObject.Find("SoundPlayer");
					if (objSoundPlayer == null)Debug.Log("Audio Source null");
				else {
					Debug.Log("Audio Source enable");
					// Lip sync reads this source; when no "SoundPlayer" object exists it stays
					// null and GetCurrentVolume returns 0.
					audioSourceMouth = objSoundPlayer.GetComponent<AudioSource>();
				}
				
			// While updating is true and initialized false, Update returns at once, so no frame
			// runs against a half-loaded model.
			updating = true;
			initialized = false;
			
			this.modelSetting = new ModelSettingJson(modelJson);
			
			// Live2Dモデルのロード
			if (LAppDefine.DEBUG_LOG) UnityEngine.Debug.Log("Start to load model");
			
			if (modelSetting.GetModelFile() != null) {
					// Model data must load before textures, parameters and parts are applied,
					// because those steps work on live2DModel.
					loadModelData(this.modelHomeDir + modelSetting.GetModelFile());
					
					// テクスチャのロード
					int textureCount = modelSetting.GetTextureNum();
					for (int j = 0; j < textureCount; j++) {
							loadTexture(j, this.modelHomeDir + modelSetting.GetTextureFile(j));
					}
				}
				
				// 表情のロード
				if (modelSetting.GetExpressionNum() != 0) {
						int num = modelSetting.GetExpressionNum();
						for (int j = 0; j < num; j++) {
								// Each expression is stored under its setting name, the key
								// SetExpression later looks up.
								loadExpression(modelSetting.GetExpressionName(j), this.modelHomeDir + modelSetting.GetExpressionFile(j));
						}
				}
				
				// 物理演算のロード
				if (modelSetting.GetPhysicsFile() != null) {
						loadPhysics(this.modelHomeDir + modelSetting.GetPhysicsFile());
				}
				
				// ポーズのロード
				if (modelSetting.GetPoseFile() != null) {
						loadPose(this.modelHomeDir + modelSetting.GetPoseFile());
				}
				
				// 初期パラメータの適用
				for (int j = 0; j < modelSetting.GetInitParamNum(); j ++) {
					string param = modelSetting.GetInitParamID(j);
					float value = modelSetting.GetInitParamValue(j);
					// Initial parameters are written once here; per-frame motion and offsets in
					// Update start from these values.
					live2DModel.setParamFloat(param, value);
				}
				
				// 初期パーツ表示のパラメータ適用
				for (int j = 0; j < modelSetting.GetInitPartsVisibleNum(); j ++) {
						string parts = modelSetting.GetInitPartsVisibleID(j);
						float value = modelSetting.GetInitPartsVisibleValue(j);
						
						live2DModel.setPartsOpacity(parts, value);
				}
				
				// まばたき
				this.eyeBlink = new L2DEyeBlink();
				
				// ビュー初期化
				view.SetupView(live2DModel.getCanvasWidth(), live2DModel.getCanvasHeight());
				
				updating = false;
				// From here Update stops returning early and runs the full parameter pipeline.
				initialized = true;
				
				// Counts every Init across app launches, since PlayerPrefs persists.
				PlayerPrefs.SetInt("ModelInitCnt", PlayerPrefs.GetInt("ModelInitCnt") + 1);
				// The greeting runs once per session, gated by SystemCtrl's home-init flag, which
				// is set at the end of this block.
				if (!Singleton<SystemCtrl>.instance.GetHomeInit()) {
				// Count 1 means the first Init ever: expression f0080 with sound a_01, whose timed
				// talk lines Update plays out.
				if (PlayerPrefs.GetInt("ModelInitCnt") <= 1) {
					SetExpression("f0080");
					Singleton<SoundPlayer>.instance.playSE("a_01");
			    } else {
					// Later sessions greet with a_03 when the dere setting is 1 or more, and with
					// a_02 otherwise; both use f0010.
					if(Singleton<SystemCtrl>.instance.GetConfigDere() >= 1){
						SetExpression("f0010");
						Singleton<SoundPlayer>.instance.playSE("a_03");
					}else{
						SetExpression("f0010");
						Singleton<SoundPlayer>.instance.playSE("a_02");
					}
				}
				Singleton<SystemCtrl>.instance.SetHomeInit();
			    }
		}
		/// <summary>
		/// Forwards a message only when HomeCtrl exists and the text differs from the last one, so
		/// calling it every frame sends each line once.
		/// </summary>
		private void SetTalkMsg(string msg){
			if(homeCtrl != null && currentMsg != msg) homeCtrl.SetTalkMsg(msg);
			currentMsg = msg;
		}
		
		/**
		 * 各パラメータをセットしてからモデルを更新する。
		 */
		public void  Update()
		{
			// 初期化されていないなら何もせず返る
			if (!isInitialized() || isUpdating()) {
					// Also returns while Init is loading, because Init sets updating to true.
					return;
			}
			
			//オープニング音声
	    	if(Singleton<SoundPlayer>.instance.isPlaying()){
				// Each branch compares against expressionName before calling SetExpression, so a
				// motion is started only when the wanted expression changes, not on every frame.
				string expressionTemp = string.Empty;
				if(Singleton<SoundPlayer>.instance.GetSeName() == "a_01"){
					// Sound a_01 is split into time windows in seconds: 4–11, 11–17, 17–20, 20–28,
					// 28–33, 33–38, 38–45 and 45 onward. At 12.3 s the second window applies:
					// f0000 plus its message. Before 4 s nothing changes.
					if(Singleton<SoundPlayer>.instance.GetTime() >= 4 && Singleton<SoundPlayer>.instance.GetTime() < 11){
						expressionTemp = "f0000";
						if(expressionName != expressionTemp){
							SetExpression(expressionTemp);
						}
						SetTalkMsg("え？　家庭教師…？ 確かにママが雇うとか言ってたけど…");
					}else if(Singleton<SoundPlayer>.instance.GetTime() >= 11 && Singleton<SoundPlayer>.instance.GetTime() < 17){
						expressionTemp = "f0000";
						if(expressionName != expressionTemp){
							SetExpression(expressionTemp);
						}
						SetTalkMsg("本当にあなた、家庭教師なの？ どう見ても変質者じゃない");
					}else if(Singleton<SoundPlayer>.instance.GetTime() >= 17 && Singleton<SoundPlayer>.instance.GetTime() < 20){
						expressionTemp = "f0080";
						if(expressionName != expressionTemp){
							SetExpression(expressionTemp);
						}
						SetTalkMsg("ひっ、近づかないでよ！　通報するわよ！");
					}else if(Singleton<SoundPlayer>.instance.GetTime() >= 20 && Singleton<SoundPlayer>.instance.GetTime() < 28){
						expressionTemp = "f0010";
						if(expressionName != expressionTemp){
							SetExpression(expressionTemp);
						}
						SetTalkMsg("はあ…まさかこんなのが来るなんて、完全に予想外だわ");
					}else if(Singleton<SoundPlayer>.instance.GetTime() >= 28 && Singleton<SoundPlayer>.instance.GetTime() < 33){
						expressionTemp = "f0060";
						if(expressionName != expressionTemp){
							SetExpression(expressionTemp);
						}
						SetTalkMsg("家庭教師なんて必要ないって言ったのに…ママったら酷いわ");
					}else if(Singleton<SoundPlayer>.instance.GetTime() >= 33 && Singleton<SoundPlayer>.instance.GetTime() < 38){
						expressionTemp = "f0060";
						if(expressionName != expressionTemp){
							SetExpression(expressionTemp);
						}
						SetTalkMsg("こんなのと一緒に勉強しなくちゃいけないなんて 罰ゲームでもありえないわよ");
					}else if(Singleton<SoundPlayer>.instance.GetTime() >= 38 && Singleton<SoundPlayer>.instance.GetTime() < 45){
						expressionTemp = "f0010";
						if(expressionName != expressionTemp){
							SetExpression(expressionTemp);
						}
						SetTalkMsg("…ま、来ちゃったのは仕方ないわ 追い返すわけにもいかないし");
					}else if(Singleton<SoundPlayer>.instance.GetTime() >= 45){
						expressionTemp = "f0020";
						if(expressionName != expressionTemp){
							SetExpression(expressionTemp);
						}
						SetTalkMsg("部屋の隅っこでじっとしててよね 邪魔したら警察に突き出すからね");
					}
				}else if(Singleton<SoundPlayer>.instance.GetSeName() == "a_08"){
					// The other sounds switch to one expression after a delay. a_08 switches at 4
					// s, a_15 at 6 s, a_24 and a_65 at 1 s and a_58 at 2 s. These sounds are
					// started by the tap and flick handlers below.
					if(Singleton<SoundPlayer>.instance.GetTime() >= 4){
						expressionTemp = "f0110";
						if(expressionName != expressionTemp){
							SetExpression(expressionTemp);
						}
					}
				}else if(Singleton<SoundPlayer>.instance.GetSeName() == "a_15"){
					if(Singleton<SoundPlayer>.instance.GetTime() >= 6){
						expressionTemp = "f0040";
						if(expressionName != expressionTemp){
							SetExpression(expressionTemp);
						}
					}
				}else if(Singleton<SoundPlayer>.instance.GetSeName() == "a_24"){
					if(Singleton<SoundPlayer>.instance.GetTime() >= 1){
						expressionTemp = "f0140";
						if(expressionName != expressionTemp){
							SetExpression(expressionTemp);
						}
					}
				}else if(Singleton<SoundPlayer>.instance.GetSeName() == "a_58"){
					if(Singleton<SoundPlayer>.instance.GetTime() >= 2){
						expressionTemp = "f0170";
						if(expressionName != expressionTemp){
							SetExpression(expressionTemp);
						}
					}
				}else if(Singleton<SoundPlayer>.instance.GetSeName() == "a_65"){
					if(Singleton<SoundPlayer>.instance.GetTime() >= 1){
						expressionTemp = "f0042";
						if(expressionName != expressionTemp){
							SetExpression(expressionTemp);
						}
					}
				}
	    	}
			// Idle time grows only while the model is initialized and not updating, since the
			// guard above returns first.
			timeIdle += Time.deltaTime;
			// After 30 s, if nothing is playing in "Home", an idle line is chosen by dere, then by
			// judge range. The ranges are ≤0, 1–2, 3–4 and ≥5, and the timer resets to 0.
			if(timeIdle > 30){
				Debug.Log("Set timeIdle");
				if(!Singleton<SoundPlayer>.instance.isPlaying() && Application.loadedLevelName == "Home"){
					if(Singleton<SystemCtrl>.instance.GetConfigDere() >= 1){
					SetExpression("f0150");
			    	Singleton<SoundPlayer>.instance.playSE("a_73");
			    }else if(Singleton<SystemCtrl>.instance.GetJudge() <= 0){
					SetExpression("f0020");
			    	Singleton<SoundPlayer>.instance.playSE("a_69");
			    }else if(Singleton<SystemCtrl>.instance.GetJudge() >= 1 && Singleton<SystemCtrl>.instance.GetJudge() <= 2){
					SetExpression("f0010");
			    	Singleton<SoundPlayer>.instance.playSE("a_70");
			    }else if(Singleton<SystemCtrl>.instance.GetJudge() >= 3 && Singleton<SystemCtrl>.instance.GetJudge() <= 4){
					SetExpression("f0050");
			    	Singleton<SoundPlayer>.instance.playSE("a_71");
			    }else{
					SetExpression("f0150");
			    	Singleton<SoundPlayer>.instance.playSE("a_72");
			    }
					timeIdle = 0;
				}else{
					// A busy player or another scene sets the timer to -15, so the next check
					// comes 45 s later instead of on the next frame.
					timeIdle = -15;
				}
			}
			
			// 加速度から、画面の更新
			view.Update(Input.acceleration);
				
				// LIVE2Dの内部モデルを取得
				if (live2DModel == null) {
						if (LAppDefine.DEBUG_LOG) UnityEngine.Debug.Log("Can not update there is no model data");
						return;
				}
				
				// エディタ上で動いている時は、反映されない
				if (false == Application.isPlaying) {
						// エディタ上で停止している時は、数フレーム更新するとパラメータ適用前の状態にもどったりするので、
						// 一応更新する。
						live2DModel.update();
						// Outside play mode the mesh is still refreshed, but motions and offsets
						// are skipped.
						return;
				}
				
				// Elapsed milliseconds since startTimeMSec; at 3250 ms, t is 3.25 × 2π, so sin(t /
				// p) completes one cycle every p seconds.
				long timeMSec = live2d.UtSystem.getUserTimeMSec() - startTimeMSec;
				double timeSec = timeMSec / 1000.0;
				double t = timeSec * 2 * System.Math.PI; // 2π秒で一周期
				
				// メインモーションの更新
				if (mainMotionManager.isFinished()) {
						// モーションの再生がない場合、待機モーションの中からランダムで再生する
						StartRandomMotion("idle", 1);
				}
				
				// loadParam and saveParam bracket the motion and blink step, and the expression
				// and additive offsets below are applied after saveParam.
				live2DModel.loadParam();
				// Blinking runs only when the main motion reports no update, so a playing motion's
				// eye values are not overwritten.
				bool update = mainMotionManager.updateParam(live2DModel); // モーションの更新
				if (!update) {
						// メインモーションの更新がないとき
						eyeBlink.updateParam(live2DModel);
				}
				live2DModel.saveParam();
				
				// 表情モーションの更新
				if (expressionManager != null) {
						expressionManager.updateParam(live2DModel);
				}
				
				// ドラッグ追従
				live2DModel.addToParamFloat("PARAM_ANGLE_X", dragX * 30, 1);
				live2DModel.addToParamFloat("PARAM_ANGLE_Y", dragY * 30, 1);
				live2DModel.addToParamFloat("PARAM_ANGLE_Z", (dragX * dragY) * -30, 1);
				
				// ドラッグ体追従
				live2DModel.addToParamFloat("PARAM_BODY_ANGLE_X", dragX, 10);
				
				// ドラッグ目追従
				live2DModel.addToParamFloat("PARAM_EYE_BALL_X", dragX, 1);
				live2DModel.addToParamFloat("PARAM_EYE_BALL_Y", dragY, 1);
				
				
				
			// オートモーション
				live2DModel.addToParamFloat("PARAM_ANGLE_X", (float) (15 * System.Math.Sin(t / 6.5345)), 0.5f);
				live2DModel.addToParamFloat("PARAM_ANGLE_Y", (float) (8 * System.Math.Sin(t / 3.5345)), 0.5f);
				live2DModel.addToParamFloat("PARAM_ANGLE_Z", (float) (10 * System.Math.Sin(t / 5.5345)), 0.5f);
				live2DModel.addToParamFloat("PARAM_BODY_ANGLE_X", (float) (4 * System.Math.Sin(t / 15.5345)), 0.5f);
				// Breath runs between 0 and 1, since 0.5 + 0.5·sin, with a 3.2345 s period.
				live2DModel.setParamFloat("PARAM_BREATH", (float) (0.5 + 0.5 * System.Math.Sin(t / 3.2345)), 1);
				
				// 加速度での画面位置調整
				live2DModel.addToParamFloat("PARAM_ANGLE_X", 90 * accelX, 0.5f);
				live2DModel.addToParamFloat("PARAM_ANGLE_Z", 10 * accelX, 0.5f);
				
				// 物理演算の設定
				if (physics != null) {
						// Physics runs after all head and body offsets so that it reacts to the
						// final angles of this frame.
						physics.updateParam(live2DModel);
				}
				
				// リップシンク操作
				if (lipSync) {
						live2DModel.setParamFloat("PARAM_MOUTH_OPEN_Y", lipSyncValue, 0.8f);
				}
				
				// 音量によるリップシンク操作
				float v = 0;
				// Smoothing blends the new volume with the last one, weighted by how it moved.
				// From 0.5 to 0.55, the difference is below 0.2, giving 0.45 + 0.055 = 0.505. From
				// 0.5 to 0.1, a fall, it gives 0.35 + 0.03 = 0.38. From 0.5 to 0.9, a rise, it
				// gives 0.1 + 0.72 = 0.82. So the mouth opens fast and closes slowly.
				if (this.smoothing) {
						float v2 = GetCurrentVolume(audioSourceMouth);
						
						// 音量の変化が大きすぎる時は補間する
						if (Mathf.Abs(this.lastVolume - v2) < 0.2f) {
								v = (this.lastVolume * 0.9f) + (v2 * 0.1f);
						} else if (this.lastVolume - v2 > 0.2f) {
								v = (this.lastVolume * 0.7f) + (v2 * 0.3f);
						} else {
								v = (this.lastVolume * 0.2f) + (v2 * 0.8f);
						}
						
						// The blended value is kept as the base for the next frame.
						this.lastVolume = v;
				} else {
						v = GetCurrentVolume(audioSourceMouth);
				}
				// The mouth value is the smoothed volume times scaleVolume, e.g. 0.82 × 8 = 6.56,
				// written every frame after the lipSync step.
				live2DModel.setParamFloat("PARAM_MOUTH_OPEN_Y", v * scaleVolume);
				
				// ポーズの設定
				if (pose != null) {
						// Pose runs last among the parameter steps, after motions, expressions and
						// physics have set their values.
						pose.updateParam(live2DModel);
				}
				
				// ----- パラメータ更新(ここまで) -----
				// メッシュを更新
				live2DModel.update();
		}
		
		// 音量の最大値を取得する
		private float GetCurrentVolume(AudioSource audio)
		{
				if (audio == null) {
						return 0;
				}
				float[] samples = new float[256];
				float currentVolume = 0;
				
				audio.GetOutputData(samples, 0);
				foreach (float volume in samples)
				{
					currentVolume += Mathf.Abs(volume);
				}
				
				return currentVolume / 256.0f;
		}
		
		/// <summary>
		/// Builds the world matrix for the model, draws it and keeps the matrix for hit-area
		/// drawing.
		/// </summary>
		public void Draw()
		{
				// 位置設定
				Matrix4x4 localToWorldMatrix = parent.transform.localToWorldMatrix;
				Matrix4x4 rotateMatrix = Matrix4x4.identity;
				// Rotates 90° about X so the model's plane lies on the mesh plane of the proxy.
				rotateMatrix.SetTRS(Vector3.zero, Quaternion.Euler(90, 0, 0), Vector3.one); // 横にする
				
				Matrix4x4 scaleMatrix = Matrix4x4.identity;
				// Scales by half the mesh bounds on X and Z, with -1 on Y.
				Vector3 scale = new Vector3(bounds.size.x / 2.0f, -1.0f, bounds.size.z / 2.0f);
				scaleMatrix.SetTRS(Vector3.zero, Quaternion.identity, scale);
				
				Matrix4x4 mtx = Matrix4x4.identity;
				float[] modelMatrixArray  = modelMatrix.getArray();
				// Copies the 16 values of the framework's model matrix into the Unity matrix by
				// flat index.
				for (int i = 0; i < 16; i++) {
						mtx[i] = modelMatrixArray[i];
				}
				
				// Applied right to left: model matrix, then rotation, then bounds scale, then the
				// proxy's local-to-world transform.
				Matrix4x4 position = localToWorldMatrix * scaleMatrix * rotateMatrix * mtx;
				
				GetLive2DModelUnity().setMatrix(position);
				
				// 派生クラスの描画関数を呼び出し
				live2DModel.draw();
				// Saved after drawing so DrawHitArea outlines match this frame's placement.
				matrixHitArea = position;
		}
		
		
		/**
		 * 当たり判定の表示
		 */
		public void DrawHitArea()
		{
				// Needs modelSetting from Init, and uses the matrix from the latest Draw, so it
				// should be called after Draw.
				int count = modelSetting.GetHitAreasNum();
				
				for (int i = 0; i < count; i++) {
						string name = modelSetting.GetHitAreaID(i);
						float minX = 0,minY = 0,maxX = 0,maxY = 0;
						
						// Areas whose rectangle getSimpleRect cannot produce are skipped rather
						// than drawn.
						if (!getSimpleRect(name,out minX,out minY,out maxX,out maxY))
								continue;
						HitAreaUtil.DrawRect(this.matrixHitArea,minX,minY,maxX,maxY);
				}
		}

	
		/**
		 * 引数で指定したモーションの再生を開始する。モーションの優先度：3が最高
		 */
		public void StartRandomMotion(string name, int priority)
		{
				// NextDouble is in [0, 1), so the index runs from 0 to count - 1. With 3 motions,
				// 0.7 gives (int)2.1 = 2. With no motions the index is 0, and StartMotion's name
				// check decides what happens.
				int no = (int)(rand.NextDouble() * this.modelSetting.GetMotionNum(name));
				StartMotion(name, no, priority);
		}
	
		/// <summary>
		/// Starts motion no of group at priority, loading and caching it on first use and playing
		/// its sound if the settings name one.
		/// </summary>
		public void StartMotion(string group, int no, int priority)
		{
				String motionName = this.modelSetting.GetMotionFile(group, no);
		    Debug.Log("StartMotion:"+group+","+no+","+priority+","+motionName);
				
				// A missing or empty file name returns before any priority is reserved.
				if (motionName == null || motionName.Equals("")) {
						if (LAppDefine.DEBUG_LOG) UnityEngine.Debug.Log("Motion name is invalid");
						return;
				}
				
				// Priority 3 always takes the reservation. Lower priorities go ahead only if
				// reserveMotion accepts them, otherwise the call is dropped.
				if (priority == 3) {
						this.mainMotionManager.setReservePriority(priority);
				} else if (!this.mainMotionManager.reserveMotion(priority)) {
						return;
				}
				
				// ファイルからロードしていなければロードする
				live2d.AMotion motion = null;
				// Cache key is group and index, e.g. "idle_0"; loadMotion is given the same name.
				string name = group + "_" + no;
				if (motions.ContainsKey(name)) {
						motion = motions[name];
				}
				
				if (motion == null) {
						motion = loadMotion(name, this.modelHomeDir + motionName);
				}
				
				if (motion == null) {
						UnityEngine.Debug.Log("Failed to read the motion." + motionName);
						// Clears the reservation after a load failure so that later motions are
						// not refused.
						this.mainMotionManager.setReservePriority(0);
						return;
				}
				
				// Fade times are set on each start, so the cached motion always uses the current
				// settings.
				motion.setFadeIn(modelSetting.GetMotionFadeIn(group, no));
				motion.setFadeOut(modelSetting.GetMotionFadeOut(group, no));
				
				if (modelSetting.GetMotionSound(group, no) == null) {
						// 再生
						if (LAppDefine.DEBUG_LOG) UnityEngine.Debug.Log("Start motion : " + motionName);
						this.mainMotionManager.startMotionPrio(motion, priority);
				} else {
						// voice
						String voice = modelSetting.GetMotionSound(group, no);

						// Removes a trailing ".mp3", so "v.mp3" becomes "v", before the file
						// manager loads the clip.
						voice = System.Text.RegularExpressions.Regex.Replace(voice, ".mp3$", string.Empty);
						var sound = FileManager.LoadAssetsSound(this.modelHomeDir + voice);
						if (LAppDefine.DEBUG_LOG) UnityEngine.Debug.Log("Start motion : " + motionName + "  voice : " + voice);
						// The voice starts just before the motion, so both begin on the same call.
						StartVoice(sound);
						
						// 再生
						this.mainMotionManager.startMotionPrio(motion, priority);
				}
		}
	
		/// <summary>
		/// Plays a clip once, as 2D sound, on the proxy's AudioSource; without that source it only
		/// logs.
		/// </summary>
		public void StartVoice(AudioClip acVoice)
		{
				if (this.asVoice == null) {
						UnityEngine.Debug.Log("Live2D : AudioSource Component is NULL !");
						return;
				}
				
				this.asVoice.clip = acVoice;
				this.asVoice.loop = false;
				this.asVoice.spatialBlend = 0f; // 2Dボイス設定
				this.asVoice.Play();
		}

		/// <summary>
		/// Seconds without an idle reaction, advanced and reset by Update; a negative value delays
		/// the next check.
		/// </summary>
		private float timeIdle;
		/// <summary>
		/// Name last requested by SetExpression, read by Update to avoid restarting the same
		/// expression every frame.
		/// </summary>
		private string expressionName;
		/**
		 * 引数で指定した表情モーションをセットする
		 */
		public void SetExpression(String name)
		{
				// Recorded before the lookup, so a name with no loaded expression still counts as
				// current and Update does not request it again.
				expressionName = name;
			
				
				if (!expressions.ContainsKey(name)) return;
				
				
				if (LAppDefine.DEBUG_LOG) UnityEngine.Debug.Log("Setting expression : " + name);
				live2d.AMotion motion = (live2d.AMotion) expressions[name];
				// Hands the stored expression motion to the expression manager, which Update
				// advances every frame.
				expressionManager.startMotion(motion, false);
		}
		
		// タップしたときなどにランダムで表情をセットする
		public void SetRandomExpression()
		{
				// Needs at least one loaded expression. With 4 loaded and 0.6 drawn, the pick is
				// (int)2.4 = 2, the third key in dictionary order.
				int no = (int)(rand.NextDouble() * expressions.Count);
				
				String[] keys = new System.String[expressions.Count];
				expressions.Keys.CopyTo(keys, 0);
				
				SetExpression(keys[no]);
		}
		
		/**
		 * あたり判定テスト。
		 * 指定IDの頂点リストから矩形を計算し、座標が矩形範囲内か
		 * 判定する。
		 *
		 * @param    id           あたり判定をテストする対象のID
		 * @param    testX        判定を行うX座標
		 * @param    testY        判定を行うY座標
		 */
		 
		public bool HitTest(string id, float testX, float testY)
		{
				UnityEngine.Debug.Log("HitTest Run");
				// Returns false before Init, when no settings exist.
				if (modelSetting == null) {
						return false;
				}
				
				int count = modelSetting.GetHitAreasNum();
				for (int i = 0; i < count; i++) {
						UnityEngine.Debug.Log("HitAreaName:" + i + ":" + modelSetting.GetHitAreaName(i));
						// Looks up the area by display name, then tests the point against the
						// area's drawable ID. Only the first matching name is used.
						if (id.Equals(this.modelSetting.GetHitAreaName(i))) {
								 string drawID = this.modelSetting.GetHitAreaID(i);
								 return this.hitTestSimple(drawID, testX, testY);
						}
				}
				return false; // 存在しない場合はfalse
		}
		
		/// <summary>
		/// Casts the base model to the Unity type that Draw needs for setMatrix.
		/// </summary>
		public live2d.Live2DModelUnity GetLive2DModelUnity()
		{
				return (live2d.Live2DModelUnity)live2DModel;
		}
		
		public Bounds GetBounds()
		{
				return this.bounds;
		}
		
		/**
		 * フリックしたときの処理
		 */
		public void FlickEvent(float x, float y)
		{
				if (LAppDefine.DEBUG_LOG) UnityEngine.Debug.Log("flick x:" + x + " y:" + y);
				// Only the head reacts to a flick; a flick anywhere else does nothing.
				if (HitTest("head", x, y)) {
						if (LAppDefine.DEBUG_LOG) UnityEngine.Debug.Log("Flick face");
						GameObject objHomeCtrl = GameObject.Find("HomeCtrl");
						HomeCtrl ctrl = objHomeCtrl != null ? objHomeCtrl.GetComponent<HomeCtrl>() : null;
						// Without a HomeCtrl in the scene, nothing else happens: no stamina, sound
						// or book change.
						if(ctrl == null) return;
						ctrl.StrokeStart();
						// A book kind of 0 spends 1 stamina here, and any other kind spends 0, the
						// reverse of TapEvent's head branch.
						if(Singleton<SystemCtrl>.instance.GetBookKind(ctrl.GetBook()) == 0){
						    Singleton<SystemCtrl>.instance.ConsumeStamina(1);
							if(Singleton<SystemCtrl>.instance.GetConfigDere() >= 1){
								// Range(0, 3) on integers never returns 3, so each default case is
								// never reached. The dere setting is checked first, then judge ≤0,
								// 1–2, 3–4 and ≥5 pick one set.
								switch ( UnityEngine.Random.Range(0,3)){
									case 0 :
										SetExpression("f0110");
									   	Singleton<SoundPlayer>.instance.playSE("a_08");
									break;
									
									case 1 :
										SetExpression("f0030");
									   	Singleton<SoundPlayer>.instance.playSE("a_13");
									break;
									
									case 2 :
										SetExpression("f0120");
									   	Singleton<SoundPlayer>.instance.playSE("a_18");
									break;
									
									default: break;
								}
							}else if(Singleton<SystemCtrl>.instance.GetJudge() <= 0){
								switch ( UnityEngine.Random.Range(0,3)){
									case 0 :
										SetExpression("f0010");
									   	Singleton<SoundPlayer>.instance.playSE("a_04");
									break;
									
									case 1 :
										SetExpression("f0020");
									   	Singleton<SoundPlayer>.instance.playSE("a_09");
									break;
									
									case 2 :
										SetExpression("f0010");
									   	Singleton<SoundPlayer>.instance.playSE("a_14");
									break;
									
									default: break;
								}
						    }else if(Singleton<SystemCtrl>.instance.GetJudge() >= 1 && Singleton<SystemCtrl>.instance.GetJudge() <= 2){
								switch ( UnityEngine.Random.Range(0,3)){
									case 0 :
										SetExpression("f0020");
									   	Singleton<SoundPlayer>.instance.playSE("a_05");
									break;
									
									case 1 :
										SetExpression("f0010");
									   	Singleton<SoundPlayer>.instance.playSE("a_10");
									break;
									
									case 2 :
										SetExpression("f0040");
									   	Singleton<SoundPlayer>.instance.playSE("a_15");
									break;
									
									default: break;
								}
						    }else if(Singleton<SystemCtrl>.instance.GetJudge() >= 3 && Singleton<SystemCtrl>.instance.GetJudge() <= 4){
								switch ( UnityEngine.Random.Range(0,3)){
									case 0 :
										SetExpression("f0010");
									   	Singleton<SoundPlayer>.instance.playSE("a_06");
									break;
									
									case 1 :
										SetExpression("f0020");
									   	Singleton<SoundPlayer>.instance.playSE("a_11");
									break;
									
									case 2 :
										SetExpression("f0030");
									   	Singleton<SoundPlayer>.instance.playSE("a_16");
									break;
									
									default: break;
								}
						    }else{
								switch ( UnityEngine.Random.Range(0,3)){
									case 0 :
										SetExpression("f0010");
									   	Singleton<SoundPlayer>.instance.playSE("a_07");
									break;
									
									case 1 :
										SetExpression("f0020");
									   	Singleton<SoundPlayer>.instance.playSE("a_12");
									break;
									
									case 2 :
										SetExpression("f0020");
									   	Singleton<SoundPlayer>.instance.playSE("a_17");
									break;
									
									default: break;
								}
						    }
						}else{
						    Singleton<SystemCtrl>.instance.ConsumeStamina(0);
							if(Singleton<SystemCtrl>.instance.GetConfigDere() >= 1){
								// With dere on and a book kind other than 0, four lines are
								// possible, since Range(0, 4) gives 0–3.
								switch ( UnityEngine.Random.Range(0,4)){
									case 0 :
										SetExpression("f0160");
									   	Singleton<SoundPlayer>.instance.playSE("a_48");
									break;
									
									case 1 :
										SetExpression("f0130");
									   	Singleton<SoundPlayer>.instance.playSE("a_53");
									break;
									
									case 2 :
										SetExpression("f0170");
									   	Singleton<SoundPlayer>.instance.playSE("a_58");
									break;
									
									case 3 :
										SetExpression("f0180");
									   	Singleton<SoundPlayer>.instance.playSE("a_63");
									break;
									
									default: break;
								}
							}else if(Singleton<SystemCtrl>.instance.GetJudge() <= 0){
								switch ( UnityEngine.Random.Range(0,3)){
									case 0 :
										SetExpression("f0010");
									   	Singleton<SoundPlayer>.instance.playSE("a_49");
									break;
									
									case 1 :
										SetExpression("f0010");
									   	Singleton<SoundPlayer>.instance.playSE("a_54");
									break;
									
									case 2 :
										SetExpression("f0020");
									   	Singleton<SoundPlayer>.instance.playSE("a_59");
									break;
									
									default: break;
								}
						    }else if(Singleton<SystemCtrl>.instance.GetJudge() >= 1 && Singleton<SystemCtrl>.instance.GetJudge() <= 2){
								int item;
								// Case 0 (a_45) can happen only for book kind 1; for other kinds
								// Range(1, 4) picks among cases 1–3.
								if(Singleton<SystemCtrl>.instance.GetBookKind(ctrl.GetBook()) == 1){
					             	item = UnityEngine.Random.Range(0,4);
								}else{
					             	item = UnityEngine.Random.Range(1,4);
								}
								switch ( item){
									case 0 :
										SetExpression("f0050");
									   	Singleton<SoundPlayer>.instance.playSE("a_45");
									break;
									
									case 1 :
										SetExpression("f0070");
									   	Singleton<SoundPlayer>.instance.playSE("a_50");
									break;
									
									case 2 :
										SetExpression("f0020");
									   	Singleton<SoundPlayer>.instance.playSE("a_55");
									break;
									
									case 3 :
										SetExpression("f0020");
									   	Singleton<SoundPlayer>.instance.playSE("a_60");
									break;
									
									default: break;
								}
						    }else if(Singleton<SystemCtrl>.instance.GetJudge() >= 3 && Singleton<SystemCtrl>.instance.GetJudge() <= 4){
								switch ( UnityEngine.Random.Range(0,4)){
									case 0 :
										SetExpression("f0010");
									   	Singleton<SoundPlayer>.instance.playSE("a_46");
									break;
									
									case 1 :
										SetExpression("f0010");
									   	Singleton<SoundPlayer>.instance.playSE("a_51");
									break;
									
									case 2 :
										SetExpression("f0020");
									   	Singleton<SoundPlayer>.instance.playSE("a_56");
									break;
									
									case 3 :
										SetExpression("f0010");
									   	Singleton<SoundPlayer>.instance.playSE("a_61");
									break;
									
									default: break;
								}
						    }else{
								switch ( UnityEngine.Random.Range(0,4)){
									case 0 :
										SetExpression("f0020");
									   	Singleton<SoundPlayer>.instance.playSE("a_47");
									break;
									
									case 1 :
										SetExpression("f0010");
									   	Singleton<SoundPlayer>.instance.playSE("a_52");
									break;
									
									case 2 :
										SetExpression("f0020");
									   	Singleton<SoundPlayer>.instance.playSE("a_57");
									break;
									
									case 3 :
										SetExpression("f0020");
									   	Singleton<SoundPlayer>.instance.playSE("a_62");
									break;
									
									default: break;
								}
						    }
						}
						// The book is re-rolled after every head flick, whichever reaction played.
						ctrl.SetBookRandom();
				}
		}
		
		/**
		 * タップしたときの処理
		 */
		public bool TapEvent(float x, float y)
		{
		  if (LAppDefine.DEBUG_LOG) UnityEngine.Debug.Log("tapEvent view x:" + x + " y:" + y);
		  
			GameObject objMenu = GameObject.Find("MenuBase");
			if(objMenu != null) return false;
		  
		  if (HitTest("head", x, y)) {
				if (LAppDefine.DEBUG_LOG) UnityEngine.Debug.Log("Tapped face");
				GameObject objHomeCtrl = GameObject.Find("HomeCtrl");
				HomeCtrl ctrl = objHomeCtrl != null ? objHomeCtrl.GetComponent<HomeCtrl>() : null;
				// Returns true without reacting when no HomeCtrl is present.
				if(ctrl == null) return true;
				ctrl.HitStart();
				// Book kind 0 costs no stamina on a head tap, and other kinds cost 1.
				if(Singleton<SystemCtrl>.instance.GetBookKind(ctrl.GetBook()) == 0){
				    Singleton<SystemCtrl>.instance.ConsumeStamina(0);
					if(Singleton<SystemCtrl>.instance.GetConfigDere() >= 1){
						switch ( UnityEngine.Random.Range(0,3)){
							case 0 :
								SetExpression("f0130");
							   	Singleton<SoundPlayer>.instance.playSE("a_23");
							break;
							
							case 1 :
								SetExpression("f0150");
							   	Singleton<SoundPlayer>.instance.playSE("a_28");
							break;
							
							case 2 :
								SetExpression("f0150");
							   	Singleton<SoundPlayer>.instance.playSE("a_33");
							break;
							
							default: break;
						}
					}else if(Singleton<SystemCtrl>.instance.GetJudge() <= 0){
						switch ( UnityEngine.Random.Range(0,3)){
							case 0 :
								SetExpression("f0020");
							   	Singleton<SoundPlayer>.instance.playSE("a_19");
							break;
							
							case 1 :
								SetExpression("f0140");
							   	Singleton<SoundPlayer>.instance.playSE("a_24");
							break;
							
							case 2 :
								SetExpression("f0020");
							   	Singleton<SoundPlayer>.instance.playSE("a_29");
							break;
							
							default: break;
						}
				    }else if(Singleton<SystemCtrl>.instance.GetJudge() >= 1 && Singleton<SystemCtrl>.instance.GetJudge() <= 2){
						switch ( UnityEngine.Random.Range(0,3)){
							case 0 :
								SetExpression("f0030");
							   	Singleton<SoundPlayer>.instance.playSE("a_20");
							break;
							
							case 1 :
								SetExpression("f0020");
							   	Singleton<SoundPlayer>.instance.playSE("a_25");
							break;
							
							case 2 :
								SetExpression("f0050");
							   	Singleton<SoundPlayer>.instance.playSE("a_30");
							break;
							
							default: break;
						}
				    }else if(Singleton<SystemCtrl>.instance.GetJudge() >= 3 && Singleton<SystemCtrl>.instance.GetJudge() <= 4){
						switch ( UnityEngine.Random.Range(0,3)){
							case 0 :
								SetExpression("f0020");
							   	Singleton<SoundPlayer>.instance.playSE("a_21");
							break;
							
							case 1 :
								SetExpression("f0010");
							   	Singleton<SoundPlayer>.instance.playSE("a_26");
							break;
							
							case 2 :
								SetExpression("f0020");
							   	Singleton<SoundPlayer>.instance.playSE("a_31");
							break;
							
							default: break;
						}
				    }else{
						switch ( UnityEngine.Random.Range(0,3)){
							case 0 :
								SetExpression("f0020");
							   	Singleton<SoundPlayer>.instance.playSE("a_22");
							break;
							
							case 1 :
								SetExpression("f0010");
							   	Singleton<SoundPlayer>.instance.playSE("a_27");
							break;
							
							case 2 :
								SetExpression("f0020");
							   	Singleton<SoundPlayer>.instance.playSE("a_32");
							break;
							
							default: break;
						}
				    }
				}else{
				    Singleton<SystemCtrl>.instance.ConsumeStamina(1);
					if(Singleton<SystemCtrl>.instance.GetConfigDere() >= 1){
						int item;
						// With dere on, case 0 (a_38) is possible only for book kind 1; otherwise
						// Range(1, 2) always gives case 1.
						if(Singleton<SystemCtrl>.instance.GetBookKind(ctrl.GetBook()) == 1){
			             	item = UnityEngine.Random.Range(0,2);
						}else{
			             	item = UnityEngine.Random.Range(1,2);
						}
						switch ( item){
							case 0 :
								SetExpression("f0020");
							   	Singleton<SoundPlayer>.instance.playSE("a_38");
							break;
							
							case 1 :
								SetExpression("f0160");
							   	Singleton<SoundPlayer>.instance.playSE("a_43");
							break;
							
							default: break;
						}
					}else if(Singleton<SystemCtrl>.instance.GetJudge() <= 0){
						switch ( UnityEngine.Random.Range(0,3)){
							case 0 :
								SetExpression("f0050");
							   	Singleton<SoundPlayer>.instance.playSE("a_34");
							break;
							
							case 1 :
								SetExpression("f0020");
							   	Singleton<SoundPlayer>.instance.playSE("a_39");
							break;
							
							case 2 :
								SetExpression("f0020");
							   	Singleton<SoundPlayer>.instance.playSE("a_44");
							break;
							
							default: break;
						}
				    }else if(Singleton<SystemCtrl>.instance.GetJudge() >= 1 && Singleton<SystemCtrl>.instance.GetJudge() <= 2){
						switch ( UnityEngine.Random.Range(0,2)){
							case 0 :
								SetExpression("f0050");
							   	Singleton<SoundPlayer>.instance.playSE("a_35");
							break;
							
							case 1 :
								SetExpression("f0070");
							   	Singleton<SoundPlayer>.instance.playSE("a_40");
							break;
							
							default: break;
						}
				    }else if(Singleton<SystemCtrl>.instance.GetJudge() >= 3 && Singleton<SystemCtrl>.instance.GetJudge() <= 4){
						switch ( UnityEngine.Random.Range(0,2)){
							case 0 :
								SetExpression("f0060");
							   	Singleton<SoundPlayer>.instance.playSE("a_36");
							break;
							
							case 1 :
								SetExpression("f0060");
							   	Singleton<SoundPlayer>.instance.playSE("a_41");
							break;
							
							default: break;
						}
				    }else{
						switch ( UnityEngine.Random.Range(0,2)){
							case 0 :
								SetExpression("f0020");
							   	Singleton<SoundPlayer>.instance.playSE("a_37");
							break;
							
							case 1 :
								SetExpression("f0050");
							   	Singleton<SoundPlayer>.instance.playSE("a_42");
							break;
							
							default: break;
						}
				    }
				}
				// As with flicks, a new book is picked after every head tap.
				ctrl.SetBookRandom();
		  } else if (HitTest("body", x, y)) {
				if (LAppDefine.DEBUG_LOG) UnityEngine.Debug.Log("Tapped body");
				// The body branch uses the HomeCtrl cached by Init, so it only starts puzzling and
				// picking in the "Home" scene. The sound and expression still play elsewhere.
				if(homeCtrl != null){
					homeCtrl.puzzlingStart();
				 	// PickStart gets the raw mouse position, not the x and y passed in.
				 	homeCtrl.PickStart(Input.mousePosition);
				}
			    // Each setting has one fixed body reaction. Judge 1–2 plays a_65, which Update
			    // follows 1 s later with expression f0042.
			    if(Singleton<SystemCtrl>.instance.GetConfigDere() >= 1){
					SetExpression("f0150");
				   	Singleton<SoundPlayer>.instance.playSE("a_68");
			    }else if(Singleton<SystemCtrl>.instance.GetJudge() <= 0){
			      	SetExpression("f0041");
		       	Singleton<SoundPlayer>.instance.playSE("a_64");
			    }else if(Singleton<SystemCtrl>.instance.GetJudge() >= 1 && Singleton<SystemCtrl>.instance.GetJudge() <= 2){
			      	SetExpression("f0041");
		       	Singleton<SoundPlayer>.instance.playSE("a_65");
			    }else if(Singleton<SystemCtrl>.instance.GetJudge() >= 3 && Singleton<SystemCtrl>.instance.GetJudge() <= 4){
					SetExpression("f0080");
				   	Singleton<SoundPlayer>.instance.playSE("a_66");
			    }else{
			      	SetExpression("f0090");
		       	Singleton<SoundPlayer>.instance.playSE("a_67");
			    }
		  }
				return true;
		}
		
		public void ShakeEvent()
		{
				if (LAppDefine.DEBUG_LOG) UnityEngine.Debug.Log("Shake Event");
				// Priority 3 forces the shake motion past any reservation, interrupting the
				// current motion.
				StartRandomMotion("shake", 3);
		}
		
		/// <summary>
		/// Touch input goes to the view, which turns it into drag values that Update reads.
		/// </summary>
		internal void TouchesBegan(Vector3 inputPos)
		{
			view.TouchesBegan(inputPos);
		}
		
		internal void TouchesMoved(Vector3 inputPos)
		{
			view.TouchesMoved(inputPos);
		}
		
		internal void TouchesEnded(Vector3 inputPos)
		{
			view.TouchesEnded(inputPos);
		}
}
