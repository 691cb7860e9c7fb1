/*
 * Drives the screen that restores saved data from a typed user ID and password. Three panels
 * (accept, success, failure) start hidden and are toggled by the public handlers. GetGuidRun
 * starts GetGuid, which validates the input, registers when no GUID is stored, logs in and asks
 * the server for the GUID tied to those credentials. On success it stores the GUID, logs in again,
 * loads home data and copies its flags into SystemCtrl; a server failure shows the failure panel.
 * The init field decides whether first-run setup happens and whether success jumps to Home.
 */
using UnityEngine;
using System.Collections;

public class ConfigBackupLoadCtrl : MonoBehaviour {

    public GameObject uiRootLoadAccept;     // 移行

    public GameObject uiRootLoadSuccess;

    public GameObject uiRootLoadFailure;

    /// <summary>
    /// Read once when the component is constructed, so a later SetInit inside GetGuid does not
    /// change it; 0 or less means first launch for this screen's whole life.
    /// </summary>
    int init = Singleton<SystemCtrl>.instance.GetInit();        // 初回起動したかどうか。(移行)

    // Use this for initialization
    void Start () {
        uiRootLoadAccept.SetActive(false);
        uiRootLoadSuccess.SetActive(false);
        uiRootLoadFailure.SetActive(false);
    }

    // Update is called once per frame
    void Update () {
    }

    public void enableUiRootLoadAccept() {         // 移行

        Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");

        uiRootLoadAccept.SetActive(true);
    }

    public void disableUiRootLoadAccept() {        // 移行

        Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");

        uiRootLoadAccept.SetActive(false);
    }

    IEnumerator GetGuid() {

        GameObject objUserID = GameObject.Find("InputUserID");
        UILabel uiLabelUserID = objUserID.GetComponent<UILabel> ();

        GameObject objPassword = GameObject.Find("InputPassword");
        UILabel uiLabelPassword = objPassword.GetComponent<UILabel> ();

        // Both fields must be filled and the ID must parse as an int.
        int userID;
        if( uiLabelUserID.text == string.Empty ||
            uiLabelPassword.text == string.Empty ||
            !int.TryParse(uiLabelUserID.text, out userID) ) {

            // On bad input no request is sent; Communicate's collider is set on and SystemCtrl
            // receives error code -1.
            Singleton<Communicate>.instance.SetCollider(true);

            Singleton<SystemCtrl>.instance.SetError (-1, "No string error.");

            //	テスト用のエラで止める
            yield break;
        }

        // Resist runs only when SystemCtrl holds no GUID, and yielding the returned Coroutine
        // makes the login wait for it to finish.
        if( Singleton<SystemCtrl>.instance.GetGuid() == string.Empty ) {
            Coroutine coroutineResist = StartCoroutine(Singleton<Communicate>.instance.Resist());
            yield return coroutineResist;
        }

        Coroutine coroutineLogin = StartCoroutine(Singleton<Communicate>.instance.Login(Singleton<SystemCtrl>.instance.GetIntelligence()));
        yield return coroutineLogin;



        // userID holds the value TryParse produced above, since reaching this point means parsing
        // succeeded.
        Coroutine coroutineGetGuid = StartCoroutine(Singleton<Communicate>.instance.GetGuid(userID,uiLabelPassword.text));
        yield return coroutineGetGuid;

        Singleton<Communicate>.instance.SetCollider(false);

        // A result of 1 from the GUID request means success; any other value shows the failure
        // panel.
        if( Singleton<Communicate>.instance.GetResult() == 1 ) {
            Debug.Log("GetGuid():" + Singleton<Communicate>.instance.GetGuid());
            Singleton<SystemCtrl>.instance.SetGuid (Singleton<Communicate>.instance.GetGuid());

            // This second login passes Communicate's intelligence value, not SystemCtrl's, now
            // that the new GUID is stored.
            Coroutine coroutineLogin2 = StartCoroutine( Singleton<Communicate>.instance.Login(Singleton<Communicate>.instance.GetIntelligence()) );
            yield return coroutineLogin2;

            Coroutine coroutineGamehome = StartCoroutine( Singleton<Communicate>.instance.Gamehome() );
            yield return coroutineGamehome;

            // This check reads the result left by Gamehome, the last request made.
            if( Singleton<Communicate>.instance.GetResult() == 1 ) {

                Debug.Log ("ConfigBackupLoad GetGuid:" + Singleton<Communicate>.instance.GetIntelligence());

                if( init <= 0 ) {
                    Singleton<SystemCtrl>.instance.SetInit ();        // 初回起動したかどうか。

                    Singleton<SystemCtrl>.instance.SetHomeInit ();
                }

                // An ad-off count of 1 or more disables ads; 0 or less leaves the ad setting
                // unchanged.
                if( Singleton<Communicate>.instance.GetAdOff() >= 1 ) {
                    Singleton<SystemCtrl>.instance.SetDisableAd ();
                }

                Singleton<SystemCtrl>.instance.SetDereEnable( Singleton<Communicate>.instance.GetDere() );

                Singleton<SystemCtrl>.instance.SetIntelligence( Singleton<Communicate>.instance.GetIntelligence() );

                enableUiRootLoadSuccess ();
            } else {
                enableUiRootLoadFailure ();
            }

        } else {
            enableUiRootLoadFailure ();
        }

        Singleton<Communicate>.instance.SetCollider(false);

    }

    public void GetGuidRun() {      // 移行

        Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");
    			
        StartCoroutine ("GetGuid");
    }

    /// <summary>
    /// On first launch (init 0 or less) success leaves for the Home scene; otherwise the success
    /// panel stays until disableUiRootLoadSuccess hides it.
    /// </summary>
    public void enableUiRootLoadSuccess() {        // 移行
        uiRootLoadAccept.SetActive (false);
        uiRootLoadSuccess.SetActive(true);

        if( init <= 0 ) {
            Application.LoadLevel ("Home");
        }
    }

    public void disableUiRootLoadSuccess() {       // 移行

        Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");

        uiRootLoadSuccess.SetActive(false);
    }

    public void enableUiRootLoadFailure() {        // 移行
        uiRootLoadAccept.SetActive (false);
        uiRootLoadFailure.SetActive(true);
    }

    public void disableUiRootLoadFailure() {       // 移行

        Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");

        uiRootLoadFailure.SetActive(false);
    }
}
