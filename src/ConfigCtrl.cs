/*
 * Runs the settings screen. Start turns off both ad areas, paints each on/off button pair from
 * SystemCtrl's stored values, and locks the dere pair when that feature is not enabled. Each Press
 * handler plays a click sound, writes one setting to SystemCtrl and calls the matching draw
 * method, which picks both button images from the stored value. The sound handlers also start or
 * stop BgmCtrl, and the nickname handler checks length, logs in and sends the name to the server
 * before saving it locally.
 */
using UnityEngine;
using System.Collections;

public class ConfigCtrl : MonoBehaviour {

    // Use this for initialization
    void Start () {

        Singleton<SystemCtrl>.instance.adDraw (false);

        Singleton<SystemCtrl>.instance.adDrawTop (false);

        drawSound();
        drawWindowDraw();
        drawDere();
        drawNickname ();

        // With dere not enabled (0 or less), both the UIButton and its BoxCollider are switched
        // off so the pair neither reacts nor receives taps, and alpha 0.5 dims them.
        if( Singleton<SystemCtrl>.instance.GetDereEnable() <= 0 ) {
            GameObject objDereOn = GameObject.Find("DereOn");
            GameObject objDereOff = GameObject.Find("DereOff");

            UIButton uiButtonDereOn = objDereOn.GetComponent<UIButton>();
            UIButton uiButtonDereOff = objDereOff.GetComponent<UIButton>();

            uiButtonDereOn.enabled = false;
            uiButtonDereOff.enabled = false;

            BoxCollider boxColDereOn = objDereOn.GetComponent<BoxCollider>();
            BoxCollider boxColDereOff = objDereOff.GetComponent<BoxCollider>();
            boxColDereOn.enabled = false;
            boxColDereOff.enabled = false;

            UISprite uiSpriteDereOn = objDereOn.GetComponent<UISprite>();
            UISprite uiSpriteDereOff = objDereOff.GetComponent<UISprite>();
            uiSpriteDereOn.alpha = 0.5f;
            uiSpriteDereOff.alpha = 0.5f;
        }

        Singleton<SoundPlayer>.instance.playSE ("a_87");
    }

    // Update is called once per frame
    void Update () {
    }

    private void drawSound() {
        GameObject objSoundOn = GameObject.Find("SoundOn");
        GameObject objSoundOff = GameObject.Find("SoundOff");

        // A disable value of 0 or less means sound is on, so the On button gets the lit image and
        // the Off button the plain one.
        if( Singleton<SystemCtrl>.instance.GetConfigDisableSound() <= 0 ) {
            Singleton<SystemCtrl>.instance.ChangeButtonImage(objSoundOn,"on_light");
            Singleton<SystemCtrl>.instance.ChangeButtonImage(objSoundOff,"off");
        } else {
            Singleton<SystemCtrl>.instance.ChangeButtonImage(objSoundOn,"on");
            Singleton<SystemCtrl>.instance.ChangeButtonImage(objSoundOff,"off_light");
        }
    }

    private void drawWindowDraw() {
        GameObject objWindowDrawOn = GameObject.Find("WindowDrawOn");
        GameObject objWindowDrawOff = GameObject.Find("WindowDrawOff");

        // Same rule as sound: 0 or less means window drawing is on, so On is lit.
        if( Singleton<SystemCtrl>.instance.GetWindowDrawDisable() <= 0 ) {
            Singleton<SystemCtrl>.instance.ChangeButtonImage(objWindowDrawOn,"on_light");
            Singleton<SystemCtrl>.instance.ChangeButtonImage(objWindowDrawOff,"off");
        } else {
            Singleton<SystemCtrl>.instance.ChangeButtonImage(objWindowDrawOn,"on");
            Singleton<SystemCtrl>.instance.ChangeButtonImage(objWindowDrawOff,"off_light");
        }
    }

    private void drawDere() {
        GameObject objDereOn = GameObject.Find("DereOn");
        GameObject objDereOff = GameObject.Find("DereOff");

        // The dere flag is the opposite way round: 0 or less means off, so Off is lit, and 1 or
        // more lights On.
        if( Singleton<SystemCtrl>.instance.GetConfigDere() <= 0 ) {
            Singleton<SystemCtrl>.instance.ChangeButtonImage(objDereOn,"on");
            Singleton<SystemCtrl>.instance.ChangeButtonImage(objDereOff,"off_light");
        } else {
            Singleton<SystemCtrl>.instance.ChangeButtonImage(objDereOn,"on_light");
            Singleton<SystemCtrl>.instance.ChangeButtonImage(objDereOff,"off");
        }
    }

    private void drawNickname() {
        GameObject objLabelNickname = GameObject.Find("LabelNickname");
        UILabel uiLabel = objLabelNickname.GetComponent<UILabel> ();
        uiLabel.text = Singleton<SystemCtrl>.instance.GetConfigNickname();
    }

    public void PressSoundOn() {
        // The old value is read before it is overwritten, so music restarts only when sound had
        // been off. For example, 1 becomes 0 and BgmStart runs; 0 stays 0 and nothing restarts.
        int configDisableSound = Singleton<SystemCtrl>.instance.GetConfigDisableSound();
        Singleton<SystemCtrl>.instance.SetConfigDisableSound(0);

        if( configDisableSound >= 1 ) {
            GameObject objBgmCtrl = GameObject.Find( "BgmCtrl" );
            BgmCtrl bgmCtrl = objBgmCtrl.GetComponent<BgmCtrl> ();
            bgmCtrl.BgmStart();
        }

        Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");

        drawSound();
    }

    public void PressSoundOff() {

        // The click is played while sound is still enabled; the stored flag is then set, the music
        // stopped, and stopSE halts sound effects as well.
        Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");

        Singleton<SystemCtrl>.instance.SetConfigDisableSound(1);
        drawSound();

        // BgmCtrl is found by the GameObject name BgmCtrl, so that object must be in the scene.
        GameObject objBgmCtrl = GameObject.Find( "BgmCtrl" );
        BgmCtrl bgmCtrl = objBgmCtrl.GetComponent<BgmCtrl> ();
        bgmCtrl.BgmStop();

        Singleton<SoundPlayer>.instance.stopSE();
    }

    public void PressWindowDrawOn() {

        Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");

        Singleton<SystemCtrl>.instance.SetWindowDrawDisable(0);
        drawWindowDraw();
    }

    public void PressWindowDrawOff() {

        Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");

        Singleton<SystemCtrl>.instance.SetWindowDrawDisable(1);
        drawWindowDraw();
    }

    public void PressDereOn() {

        Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");

        Singleton<SystemCtrl>.instance.SetConfigDere(1);

        drawDere();
    }

    public void PressDereOff() {

        Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");

        Singleton<SystemCtrl>.instance.SetConfigDere(0);

        drawDere();
    }

    public void PressNicknameChange() {

        StartCoroutine( "NicknameChange" );
    }

    public IEnumerator NicknameChange() {

        Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");

        GameObject objLabelNickname = GameObject.Find("LabelNickname");
        UILabel uiLabel = objLabelNickname.GetComponent<UILabel> ();

        // Length counts UTF-16 characters, so up to 8 are accepted; a 9-character name such as
        // ABCDEFGHI is rejected without any request.
        if( uiLabel.text.Length > 8 ) {
            Singleton<Communicate>.instance.SetCollider(false);
            Singleton<SystemCtrl>.instance.SetError(-1, "名前は８文字以内にしてください。");

            //	テスト用のエラで止める
            yield break;
        }

        // The login uses SystemCtrl's intelligence value and finishes before the nickname request
        // starts.
        Coroutine coroutineLogin = StartCoroutine(Singleton<Communicate>.instance.Login(Singleton<SystemCtrl>.instance.GetIntelligence()));
        yield return coroutineLogin;

        Coroutine coroutineSetNickname = StartCoroutine(Singleton<Communicate>.instance.SetNickname(uiLabel.text));
        yield return coroutineSetNickname;

        Singleton<Communicate>.instance.SetCollider(false);

        // The local nickname is saved only after the server returns 1; on failure the label keeps
        // the typed text but the stored nickname is unchanged.
        if( Singleton<Communicate>.instance.GetResult() == 1 ) {
            Singleton<SystemCtrl>.instance.SetConfigNickname(uiLabel.text);
        } else {
            Singleton<Communicate>.instance.SetCollider(true);
            // Error code 40018 gets its own message, and every other code shares the generic
            // NicknameChange message.
            if( Singleton<Communicate>.instance.GetErrCd() == 40018 ) {
                Singleton<SystemCtrl>.instance.SetError(Singleton<Communicate>.instance.GetErrCd(), "不正な文字列が入力されています。");
            }else {
                Singleton<SystemCtrl>.instance.SetError(Singleton<Communicate>.instance.GetErrCd(), "NicknameChange Error.");
            }

        }

    }

    public void PressShare() {

        Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");

		SocialConnector.Share("「さわたた！」プレイ中！",string.Empty,null);
    }

    public void PressReview() {

        Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");

        Application.OpenURL("https://play.google.com/store/apps/details?id=jp.co.solvedex.sawatata&hl=ja");
    }

    public void PressAdvice() {

        Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");

        // The advice button shows an interstitial ad through SystemCtrl rather than opening a
        // page.
        Singleton<SystemCtrl>.instance.adInterstitialShow();
    }
}
