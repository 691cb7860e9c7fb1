using UnityEngine;

/// <summary>
/// WhiteCurtainオブジェクトにアタッチして、このオブジェクトを管理するクラス
/// </summary>
public class WhiteCtrl : MonoBehaviour {

	private UISprite uiSprite;

	// Use this for initialization
	void Start () {
		uiSprite = this.gameObject.GetComponent<UISprite> ();

	}
	
	// Update is called once per frame
	void Update () {
		float alpha = uiSprite.alpha;
		// Alpha drops per frame, not per second, so a fade from 1 takes about 51 frames whatever
		// the frame rate.
		alpha -= 0.02f;
		if (alpha < 0.0f) {
			Destroy(this.gameObject);
		}
		uiSprite.alpha = alpha;
	}
}
