/*
 * Shows the player's user ID on start and, on request, gets a transfer code from the server and
 * displays it in a panel. enableUiRootGetPassword starts SetMoveCode, which forces a login, logs
 * in and requests the code. On success it fills the panel's ID and code labels; a failed login or
 * code request raises an error through SystemCtrl and leaves the panel hidden.
 */
using UnityEngine;
using System.Collections;

public class ConfigBackupSaveCtrl : MonoBehaviour {

    public GameObject uiRootGetPassword;    // 移行

    // Use this for initialization
    void Start () {
        uiRootGetPassword.SetActive (false);

        GameObject objID = GameObject.Find ("UserID");
        UILabel uiLabelID = objID.GetComponent<UILabel> ();
        uiLabelID.text = Singleton<Communicate>.instance.GetUserID().ToString();
    }

    public IEnumerator SetMoveCode() {
        Singleton<Communicate>.instance.LoginForce ();

        Coroutine coroutineLogin = StartCoroutine(Singleton<Communicate>.instance.Login(Singleton<Communicate>.instance.GetIntelligence()));
        yield return coroutineLogin;

        // Any result other than 1 stops here with the server's error code, and no code is
        // requested.
        if( Singleton<Communicate>.instance.GetResult() != 1 ) {
            Singleton<SystemCtrl>.instance.SetError(Singleton<Communicate>.instance.GetErrCd(),"Login Error");
            //	テスト用のエラで止める
            yield break;
        }

        Coroutine coroutineSetMoveCode = StartCoroutine( Singleton<Communicate>.instance.SetMoveCode());
        yield return coroutineSetMoveCode;

        // A refused code request reports the server error code and shows no code.
        if( Singleton<Communicate>.instance.GetResult() != 1 ) {
            Singleton<SystemCtrl>.instance.SetError(Singleton<Communicate>.instance.GetErrCd(),"MoveCode Error");
            yield break;
        }

        Singleton<Communicate>.instance.SetCollider(false);

        // The panel is activated before the lookups below, because GameObject.Find returns only
        // active objects.
        uiRootGetPassword.SetActive(true);

        // The code label is reached through the panel's own transform, not by a scene-wide search.
        GameObject objPassword = uiRootGetPassword.transform.FindChild("Password").gameObject;

        GameObject objGetPasswordUserID = GameObject.Find ("GetPasswordUserID");
        UILabel uiLabelUserID = objGetPasswordUserID.GetComponent<UILabel> ();
        uiLabelUserID.text = Singleton<Communicate>.instance.GetUserID().ToString();


        UILabel uiLabel = objPassword.GetComponent<UILabel> ();
        string moveCode = Singleton<Communicate>.instance.GetMoveCode();
        uiLabel.text = moveCode;

    }

    // Update is called once per frame
    void Update () {

    }

    public void enableUiRootGetPassword() {        // 移行

        Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");

        StartCoroutine( "SetMoveCode");
    }

    public void disableUiRootGetPassword() {       // 移行

        Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");

        uiRootGetPassword.SetActive(false);
    }
}
