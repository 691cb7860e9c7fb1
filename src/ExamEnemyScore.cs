/*
 * Adds a camera-relative stretch to its own object in Start, then destroys that object after 1.8
 * seconds.
 */
using UnityEngine;

public class ExamEnemyScore : MonoBehaviour {
	float waitTimeDestroy;
	
	void Start () {
		waitTimeDestroy = 1.8f;
		
		GameObject objCamera = GameObject.Find ("Camera");
		UIStretch otherStretch = gameObject.AddComponent<UIStretch>();
		otherStretch.uiCamera = objCamera.GetComponent<Camera>();
		otherStretch.style = UIStretch.Style.Both;
		// With Style.Both the object spans 60% of the camera view's width and 10% of its height.
		otherStretch.relativeSize.x = 0.6f;
		otherStretch.relativeSize.y = 0.1f;
	}

	void Update () {
		waitTimeDestroy -= Time.deltaTime;
		if(waitTimeDestroy < 0f)
		{
			Destroy(gameObject);
		}
	}
}
