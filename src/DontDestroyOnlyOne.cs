/*
 * Keeps one persistent copy of this GameObject across scenes by counting loaded GameObjects whose
 * names contain this one's name.
 */
using UnityEngine;

public class DontDestroyOnlyOne : MonoBehaviour {

    // Use this for initialization
    void Start () {

        int enableObj = 0;
        foreach (GameObject obj in Resources.FindObjectsOfTypeAll(typeof(GameObject))) {
            Debug.Log(obj.name);
            // FindObjectsOfTypeAll also returns inactive objects, and Contains matches substrings,
            // so an object named X(Clone) counts toward X.
            if (obj.name.Contains( this.gameObject.name ) ) {
                enableObj++;
            }
        }

        Debug.Log (this.gameObject.name + ":" + enableObj);

        // The count includes this object, so 1 means it is the only copy.
        if (enableObj <= 1 ) {
            DontDestroyOnLoad( this.gameObject );
        } else {
            Destroy( this.gameObject );
        }
    }

    // Update is called once per frame
    void Update () {

    }
}
