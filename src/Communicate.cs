/*
 * Each server call takes one path: request shows the input-blocking collider and starts a GET to
 * serverUrl plus the api name and query, the coroutine yields until it completes, and answer
 * records result and errCd and returns the parsed JSON only when result is 1. Getters hold a
 * call's values only after its coroutine has finished, and a failed call leaves earlier values in
 * place. Every call but Resist, Login and GetGuid(int, string) sends the session that Login holds.
 * In this class only the billing handlers hide the collider again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Talks to the game's server. Each request is a coroutine that its caller starts; it blocks input with the
/// collider, and what the answer brings is kept for the getters. Billing results come in here too.
/// </summary>
public class Communicate {
	/// <summary>
	/// Always the same object, made on first use by Singleton, so the fields below are shared by
	/// every caller.
	/// </summary>
	public static Communicate instance { get { return Singleton<Communicate>.instance; } }

	// サーバーのアドレス(設定がなければこのマシン)
	public static string serverUrl = "http://localhost:8080/";

	private GameObject communicateObj = null;

	/// <summary>
	/// result and errCd always describe the most recent call to answer; errCd -1 means the
	/// connection itself failed.
	/// </summary>
	private int result;
	private int errCd;
	private string sessionId;
	/// <summary>
	/// The guid that the held sessionId was issued for, so Login can tell whether the session still
	/// fits the saved guid.
	/// </summary>
	private string sessionGuid;
	private string guid = string.Empty;
	private int userID;
	private int intelligence;
	private int dere;
	private int adOff;
	private ulong scoreValue;
	private ulong bestScore;
	private int myRankNow;
	private int myRankPre;
	private int[] trophie = new int[4];
	private string moveCode = string.Empty;
	private int[] rankingInfoRank = new int[20];
	private string[] rankingInfoNickname = new string[20];
	private string[] rankingInfoScore = new string[20];
	private string buyProductID = string.Empty;

	/// <summary>
	/// The event handlers are attached only while communicateObj is still null, so calling Init
	/// again does not subscribe them twice.
	/// </summary>
	public void Init(){
		if (this.communicateObj == null) {
			this.communicateObj = new GameObject ("Communicate");

			GoogleIABManager.purchaseSucceededEvent += purchaseSucceeded;
			GoogleIABManager.purchaseFailedEvent += purchaseFailed;
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceeded;
		}
	}

	//================================
	// 課金
	//================================
	private void purchaseSucceeded(GooglePurchase purchase){
		// When queryInventorySucceeded hands on several purchases, each one overwrites this, so
		// only the last one's id remains.
		this.buyProductID = purchase.productId;
		// The intelligence items can be bought again, so they are consumed at once.
		if (purchase.productId.StartsWith ("intelligence_")) {
			GoogleIAB.consumeProduct (purchase.productId);
		}
		SetCollider (false);
	}

	private void purchaseFailed(string error){
		Debug.Log ("purchaseFailed:" + error);
		SetCollider (false);
	}

	private void queryInventorySucceeded(List<GooglePurchase> purchases){
		foreach (GooglePurchase purchase in purchases) {
			// Owned unlocks that this device has already applied are not handed on again.
			if ((purchase.productId == "open_dere" && Singleton<SystemCtrl>.instance.GetDereEnable () >= 1)
				|| (purchase.productId == "ad_off" && Singleton<SystemCtrl>.instance.GetDisableAd () >= 1)) {
				continue;
			}
			purchaseSucceeded (purchase);
		}
	}

	public string GetBuyProductID(){
		return this.buyProductID;
	}
	public void SetBuyProductID(string value){
		this.buyProductID = value;
	}

	/// <summary>
	/// Shows or hides the input-blocking "Collider" under "UI Root".
	/// </summary>
	public void SetCollider(bool flag){
		// GameObject.Find sees only active objects, so UI Root must be active; the child lookup
		// still finds Collider while it is hidden.
		GameObject uiroot = GameObject.Find ("UI Root");
		GameObject collider = uiroot.transform.FindChild ("Collider").gameObject;
		collider.SetActive (flag);
	}

	//================================
	// 通信
	//================================
	private WWW request(string api, string query){
		SetCollider (true);
		return new WWW (serverUrl + api + "?" + query);
	}

	private string session(){
		// Concatenating with an empty string turns a null sessionId into an empty session_id value
		// before any login.
		return "session_id=" + WWW.EscapeURL ("" + this.sessionId);
	}

	/// <summary>
	/// Keeps the result and error code of the answer and returns it on success; a failed connection gives result 0.
	/// </summary>
	private JsonData answer(WWW www){
		// A connection error gives result 0 with errCd -1; a refusal from the server gives result
		// 0 with the server's own err_cd.
		if (www.error != null) {
			Debug.Log ("Communicate error:" + www.error);
			this.result = 0;
			this.errCd = -1;
			return null;
		}
		JsonData json = JsonMapper.ToObject (www.text);
		this.result = (int)json ["result"];
		this.errCd = (int)json ["err_cd"];
		return this.result == 1 ? json : null;
	}

	public IEnumerator Resist(){
		WWW www = request ("resist", string.Empty);
		yield return www;
		JsonData json = answer (www);
		if (json == null) {
			yield break;
		}
		this.guid = (string)json ["guid"];
		this.userID = (int)json ["user_id"];
	}

	/// <summary>
	/// The session held for the saved guid is used again; the local dere and ad-off state go along so that a
	/// restored account keeps its purchases.
	/// </summary>
	public IEnumerator Login(int intelligence){
		string loginGuid = Singleton<SystemCtrl>.instance.GetGuid ();
		// With a session already held for this guid no request is made: result is set to 1, errCd
		// keeps its old value and the collider is not shown.
		if (this.sessionId != null && this.sessionGuid == loginGuid) {
			this.result = 1;
			yield break;
		}
		WWW www = request ("login", "guid=" + WWW.EscapeURL (loginGuid) + "&intelligence=" + intelligence
			+ "&dere=" + Singleton<SystemCtrl>.instance.GetDereEnable () + "&ad_off=" + Singleton<SystemCtrl>.instance.GetDisableAd ());
		yield return www;
		JsonData json = answer (www);
		if (json == null) {
			yield break;
		}
		// sessionGuid is set together with sessionId only on success, so a failed login leaves the
		// previous pair in place.
		this.sessionId = (string)json ["session_id"];
		this.sessionGuid = loginGuid;
		this.userID = (int)json ["user_id"];
	}

	/// <summary>
	/// Clearing sessionId makes the next Login always ask the server.
	/// </summary>
	public void LoginForce(){
		this.sessionId = null;
	}

	public IEnumerator Gamehome(){
		WWW www = request ("gamehome", session ());
		yield return www;
		JsonData json = answer (www);
		if (json == null) {
			yield break;
		}
		this.userID = (int)json ["user_id"];
		this.intelligence = (int)json ["intelligence"];
		this.dere = (int)json ["dere"];
		this.adOff = (int)json ["ad_off"];
		// best_score goes through ToString and ulong.Parse because LitJson reads a large number as
		// a long, which the int cast would not take.
		this.bestScore = ulong.Parse (json ["best_score"].ToString ());
	}

	public void SetScoreValue(ulong value){
		this.scoreValue = value;
	}

	public IEnumerator SetScore(){
		WWW www = request ("set_score", session () + "&score=" + this.scoreValue);
		yield return www;
		JsonData json = answer (www);
		if (json == null) {
			yield break;
		}
		this.bestScore = ulong.Parse (json ["best_score"].ToString ());
		this.myRankNow = (int)json ["rank_now"];
		this.myRankPre = (int)json ["rank_pre"];
		// Expects trophie to be an array of at least four numbers.
		for (int i = 0; i < 4; i++) {
			this.trophie [i] = (int)json ["trophie"] [i];
		}
	}

	public IEnumerator GetRanking(){
		WWW www = request ("ranking", session ());
		yield return www;
		JsonData json = answer (www);
		if (json == null) {
			yield break;
		}
		// Places the ranking does not fill are left at rank 0.
		JsonData ranking = json ["ranking"];
		// Example: a ranking of 3 entries fills slots 0 to 2 and sets slots 3 to 19 to rank 0 with
		// an empty nickname and score.
		for (int i = 0; i < 20; i++) {
			bool listed = i < ranking.Count;
			this.rankingInfoRank [i] = listed ? (int)ranking [i] ["rank"] : 0;
			this.rankingInfoNickname [i] = listed ? (string)ranking [i] ["nickname"] : string.Empty;
			this.rankingInfoScore [i] = listed ? ranking [i] ["score"].ToString () : string.Empty;
		}
	}

	public IEnumerator SetGoal(){
		WWW www = request ("set_goal", session ());
		yield return www;
		answer (www);
	}

	public IEnumerator SetNickname(string name){
		WWW www = request ("set_nickname", session () + "&nickname=" + WWW.EscapeURL (name));
		yield return www;
		answer (www);
	}

	public IEnumerator SetMoveCode(){
		WWW www = request ("set_move_code", session ());
		yield return www;
		JsonData json = answer (www);
		if (json == null) {
			yield break;
		}
		this.moveCode = (string)json ["move_code"];
	}

	/// <summary>
	/// Restores an account from its user id and transfer code without a session; on success guid,
	/// intelligence, dere and adOff are replaced.
	/// </summary>
	public IEnumerator GetGuid(int userID, string code){
		WWW www = request ("get_guid", "user_id=" + userID + "&move_code=" + WWW.EscapeURL (code));
		yield return www;
		JsonData json = answer (www);
		if (json == null) {
			yield break;
		}
		this.guid = (string)json ["guid"];
		this.intelligence = (int)json ["intelligence"];
		this.dere = (int)json ["dere"];
		this.adOff = (int)json ["ad_off"];
	}

	public int GetResult(){
		return this.result;
	}
	public int GetErrCd(){
		return this.errCd;
	}
	public string GetGuid(){
		return this.guid;
	}
	public int GetUserID(){
		return this.userID;
	}
	public int GetIntelligence(){
		return this.intelligence;
	}
	public int GetDere(){
		return this.dere;
	}
	public int GetAdOff(){
		return this.adOff;
	}
	public ulong GetBestScore(){
		return this.bestScore;
	}
	public int GetMyRankNow(){
		return this.myRankNow;
	}
	public int GetMyRankPre(){
		return this.myRankPre;
	}
	public int GetTrophie(int index){
		return this.trophie [index];
	}
	public string GetMoveCode(){
		return this.moveCode;
	}
	public int GetRankingInfoRank(int index){
		return this.rankingInfoRank [index];
	}
	public string GetRankingInfoNickname(int index){
		return this.rankingInfoNickname [index];
	}
	public string GetRankingInfoScore(int index){
		return this.rankingInfoScore [index];
	}
}
