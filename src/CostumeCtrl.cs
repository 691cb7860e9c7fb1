/*
 * Runs the costume screen. Start shows the model for the stored costume, then checks costumes 1
 * and 2. A locked costume gets its button disabled and dimmed; an unlocked one has its matching
 * Close object hidden. Each setCostume handler stores index 0, 1 or 2 and reloads the model from
 * the stored value.
 */
using UnityEngine;

public class CostumeCtrl : MonoBehaviour {

    private int costume;

    void Start() {

        Singleton<SystemCtrl>.instance.adDrawTop (false);

        LAppLive2DManager.Instance.ChangeModelSpecify (Singleton<SystemCtrl>.instance.GetCostume());

        // The loop starts at 1, so costume 0 (button Costume1) is never locked. Object names are
        // one higher than the index: costumeNum 1 maps to Costume2 and Costume2Close.
        for( int costumeNum = 1; costumeNum < 3; costumeNum++ ) {

            if( Singleton<SystemCtrl>.instance.GetCostumeEnable(costumeNum) <= 0 ) {
                string objName = "Costume" + (costumeNum + 1);
                GameObject objCostume = GameObject.Find (objName);
                UIButton uiButtonCostume = objCostume.GetComponent<UIButton> ();
                uiButtonCostume.enabled = false;

                UISprite uiSprite = objCostume.GetComponent<UISprite> ();
                // Setting the sprite colour to half alpha dims the locked button, and the disabled
                // UIButton stops it reacting.
                uiSprite.color = new Color (1, 1, 1, 0.5f);
            } else {
                string objCloseName = "Costume" + (costumeNum + 1) + "Close";
                GameObject objCostumeClose = GameObject.Find ( objCloseName );
                objCostumeClose.SetActive(false);
            }
        }

        Singleton<SoundPlayer>.instance.playSE ("a_86");
    }

    // Update is called once per frame
    void Update () {
    }

    public void setCostume1() {

        Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");

        Singleton<SystemCtrl>.instance.SetCostume (0);

        drawCostume ();
    }

    public void setCostume2() {

        Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");

        Singleton<SystemCtrl>.instance.SetCostume (1);

        drawCostume ();
    }

    public void setCostume3() {

        Singleton<SoundPlayer>.instance.playSE ("se_cl02_03");

        Singleton<SystemCtrl>.instance.SetCostume (2);

        drawCostume ();
    }

    private void  drawCostume() {
        // The model is chosen from SystemCtrl's stored costume, so it matches what the setCostume
        // handler just saved.
        LAppLive2DManager.Instance.ChangeModelSpecify (Singleton<SystemCtrl>.instance.GetCostume());
    }
}
