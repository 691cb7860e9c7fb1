/*
 * Moves a tappable target around the UI. Start places it at a random spot within the central 80%
 * of the UI Root's manual size, hooks its button to ErikaCtrl.AttackToEnemy, and picks a first
 * destination. Each frame Update idles on pause, when time is up, during a quake, at zero speed or
 * hp, or while ErikaCtrl is in either special state. Otherwise it waits moveAfterWaitSec, faces
 * its destination, steps toward it and picks a new point on arrival. Objects whose names contain
 * Female get a fixed random offset on every destination and are not clamped.
 */
using UnityEngine;

public class EnemyCtrl : MonoBehaviour {

    public int hp;

    public ulong score;

    // 敵から見た移動スピード
    public float moveSpeed;

    // 敵から見た移動後待機時間
    public  float moveAfterWaitSec;

    // 目標の座標
    private Vector3 movePoint;

    private float waitTime;

    private float quakeTime;

    private bool inited;

    private ExamCtrl examCtrl;

    private int powerX;
    private int powerY;

    /// <summary>
    /// While this countdown runs, Update skips all movement; when it reaches 0, the TweenPosition
    /// component is disabled.
    /// </summary>
    public void SetQuake(float time) {
        quakeTime = time;
    }

    // Use this for initialization
    void Start () {

        // ExamCtrlオブジェクト読み込み
        GameObject objExam = GameObject.Find ("ExamCtrl");
        examCtrl = objExam.GetComponent<ExamCtrl> ();

        waitTime = 0;

        quakeTime = 0;

        GameObject objExamCanvas = GameObject.Find ("UI Root");
        UIRoot objRoot = objExamCanvas.GetComponent<UIRoot> ();

        // With a manualWidth of 720, the integer bound is 720*40/100 = 288, and int Random.Range
        // excludes its maximum, so x falls in -288..287.
        this.transform.localPosition = new Vector3(Random.Range( -objRoot.manualWidth*40/100, objRoot.manualWidth*40/100), Random.Range( -objRoot.manualHeight*40/100, objRoot.manualHeight*40/100 ), 0);

        GameObject objErika = GameObject.Find ("Erika");
        ErikaCtrl erikaCtrl = objErika.GetComponent<ErikaCtrl> ();

        UIButton uiButton = this.GetComponent<UIButton>();
        EventDelegate.Add(uiButton.onClick, erikaCtrl.AttackToEnemy);

        inited = false;

        powerX = 0;
        powerY = 0;

        if( this.gameObject.name.Contains ("Female")) {
            // The offset is picked once per object, from -10 to 9 on each axis, and stays for its
            // whole life.
            powerX = Random.Range( -10, 10 );
            powerY = Random.Range( -10, 10 );
        }

        calcMovePoint();
    }
	
	// Update is called once per frame
	void Update () {

        GameObject objErika = GameObject.Find ("Erika");
        ErikaCtrl erikaCtrl = objErika.GetComponent<ErikaCtrl> ();

        if (examCtrl.GetPause()) {
            return;
        }

        if (erikaCtrl.GetRemainTime() <= 0) {
            return;
        }

        // On the first active frame, the facing is set at random; an x scale of -1 mirrors the
        // sprite.
        if (!inited) {
            Vector3 accessScale;

            if (Random.Range(0, 2) <= 0) {
                accessScale = new Vector3( 1, 1, 1);
            } else {
                accessScale = new Vector3(-1, 1, 1);
            }

            this.transform.localScale = accessScale;

            inited = true;
        }

        if (quakeTime > 0) {
            quakeTime -= Time.deltaTime;

            if( quakeTime <= 0 ) {
                TweenPosition objTweenPosition = this.GetComponent<TweenPosition>();
                objTweenPosition.enabled = false;
            }

            return;
        }

        if (moveSpeed <= 0) {
            return;
        }

        if( hp <= 0) {
            return;
        }

        // Targets stay still while Erika charges or runs a sting.
        if (erikaCtrl.GetState () == ErikaCtrl.StateSpCharge ||
            erikaCtrl.GetState () == ErikaCtrl.StateSpRun) {

            return;
        }

        // 待機時間が残っているなら待機時間に加算
        if (moveAfterWaitSec > waitTime) {
            waitTime += Time.deltaTime;

            // Once the wait is used up, the object faces its destination: a target to the right
            // gives scale 1, otherwise -1.
            if (waitTime >= moveAfterWaitSec) {
                Vector3 accessScale;

                if (movePoint.x > transform.localPosition.x) {
                    accessScale = new Vector3( 1, 1, 1);
                } else {
                    accessScale = new Vector3(-1, 1, 1);
                }
                this.transform.localScale = accessScale;
            }

            return;
        }

        // 残り移動距離以下の移動距離になったら
        if (Vector3.Distance(transform.localPosition, movePoint) < moveSpeed + 1) {   // 移動距離を+1にしてるのは誤差の検知。
            calcMovePoint();
            waitTime = 0;
        } else {

            // 残り移動距離が移動スピードよりも大きければ

            transform.localPosition = Vector3.MoveTowards (transform.localPosition, movePoint, moveSpeed);
        }
    }

    void calcMovePoint() {

        GameObject objExamCanvas = GameObject.Find ("UI Root");
        UIRoot objRoot = objExamCanvas.GetComponent<UIRoot> ();

        // Each new point is offset from the current position by -100 to 99 on each axis.
        float pointX = transform.localPosition.x + Random.Range (-100, 100);
        float pointY = transform.localPosition.y + Random.Range (-100, 100);

        // Only names without Female are clamped to the same 40% bounds used in Start. Female
        // destinations are left unclamped, and their drift is added after this block.
        if( ! this.gameObject.name.Contains ("Female")) {
            if (pointX < -objRoot.manualWidth * 40 / 100 || pointX > objRoot.manualWidth * 40 / 100) {
                if (pointX < -objRoot.manualWidth * 40 / 100) {
                    pointX = -objRoot.manualWidth * 40 / 100;
                }else if ( pointX > objRoot.manualWidth * 40 / 100) {
                    pointX = objRoot.manualWidth * 40 / 100;
                }
            }
            if (pointY < -objRoot.manualHeight * 40 / 100 || pointY > objRoot.manualHeight * 40 / 100) {
                if (pointY < -objRoot.manualHeight  * 40 / 100) {
                    pointY = -objRoot.manualHeight * 40 / 100;
                }else if ( pointY > objRoot.manualHeight * 40 / 100) {
                    pointY = objRoot.manualHeight * 40 / 100;
                }
            }
        }


        movePoint = new Vector3(pointX + powerX, pointY + powerY, 0);
    }
}
