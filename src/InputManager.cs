using UnityEngine;

/// <summary>
/// Compares the scene name each frame, but the Title branch has no body.
/// </summary>
public class InputManager : MonoBehaviour {
	// Use this for initialization
	private void Start () {
	}

	private void Update () {
		if(Application.loadedLevelName == "Title")
		{
		}
    }
}
