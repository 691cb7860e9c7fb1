/*
 * Counts frames in one-second windows, logs each count, and draws the latest count on screen.
 */
using UnityEngine;

public class FpsMeasure : MonoBehaviour {
	int frameCount;
	float nextTime;
	int fps;

	void Start () {
		nextTime = Time.time + 1;
		fps = 0;
	}

	void Update () {
		// フレーム数を数える
		frameCount ++;
		
		// 現在時刻がフレームレート計測時刻を超えている場合計測処理を行う
		if (Time.time >= nextTime) {
			Debug.Log ("FPS : " + frameCount);
			fps = frameCount;
			frameCount = 0;
			// One second is added to the old deadline, not to Time.time, so the windows do not
			// drift.
			nextTime ++;
		}
	}

	void OnGUI()
	{
		GUI.Label(new Rect(0, 0, 100, 30), "FPS : " + fps);
	}
}
