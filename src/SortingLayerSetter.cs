/*
 * At Start, sets this object's renderer to the sorting layer named in the serialized field.
 */
using UnityEngine;

public class SortingLayerSetter : MonoBehaviour {
	[SerializeField] private string _sortingLayerName = "Default";
	
	void Start() {
		GetComponent<Renderer>().sortingLayerName = _sortingLayerName;
	}
}
