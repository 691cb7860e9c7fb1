/*
 * Hides the bottom banner ad, then shows a fixed story text on the Story label one more character
 * roughly every 0.1 seconds.
 */
using UnityEngine;

public class StoryCtrl : MonoBehaviour {
	private string strStory;
	private float time;
	private int drawStory;
	private UILabel uiLabelStory;

	// Use this for initialization
	void Start ()
	{
		Singleton<SystemCtrl>.instance.adDraw(false);
		this.strStory =
			"とある女子高生の家庭教師を\n頼まれたあなた。\n    \n今年受験を控える彼女は近所\nでも\"評判\"の美少女だという。\n    \nしかし、生徒の部屋を訪れた\nあなたを迎えたのは、美少女\n受験生との甘いひとときでは\nなく、心を折る容赦ない罵詈\n雑言の嵐だった。\n        \nあなたは、数々の暴言に耐え\n無事彼女を合格に導くことが\nできるのか……？";
		GameObject obj;
		obj = GameObject.Find ("Story");
		this.uiLabelStory = obj.GetComponent<UILabel> ();
		this.time = 0;
		this.drawStory = 0;
	}
	
	// Update is called once per frame
	void Update () {
		this.time += Time.deltaTime;
		//1文字毎に表示
		if (this.time >= 0.1f) {
			this.drawStory += 1;
			// Clamping at the length keeps Substring in range; once the text is complete, every
			// later tick rewrites the full text.
			if (this.drawStory > this.strStory.Length) {
				this.drawStory = this.strStory.Length;
			}
			this.uiLabelStory.text = this.strStory.Substring (0, drawStory);
			time = 0f;
		}
	}
}
