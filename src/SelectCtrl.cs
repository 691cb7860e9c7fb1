/*
 * Hides both ads and shows the stored judge as a rank sprite and the stored intelligence as text,
 * using the objects named "Judge" and "Intelligence".
 */
using UnityEngine;

public class SelectCtrl : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Singleton<SystemCtrl>.instance.adDraw (false);
		Singleton<SystemCtrl>.instance.adDrawTop (false);
		
		GameObject judgeObj = GameObject.Find("Judge");
		GameObject intelligenceObj = GameObject.Find("Intelligence");
		
		UISprite judgeUISprite = judgeObj.GetComponent<UISprite>();
		UILabel intelligenceUILabel = intelligenceObj.GetComponent<UILabel>();
		
		// Judge 5 to 1 maps to ranks A to E. Any other value, including 0 or negative, shows F.
		switch(Singleton<SystemCtrl>.instance.GetJudge()){
		case 5:
			judgeUISprite.spriteName = "Rank_A";
			break;
		case 4:
			judgeUISprite.spriteName = "Rank_B";
			break;
		case 3:
			judgeUISprite.spriteName = "Rank_C";
			break;
		case 2:
			judgeUISprite.spriteName = "Rank_D";
			break;
		case 1:
			judgeUISprite.spriteName = "Rank_E";
			break;
		default:
			judgeUISprite.spriteName = "Rank_F";
			break;
		}

		intelligenceUILabel.text = "" + Singleton<SystemCtrl>.instance.GetIntelligence ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
