/*
 * Logs touch, click and drag events on the object it is attached to. Most log lines are tagged
 * with the instance ID cached in Start, while click and drag-over messages are logged only for
 * objects named TouchHead or TouchBody.
 */
using UnityEngine;

/// <summary>
/// BallオブジェクトにアタッチしてBallに対しての操作を行うクラス
/// </summary>
public class TouchCtrl : MonoBehaviour {

	private string strId;

	void Start()
	{
		// The instance ID is unique for each object while the game runs, so log lines from several
		// copies can be told apart.
		strId = gameObject.GetInstanceID().ToString();
	}

	void OnPress(bool isDown)
	{
		Debug.Log("PRESS(" + (isDown ? "DOWN" : "UP") + "): " + strId);
	}
	void OnClick()
	{
	if (gameObject.name == "TouchHead") {
			Debug.Log ("Click Head");
		} else if (gameObject.name == "TouchBody") {
			Debug.Log ("Click Body");
		}
	}
	void OnDoubleClick()
	{
		Debug.Log("DOUBLE CLICK: " + strId);
	}

	void OnDragStart()
	{
		Debug.Log("DRAG START: " + strId);
	}
    
	void OnDrag(Vector2 delta)
	{
	}

	void OnDragOver(GameObject draggedObject)
	{
		if (gameObject.name == "TouchHead") {
			Debug.Log ("Drag Over Head");
		} else if (gameObject.name == "TouchBody") {
			Debug.Log ("Drag Over Body");
		}
	}

	void OnDragOut(GameObject draggedObject)
	{
		Debug.Log("DRAG OUT: " + strId);
	}

	void OnDragEnd()
	{
		Debug.Log("DRAG END: " + strId);
	}
}
