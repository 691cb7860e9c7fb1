using UnityEngine;

[AddComponentMenu("Custom/Scripts/Render/RenderQueue")]
public class RenderQueue : MonoBehaviour {
	public int queue = 1;
	
	// Use this for initialization
	void Start () {
		// Objects without a Renderer are left untouched.
		if(!gameObject.GetComponent<Renderer>())
			return;

		gameObject.GetComponent<Renderer>().material.renderQueue += queue;

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
