/*
 * Spawns the player character and three kinds of enemies at this object's position, each scaled to
 * the UI camera by a UIStretch of 0.7 by 0.4. Start must run first: it caches the exam controller
 * and both player sprites, loads all three spawn timers, and fixes the desk slide targets. Each
 * unpaused frame, Update first slides the two desk backgrounds outward for deskWait seconds and
 * then destroys them. After that it counts the timers down, and each Generate method spawns one
 * enemy and reloads its own timer.
 */
using UnityEngine;

public class EnemyGenerator : MonoBehaviour
{
	public GameObject player;
	public GameObject enemyFemale;
	public GameObject enemyMale;
	public GameObject enemyBoss;
	public GameObject enemyScore;

	public float intervalFemale;
	public float intervalMale;
	public float intervalBoss;
	
	private float waitFemale;
	private float waitMale;
	private float waitBoss;
	
	/// <summary>
	/// Static, so shared by every instance; Start sets it to 2 seconds, and while it is at or above
	/// zero Update slides the desks and skips spawning.
	/// </summary>
	public static float deskWait;
	private Vector3 movePointDeskL;
	private Vector3 movePointDeskR;
	
	ErikaCtrl erikaCtrl;
	
	UISprite uiSpriteErika;
	UISprite uiSpriteErikaShadow;

	ExamCtrl examCtrl;
	
	public GameObject GetObjEnemyScore()
	{
		return enemyScore;
	}
	
	/// <summary>
	/// A negative value shortens the interval, clamped at 4 seconds: 5 + (-3) = 2 becomes 4. The
	/// running countdown is untouched, so the change applies from the next reload of waitBoss.
	/// </summary>
	public void IntervalBossAdd(float value)
	{
		intervalBoss += value;
		if(intervalBoss < 4.0f) intervalBoss = 4.0f;
	}
	
	
	// Use this for initialization
	void Start ()
	{
		GameObject examCtrlObj = GameObject.Find("ExamCtrl");
		examCtrl = examCtrlObj.GetComponent<ExamCtrl>();
		
		// インスタンスをInstantiate
        GameObject cameraObj = GameObject.Find("Camera");
		
		Camera camera = cameraObj.GetComponent<Camera>();

        GameObject erikaObj = Instantiate(player) as GameObject;
        erikaObj.transform.position = gameObject.transform.position;
        erikaObj.name = "Erika";
		
		erikaCtrl = erikaObj.GetComponent<ErikaCtrl>();
		
		// The player and every enemy get the same stretch settings, so they share one size
		// relative to the camera.
		UIStretch erikaStretch = erikaObj.AddComponent<UIStretch>();
		erikaStretch.uiCamera = camera;
		erikaStretch.style = UIStretch.Style.Both;
		erikaStretch.relativeSize.x = 0.7f;
		erikaStretch.relativeSize.y = 0.4f;

		uiSpriteErika = erikaObj.GetComponent<UISprite>();

        GameObject erikaObjShadow = GameObject.Find("Erika_Shadow1");
        erikaObjShadow.transform.position = gameObject.transform.position;
		
		UIStretch erikaStretchShadow = erikaObjShadow.AddComponent<UIStretch>();
		erikaStretchShadow.uiCamera = camera;
		erikaStretchShadow.style = UIStretch.Style.Both;
		erikaStretchShadow.relativeSize.x = 0.7f;
		erikaStretchShadow.relativeSize.y = 0.4f;

		uiSpriteErikaShadow = erikaObjShadow.GetComponent<UISprite>();
		
		setIntervalFemale();
		setIntervalMale();
		setIntervalBoss();
		
		deskWait = 2.0f;
		
		GameObject bgLObj = GameObject.Find("Bg_L");
		GameObject bgRObj = GameObject.Find("Bg_R");
		
		GameObject uiRootObj = GameObject.Find("UI Root");
		UIRoot uiRoot = uiRootObj.GetComponent<UIRoot>();
		
		// Each target lies one manualWidth beyond its desk's start, left to the left and right to
		// the right; a desk at x = -200 with manualWidth 1280 targets -1480.
		movePointDeskL = new Vector3(bgLObj.transform.localPosition.x - uiRoot.manualWidth, bgLObj.transform.localPosition.y, 0);
		movePointDeskR = new Vector3(bgRObj.transform.localPosition.x + uiRoot.manualWidth, bgRObj.transform.localPosition.y, 0);
		Debug.Log("Screen.width : " + Screen.width);
		Debug.Log("manualWidth : " + uiRoot.manualWidth);
	}

	public void GenerateFemale()
	{
		// インスタンスをInstantiate
        GameObject enemy = Instantiate(enemyFemale) as GameObject;
		
		GameObject cameraObj = GameObject.Find("Camera");
		
		Camera camera = cameraObj.GetComponent<Camera>();
		
		UIStretch enemyStretch = enemy.AddComponent<UIStretch>();
		enemyStretch.uiCamera = camera;
		enemyStretch.style = UIStretch.Style.Both;
		enemyStretch.relativeSize.x = 0.7f;
		enemyStretch.relativeSize.y = 0.4f;
		
		enemy.transform.position = gameObject.transform.position;
		
		// The timer is reloaded to the full interval, so any overshoot below zero is dropped
		// rather than carried over.
		setIntervalFemale();
		
		BoxCollider enemyCol = enemy.GetComponent<BoxCollider>();
		enemyCol.center = new Vector3(0.0f, -100.0f, 0);
		enemyCol.size = new Vector3(350.0f, 600.0f, 0);
		
		EnemyCtrl enemyCtrl = enemy.GetComponent<EnemyCtrl>();

		// Below 10 criticals, each adds 2 to speed and removes 0.1 s from the pre-move wait; 4
		// criticals add 8 and subtract 0.4. From 10 on, the values are set outright to 40 and 0.
		if(erikaCtrl.GetCriticalCount() < 10f)
		{
			enemyCtrl.moveSpeed += erikaCtrl.GetCriticalCount() * 2f;
			enemyCtrl.moveAfterWaitSec -= (erikaCtrl.GetCriticalCount() * 0.1f);
		}
		else
		{
			enemyCtrl.moveSpeed = 40f;
			enemyCtrl.moveAfterWaitSec = 0;
		}
	}
	
	public void GenerateMale()
	{
		// インスタンスをInstantiate
        GameObject enemy = Instantiate(enemyMale) as GameObject;
		
		GameObject cameraObj = GameObject.Find("Camera");
		
		Camera camera = cameraObj.GetComponent<Camera>();
		
		UIStretch enemyStretch = enemy.AddComponent<UIStretch>();
		enemyStretch.uiCamera = camera;
		enemyStretch.style = UIStretch.Style.Both;
		enemyStretch.relativeSize.x = 0.7f;
		enemyStretch.relativeSize.y = 0.4f;
		
		enemy.transform.position = gameObject.transform.position;
		
		setIntervalMale();
		
		BoxCollider enemyCol = enemy.GetComponent<BoxCollider>();
		enemyCol.center = new Vector3(0.0f, -100.0f, 0);
		enemyCol.size = new Vector3(250.0f, 450.0f, 0);
	}
	
	public void GenerateBoss()
	{
		// インスタンスをInstantiate
        GameObject enemy = Instantiate(enemyBoss) as GameObject;
		
		GameObject cameraObj = GameObject.Find("Camera");
		
		Camera camera = cameraObj.GetComponent<Camera>();
		
		UIStretch enemyStretch = enemy.AddComponent<UIStretch>();
		enemyStretch.uiCamera = camera;
		enemyStretch.style = UIStretch.Style.Both;
		enemyStretch.relativeSize.x = 0.7f;
		enemyStretch.relativeSize.y = 0.4f;
		
		enemy.transform.position = gameObject.transform.position;
		
		setIntervalBoss();
		
		BoxCollider enemyCol = enemy.GetComponent<BoxCollider>();
		enemyCol.center = new Vector3(0.0f, 0.0f, 0);
		enemyCol.size = new Vector3(300.0f, 700.0f, 0);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(examCtrl.GetPause())
		{
			return;
		}
		// Keeps the player sprite the same pixel size as its shadow every frame.
		uiSpriteErika.width = uiSpriteErikaShadow.width;
		uiSpriteErika.height = uiSpriteErikaShadow.height;
		
		if(deskWait >= 0f)
		{
			deskWait -= Time.deltaTime;
			GameObject bgLObj = GameObject.Find("Bg_L");
			GameObject bgRObj = GameObject.Find("Bg_R");
			
			// Moves each desk at most 4.8 local units per frame toward its target, independent of
			// deltaTime.
			bgLObj.transform.localPosition = Vector3.MoveTowards(bgLObj.transform.localPosition, movePointDeskL, 4.8f);
			bgRObj.transform.localPosition = Vector3.MoveTowards(bgRObj.transform.localPosition, movePointDeskR, 4.8f);
			return;
		}
		
		// Reached only once deskWait drops below zero; later frames find nothing, hence the null
		// checks.
		GameObject deskLObj = GameObject.Find("Bg_L");
		if(deskLObj != null)
		{
			Destroy(deskLObj);
		}
		
		GameObject deskRObj = GameObject.Find("Bg_R");
		if(deskRObj != null)
		{
			Destroy(deskRObj);
		}
		
		GameObject erikaObj = GameObject.Find("Erika");
		// Looked up by name each frame, shadowing the cached field.
		ErikaCtrl erikaCtrl = erikaObj.GetComponent<ErikaCtrl>();
		
		// While Erika charges or runs a sting, or once remaining time reaches zero, the spawn
		// timers freeze rather than keep counting.
		if(erikaCtrl.GetState() == ErikaCtrl.StateSpCharge || erikaCtrl.GetState() == ErikaCtrl.StateSpRun)
		{
			return;
		}
		
		if(erikaCtrl.GetRemainTime() <= 0f)
		{
			return;
		}
		
		// All three timers run together, so at most one enemy of each kind spawns per frame.
		waitFemale -= Time.deltaTime;
		waitMale -= Time.deltaTime;
		waitBoss -= Time.deltaTime;
		
		if(waitFemale <= 0.0f)
		{
			GenerateFemale();
		}
		
		if(waitMale <= 0.0f)
		{
			GenerateMale();
		}
		
		if(waitBoss <= 0.0f)
		{
			GenerateBoss();
		}
	}
	
	/// <summary>
	/// Each setter reloads one countdown from its public interval.
	/// </summary>
	void setIntervalFemale()
	{
		waitFemale = intervalFemale;
	}
	
	void setIntervalMale()
	{
		waitMale = intervalMale;
	}
	
	void setIntervalBoss()
	{
		waitBoss = intervalBoss;
	}
	
	/// <summary>
	/// Scans every loaded GameObject, inactive ones included. Unity appends "(Clone)" to
	/// instantiated copies, so only spawned objects whose names also contain "Enemy_" are counted.
	/// </summary>
	int getEnemyCount()
	{
		int cnt = 0;
		foreach(GameObject gameObj in Resources.FindObjectsOfTypeAll(typeof(GameObject)))
		{
			if(gameObj.name.Contains("Enemy_") && gameObj.name.Contains("Clone"))
			{
				cnt++;
			}
		}
		return cnt;
	}
	
}
