/*
 * Keeps a single CommunicateCtrl alive across scenes. Awake destroys any extra component (not its
 * GameObject) and marks the survivor's object persistent. Init creates an empty CommunicateCtrl
 * GameObject once.
 */
using UnityEngine;

public class CommunicateCtrl : SingletonMonoBehaviour<CommunicateCtrl> {

    private GameObject communicateCtrlObj;

    // Use this for initialization
    public void Init () {

        if( communicateCtrlObj == null ) {
            communicateCtrlObj = new GameObject( "CommunicateCtrl" );
        }
    }

    public void Awake()
    {
        if (this != Instance)
        {
            Destroy( this );
            return;
        }

        DontDestroyOnLoad (this.gameObject);
    }

    // Use this for initialization
    void Start () {
        Debug.Log ("CommunicateCtrl Start.");
    }
}
