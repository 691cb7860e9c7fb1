/*
 * Each proxy builds its LAppModel in Awake and registers with LAppLive2DManager, loads it in
 * Start, and while active passes mouse presses, drags and releases to it before updating and
 * drawing it every frame.
 */
using UnityEngine;

/// <summary>
/// Live2Dモデルをシーンにつなぐ。pathはStreamingAssetsからのモデル設定ファイルのパス。
/// </summary>
public class LAppModelProxy : MonoBehaviour
{
		public string path;
		public int sceneNo;
		
		private LAppModel model;
		
		void Awake()
		{
				model = new LAppModel(this);
				LAppLive2DManager.Instance.AddModel(this);
		}
		
		void Start()
		{
				int slash = path.LastIndexOf('/');
				// For "models/a.json" the folder is "models/" and the file "a.json"; with no slash
				// the folder is empty.
				model.LoadFromStreamingAssets(path.Substring(0, slash + 1), path.Substring(slash + 1));
		}
		
		// 表示中(アクティブ)のときだけ呼ばれる
		void Update()
		{
				// タッチをモデルに渡す
				if (Input.GetMouseButtonDown(0)) {
						model.TouchesBegan(Input.mousePosition);
				} else if (Input.GetMouseButton(0)) {
						model.TouchesMoved(Input.mousePosition);
				} else if (Input.GetMouseButtonUp(0)) {
						model.TouchesEnded(Input.mousePosition);
				}
				
				model.Update();
				model.Draw();
		}
}
