/*
 * Waits 0.4 seconds, initializes ads through SystemCtrl, then loads the Title scene.
 */
using UnityEngine;

public class FirstCtrl : MonoBehaviour {
	float waitTime;

	void Start () {
		waitTime = 0.4f;
	}
	
	void Update () {
		waitTime -= Time.deltaTime;
		if(waitTime < 0f)
		{
			Singleton<SystemCtrl>.instance.adInit();
			Application.LoadLevel("Title");
		}
	}

}
