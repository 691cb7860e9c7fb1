/*
 * At Start, sets the material render queue of this object and of each direct child to one
 * serialized value, so they all sort together.
 */
using UnityEngine;

public class RenderFrontThanNGUI : MonoBehaviour {
    [SerializeField]
    private int rQueue = 4000;

    void Start()
    {
        GetComponent<Renderer>().material.renderQueue = rQueue;
        Transform t = transform;

        for(int i = 0; i < t.childCount; i++) {
            t.GetChild(i).gameObject.GetComponent<Renderer>().material.renderQueue = rQueue;
        }
    }
}
