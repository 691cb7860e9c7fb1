/*
 * Builds a ranking screen of 20 rows once the server ranking has been fetched. Start hides the top
 * ad, starts the GetRanking coroutine and plays a sound. The coroutine waits for login and then
 * the ranking request on the Communicate singleton, and then builds one pass of widgets per
 * column. Each widget is anchored and stretched against the "Camera" object and parented under
 * "Scroll View". Every row's values are read by index 0 to 19 from Communicate, so the ranking
 * data must be in place before the loops run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RankingCtrl : MonoBehaviour {

	/// <summary>
	/// Background height as a fraction of the camera's height. Rows are spaced 0.104 apart, so
	/// adjacent backgrounds leave a 0.004 gap.
	/// </summary>
	private const float rankLineHeight = 0.1f;

	public GameObject PrefabRankBg1;
	public GameObject PrefabRankBg2;
	public GameObject PrefabRankBg3;
	public GameObject PrefabRankBg4;
	public GameObject PrefabRankFontZero;
	public GameObject PrefabRankLabel;
	public GameObject PrefabRankStrSprite;

	IEnumerator GetRanking () {

		// Login must finish before the ranking request, and both must finish before any row is
		// built. Yielding the started Coroutine waits for each one to end.
		Coroutine coroutineLogin = StartCoroutine(Singleton<Communicate>.instance.Login(Singleton<SystemCtrl>.instance.GetIntelligence()));
		yield return coroutineLogin;

		Coroutine coroutineGetRanking = StartCoroutine(Singleton<Communicate>.instance.GetRanking());
		yield return coroutineGetRanking;

		// Turns Communicate's collider off once both requests have completed.
		Singleton<Communicate>.instance.SetCollider(false);

		GameObject cameraObj = GameObject.Find ("Camera");
		GameObject scrollViewObj = GameObject.Find ("Scroll View");

		for (int i = 0; i < 20; i++) {

			GameObject instance;
			int rank = Singleton<Communicate>.instance.GetRankingInfoRank(i);
			// Ranks 1, 2 and 3 get their own background prefabs. Every other value, including the
			// zero or negative rank of an empty slot, uses the fourth.
			switch (rank) {
			case 1:
				instance = Instantiate (PrefabRankBg1) as GameObject;
				break;
			case 2:
				instance = Instantiate (PrefabRankBg2) as GameObject;
				break;
			case 3:
				instance = Instantiate (PrefabRankBg3) as GameObject;
				break;
			default:
				instance = Instantiate (PrefabRankBg4) as GameObject;
				break;
			}

			UIAnchor uiAnchor = instance.AddComponent<UIAnchor>(); 
			uiAnchor.uiCamera = cameraObj.GetComponent<Camera>(); 
			uiAnchor.side = UIAnchor.Side.TopLeft;
			uiAnchor.relativeOffset.x = 0.5f;
			// Each row sits 0.104 lower than the one before: row 0 at -0.405, row 1 at -0.509 and
			// row 19 at -2.381, so later rows are reached by scrolling. Backgrounds sit 0.005
			// above the -0.41 line that the other columns use.
			uiAnchor.relativeOffset.y = -0.405f - 0.104f * i;

			UIStretch instanceStretch = instance.AddComponent<UIStretch> ();
			instanceStretch.uiCamera = cameraObj.GetComponent<Camera> ();
			instanceStretch.style = UIStretch.Style.Both;
			instanceStretch.relativeSize.x = 0.8f;
			instanceStretch.relativeSize.y = rankLineHeight;

			// The prefab must already carry UIDragScrollView. Pointing it at the scroll view lets
			// a drag that starts on the row scroll the whole list.
			UIDragScrollView uiDragScrollView = instance.GetComponent<UIDragScrollView> ();
			uiDragScrollView.scrollView = scrollViewObj.GetComponent<UIScrollView> ();

			UISprite uiSprite = instance.GetComponent<UISprite> ();
			// Backgrounds at depth 60000 draw beneath the sprites and labels, which use 61000.
			uiSprite.depth = 60000;

			// Parenting under Scroll View makes the widget move with the list.
			instance.transform.parent = scrollViewObj.transform;
		}

        for (int i = 0; i < 20; i++) {
			GameObject instance = Instantiate (PrefabRankStrSprite) as GameObject;

			UIAnchor uiAnchor = instance.AddComponent<UIAnchor>(); 
			uiAnchor.uiCamera = cameraObj.GetComponent<Camera>(); 
			uiAnchor.side = UIAnchor.Side.TopLeft;
			uiAnchor.relativeOffset.x = 0.22f;
			uiAnchor.relativeOffset.y = -0.41f - 0.104f * i;

			UIStretch instanceStretch = instance.AddComponent<UIStretch> ();
			instanceStretch.uiCamera = cameraObj.GetComponent<Camera> ();
			instanceStretch.style = UIStretch.Style.Both;
			instanceStretch.relativeSize.x = 0.06f;
			instanceStretch.relativeSize.y = 0.03f;

			UIDragScrollView uiDragScrollView = instance.GetComponent<UIDragScrollView> ();
			uiDragScrollView.scrollView = scrollViewObj.GetComponent<UIScrollView> ();

			UISprite uiSprite = instance.GetComponent<UISprite> ();
			uiSprite.depth = 61000;

			instance.transform.parent = scrollViewObj.transform;
		}

		for (int i = 0; i < 20; i++) {
			GameObject instance = Instantiate (PrefabRankFontZero) as GameObject;

			UIAnchor uiAnchor = instance.AddComponent<UIAnchor>(); 
			uiAnchor.uiCamera = cameraObj.GetComponent<Camera>(); 
			uiAnchor.side = UIAnchor.Side.TopLeft;
			// With the right pivot set below, the rank number's right edge lines up at x 0.19,
			// just left of the sprite column at 0.22.
			uiAnchor.relativeOffset.x = 0.19f;
			uiAnchor.relativeOffset.y = -0.41f - 0.104f * i;

			UIStretch instanceStretch = instance.AddComponent<UIStretch> ();
			instanceStretch.uiCamera = cameraObj.GetComponent<Camera> ();
			instanceStretch.style = UIStretch.Style.Both;
			instanceStretch.relativeSize.x = 0.06f;
			instanceStretch.relativeSize.y = 0.04f;

			UILabel uiLabel = instance.GetComponent<UILabel> ();
			int rank = Singleton<Communicate>.instance.GetRankingInfoRank(i);
			// A rank of zero or less marks an empty slot, so each text column shows a dash for
			// that row.
			if(rank <= 0) {
				uiLabel.text = "-";
			} else {
				uiLabel.text = "" + rank;
			}
			uiLabel.depth = 61000;
			uiLabel.pivot = UIWidget.Pivot.Right;

			instance.transform.parent = scrollViewObj.transform;
        }

        for (int i = 0; i < 20; i++) {
			GameObject instance = Instantiate (PrefabRankLabel) as GameObject;

			UIAnchor uiAnchor = instance.AddComponent<UIAnchor>(); 
			uiAnchor.uiCamera = cameraObj.GetComponent<Camera>(); 
			uiAnchor.side = UIAnchor.Side.TopLeft;
			uiAnchor.relativeOffset.x = 0.88f;
			uiAnchor.relativeOffset.y = -0.41f - 0.104f * i;

			UIStretch instanceStretch = instance.AddComponent<UIStretch> ();
			instanceStretch.uiCamera = cameraObj.GetComponent<Camera> ();
			instanceStretch.style = UIStretch.Style.Both;
			instanceStretch.relativeSize.x = 0.3f;
			instanceStretch.relativeSize.y = 0.03f;

			UILabel uiLabel = instance.GetComponent<UILabel> ();
			// The nickname is right-aligned at x 0.88, and a fixed suffix is appended to it below.
			uiLabel.pivot = UIWidget.Pivot.Right;
			int rank = Singleton<Communicate>.instance.GetRankingInfoRank(i);
			if(rank <= 0) {
				uiLabel.text = "-";
			} else {
				uiLabel.text = Singleton<Communicate>.instance.GetRankingInfoNickname(i)+"先生";
			}
			uiLabel.depth = 61000;

			instance.transform.parent = scrollViewObj.transform;
        }

        for (int i = 0; i < 20; i++) {
			GameObject instance = Instantiate (PrefabRankLabel) as GameObject;

			UIAnchor uiAnchor = instance.AddComponent<UIAnchor>(); 
			uiAnchor.uiCamera = cameraObj.GetComponent<Camera>(); 
			uiAnchor.side = UIAnchor.Side.TopLeft;
			uiAnchor.relativeOffset.x = 0.28f;
			uiAnchor.relativeOffset.y = -0.41f - 0.104f * i;

			UIStretch instanceStretch = instance.AddComponent<UIStretch> ();
			instanceStretch.uiCamera = cameraObj.GetComponent<Camera> ();
			instanceStretch.style = UIStretch.Style.Both;
			instanceStretch.relativeSize.x = 0.3f;
			instanceStretch.relativeSize.y = 0.04f;

			UILabel uiLabel = instance.GetComponent<UILabel> ();
			// The score column is left-aligned from x 0.28, so longer scores extend to the right.
			uiLabel.pivot = UIWidget.Pivot.Left;
			int rank = Singleton<Communicate>.instance.GetRankingInfoRank(i);
			Debug.Log("rank" + i + ":" + rank);
			if(rank <= 0) {
				uiLabel.text = "-";
			} else {
				uiLabel.text = Singleton<Communicate>.instance.GetRankingInfoScore(i);
			}
			uiLabel.depth = 61000;

			instance.transform.parent = scrollViewObj.transform;
        }
		

	}

	void Start () {
		Singleton<SystemCtrl>.instance.adDrawTop(false);

		// The coroutine is started by name, which also allows stopping it by name with
		// StopCoroutine.
		StartCoroutine("GetRanking");
		 
		Singleton<SoundPlayer>.instance.playSE("a_89");
	}

	void Update () {
	
	}
}
