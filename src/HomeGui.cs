/*
 * Sizes the GUITexture of the GuiBookBase object to two-thirds of the screen width by one ninth of
 * its height. Any other object gets a zero-size inset.
 */
using UnityEngine;

public class HomeGui : MonoBehaviour {
	void Awake () {
		int w = 0;
		int h = 0;
		if(this.gameObject.name == "GuiBookBase")
		{
			w = Screen.width * 2 / 3;
			h = Screen.height / 9;
		}

		Rect newPixelInset = new Rect(0, 0, w, h);
		
		GUITexture gt = GetComponent<GUITexture>();
		gt.pixelInset = newPixelInset;
	}

	private void Start () {
	}
		
	// Update is called once per frame
	private void Update () {
	}
	

}
