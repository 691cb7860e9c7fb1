/*
 * Tracks which page of the manual's horizontal scroll view is showing and lights the matching
 * indicator out of nine. Start caches the scroll panel and the nine indicator sprites. Every 0.1
 * seconds Update maps the panel's clip offset to a page index, and only when that index changes
 * does it reset all indicators and light one.
 */
using UnityEngine;

public class ManualCtrl : MonoBehaviour {
	/// <summary>
	/// Checks are throttled by this timer, so the page is read at most ten times a second.
	/// </summary>
	float checkTime;
	UIPanel uiPanelScrollView;
	UISprite uiSpritePoint1;
	UISprite uiSpritePoint2;
	UISprite uiSpritePoint3;
	UISprite uiSpritePoint4;
	UISprite uiSpritePoint5;
	UISprite uiSpritePoint5_5;
	UISprite uiSpritePoint6;
	UISprite uiSpritePoint7;
	UISprite uiSpritePoint8;
	int point;

	void Start () {
		point = 0;
		checkTime = 0f;
		
		GameObject objScrollView = GameObject.Find ("Scroll View");
		uiPanelScrollView = objScrollView.GetComponent<UIPanel>();
		
		GameObject objPoint1 = GameObject.Find ("Point1");
		GameObject objPoint2 = GameObject.Find ("Point2");
		GameObject objPoint3 = GameObject.Find ("Point3");
		GameObject objPoint4 = GameObject.Find ("Point4");
		GameObject objPoint5 = GameObject.Find ("Point5");
		GameObject objPoint5_5 = GameObject.Find ("Point5_5");
		GameObject objPoint6 = GameObject.Find ("Point6");
		GameObject objPoint7 = GameObject.Find ("Point7");
		GameObject objPoint8 = GameObject.Find ("Point8");
		uiSpritePoint1 = objPoint1.GetComponent<UISprite>();
		uiSpritePoint2 = objPoint2.GetComponent<UISprite>();
		uiSpritePoint3 = objPoint3.GetComponent<UISprite>();
		uiSpritePoint4 = objPoint4.GetComponent<UISprite>();
		uiSpritePoint5 = objPoint5.GetComponent<UISprite>();
		uiSpritePoint5_5 = objPoint5_5.GetComponent<UISprite>();
		uiSpritePoint6 = objPoint6.GetComponent<UISprite>();
		uiSpritePoint7 = objPoint7.GetComponent<UISprite>();
		uiSpritePoint8 = objPoint8.GetComponent<UISprite>();
	}
	
	void Update () {
		checkTime += Time.deltaTime;
		
		if(checkTime >= 0.1f)
		{
			checkTime = 0f;
			
			bool bChange = false;
			
			// Page i covers offsets from −270+540i up to, but not including, 270+540i. For
			// example, an offset of 700 falls in page 1, [270, 810).
			float origin = -1080f*1/4;
			float limit = 1080f*1/4;
			for(int i=0;i<9;i++)
			{
				if(uiPanelScrollView.clipOffset.x >= origin)
				{
					if(uiPanelScrollView.clipOffset.x < limit)
					{
						// The loop stops only when a different page matches. An offset on the
						// current page, below −270, or at 4590 or more leaves point and the
						// indicators unchanged.
						if(point != i)
						{
							bChange = true;
							point = i;
							break;
						}
					}
				}
				origin += 1080f*2/4;
				limit += 1080f*2/4;
			}
			
			if(bChange)
			{
				uiSpritePoint1.spriteName = "asobikata_activ_off";
				uiSpritePoint2.spriteName = "asobikata_activ_off";
				uiSpritePoint3.spriteName = "asobikata_activ_off";
				uiSpritePoint4.spriteName = "asobikata_activ_off";
				uiSpritePoint5.spriteName = "asobikata_activ_off";
				uiSpritePoint5_5.spriteName = "asobikata_activ_off";
				uiSpritePoint6.spriteName = "asobikata_activ_off";
				uiSpritePoint7.spriteName = "asobikata_activ_off";
				uiSpritePoint8.spriteName = "asobikata_activ_off";
				
				// Index 5 lights Point5_5, so Point6 to Point8 correspond to indices 6 to 8. Index
				// 0 is handled by the default case and lights Point1.
				switch(point)
				{
				case 1:
					uiSpritePoint2.spriteName = "asobikata_activ";
					break;
				case 2:
					uiSpritePoint3.spriteName = "asobikata_activ";
					break;
				case 3:
					uiSpritePoint4.spriteName = "asobikata_activ";
					break;
				case 4:
					uiSpritePoint5.spriteName = "asobikata_activ";
					break;
				case 5:
					uiSpritePoint5_5.spriteName = "asobikata_activ";
					break;
				case 6:
					uiSpritePoint6.spriteName = "asobikata_activ";
					break;
				case 7:
					uiSpritePoint7.spriteName = "asobikata_activ";
					break;
				case 8:
					uiSpritePoint8.spriteName = "asobikata_activ";
					break;
				default:
					uiSpritePoint1.spriteName = "asobikata_activ";
					break;
				}
			}
		}
	}
}
