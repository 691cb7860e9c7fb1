/*
 * Plays sound effects and character voices by key. Each clip is loaded from Resources on first use
 * and then cached. The constructor fixes which keys exist. playSE is the entry point: in the Home
 * scene it first sends the dialogue line for a voice key to HomeCtrl, then checks the SystemCtrl
 * sound setting, loads the clip, and builds the player object on its first call. After that it
 * either swaps the clip into the voice source or layers it as a one-shot. stopSE, isPlaying,
 * GetSeName and GetTime all read or reset that shared player state, and all but GetTime return
 * empty results before the first successful playSE.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundPlayer
{
	public static SoundPlayer instance { get { return Singleton<SoundPlayer>.instance; } }
	/// <summary>
	/// Created by the first playSE that gets past the sound and key checks; the lazy setup tests
	/// this for null.
	/// </summary>
	private GameObject soundPlayerObj = null;
	/// <summary>
	/// AudioSource added to soundPlayerObj; every clip that is not a Home voice goes through its
	/// PlayOneShot.
	/// </summary>
	private AudioSource audioSource;
	/// <summary>
	/// Looked up by the name SoundPlayer, so it is whichever active object of that name
	/// GameObject.Find returns, which can be one already in the scene rather than the one just
	/// created.
	/// </summary>
	private GameObject objSoundPlayer;
	/// <summary>
	/// Source used by isPlaying, GetTime and the early return in stopSE.
	/// </summary>
	private AudioSource audioSrc;
	/// <summary>
	/// Last clip assigned as a Home voice; GetSeName reads its name.
	/// </summary>
	private AudioClip audioClp;

	/// <summary>
	/// Maps each key to its resource path and its cached clip; only keys added by the constructor
	/// can be played.
	/// </summary>
	private Dictionary<string,AudioClipInfo> audioClips = new Dictionary<string,AudioClipInfo>();
	/// <summary>
	/// clip stays null until playSE first needs it.
	/// </summary>
	private class AudioClipInfo{
		public string resourceName;
		public string name;
		public AudioClip clip;
		public AudioClipInfo(string resourceName,string name){
			this.resourceName = resourceName;
			this.name = name;
		}
	}
	
	public SoundPlayer(){
		string keyname;
		keyname = string.Empty;
		// Builds 13 effect keys, zero-padded to two digits: count 5 gives se_cl02_05 and count 12
		// gives se_cl02_12. The key doubles as the resource path.
		for (int count=0; count<13; count++) {
			keyname = "se_cl02_";
			if(count < 10){
				keyname += "0";
			}
			keyname += count;
			audioClips.Add (keyname, new AudioClipInfo (keyname, keyname));
		}
		// count never drops below 10 here, so no padding applies: 20 gives se_cl02_20 and 28 gives
		// se_cl02_28. Dictionary.Add throws on a repeated key, and none of the three ranges
		// overlap.
		for (int count=20; count<29; count++) {
			keyname = "se_cl02_";
			if(count < 10){
				keyname += "0";
			}
			keyname += count;
			audioClips.Add (keyname, new AudioClipInfo (keyname, keyname));
		}
		// 89 voice keys, a_01 to a_89; count 7 gives a_07.
		for (int count=1; count<90; count++) {
			keyname = "a_";
			if(count < 10){
				keyname += "0";
			}
			keyname += count;
			audioClips.Add (keyname, new AudioClipInfo (keyname, keyname));
		}
	}
	/// <summary>
	/// Stops both sources and blanks their clips' names. It returns at once while audioSrc is null,
	/// which is the state before any playback created the player.
	/// </summary>
	public void stopSE(){
		if (this.audioSrc == null) {
			return;
		}
		
		this.audioSrc.Stop ();
		if (this.audioSrc.clip != null) {
			this.audioSrc.clip.name = string.Empty;
		}
		this.audioSource.Stop ();
		if (this.audioSource.clip != null) {
			this.audioSource.clip.name = string.Empty;
		}
	}
	public bool playSE(string seName){
		// The dialogue line is set before the sound checks below, so it still shows when sound is
		// disabled; keys a_74 to a_89 get no line.
		if (Application.loadedLevelName == "Home") {
			GameObject obj;
			obj = GameObject.Find ("HomeCtrl");
			HomeCtrl homeCtrl = obj.GetComponent<HomeCtrl> ();
			if (seName == "a_01"){homeCtrl.SetTalkMsg("ひっ！　なに、なんなの？　急に部屋に入ってくるなんて！");
			}else if (seName == "a_02"){homeCtrl.SetTalkMsg("また来たの？　はあ…うっとうしい部屋の隅から一歩も動かないでよ 動いたら即通報だから");
			}else if (seName == "a_03"){homeCtrl.SetTalkMsg("ああ、来たの いつもよく飽きないわね　その辺でゆっくりしてれば？　勉強の邪魔はしないでよね");
			}else if (seName == "a_04"){homeCtrl.SetTalkMsg("あなたの声って、聞いてるだけでイライラするわね");
			}else if (seName == "a_05"){homeCtrl.SetTalkMsg("気が散るから黙ってて 二度と喋りかけないで");
			}else if (seName == "a_06"){homeCtrl.SetTalkMsg("それって褒めてるつもりなの？　それともバカにしてるの？　それともあなたバカなの？");
			}else if (seName == "a_07"){homeCtrl.SetTalkMsg("ああ、はいはい 気持ち悪いから近づいてこないで");
			}else if (seName == "a_08"){homeCtrl.SetTalkMsg("べ、別に褒められたって嬉しくなんてないんだからね！…なんて言うとでも思ってるんでしょ 気が散るから静かにしてて");
			}else if (seName == "a_09"){homeCtrl.SetTalkMsg("気持ち悪い顔を向けないで 吐き気がするわ");
			}else if (seName == "a_10"){homeCtrl.SetTalkMsg("話しかけないのが私のためだって理解できない？");
			}else if (seName == "a_11"){homeCtrl.SetTalkMsg("今とっても勉強が捗ってるの 叩き出されたくなかったら一言も喋らないで 呼吸もしないで");
			}else if (seName == "a_12"){homeCtrl.SetTalkMsg("ちょっと、近づかないでよ 頭が悪くなりそうだわ");
			}else if (seName == "a_13"){homeCtrl.SetTalkMsg("ああもう チラチラ見てないで、言いたいことがあるなら言いなさいよ");
			}else if (seName == "a_14"){homeCtrl.SetTalkMsg("あなたって息が臭そうね 気持ち悪いから口を開かないで");
			}else if (seName == "a_15"){homeCtrl.SetTalkMsg("きゃっ！　ああ、ビックリした…変態が近づいてきたのかと思った 集中してるんだから、邪魔しないで");
			}else if (seName == "a_16"){homeCtrl.SetTalkMsg("ああもう、うっとうしい なに考えてるか忘れちゃったじゃない");
			}else if (seName == "a_17"){homeCtrl.SetTalkMsg("ふん 勉強なんて一人でできるんだから あなたの存在意義ってなんなのかしらね");
			}else if (seName == "a_18"){homeCtrl.SetTalkMsg("…たまには勉強教えなさいよ 家庭教師なんでしょ、あなた");
			}else if (seName == "a_19"){homeCtrl.SetTalkMsg("勉強の邪魔をする家庭教師ってなんなの？　死ねば？");
			}else if (seName == "a_20"){homeCtrl.SetTalkMsg("ああもう！　なんで邪魔するのよ、この無能！");
			}else if (seName == "a_21"){homeCtrl.SetTalkMsg("…なに？　叩き出されたいの？　次やったら容赦しないわよ");
			}else if (seName == "a_22"){homeCtrl.SetTalkMsg("あなたって本当に、私を苛立たせるのが上手ね この人間クズ");
			}else if (seName == "a_23"){homeCtrl.SetTalkMsg("…かまって欲しいの？　後でね 今は集中してるから");
			}else if (seName == "a_24"){homeCtrl.SetTalkMsg("うるさい！　家庭教師ごっこしたいならよそでやりなさいよ");
			}else if (seName == "a_25"){homeCtrl.SetTalkMsg("…なんで私、叱られたの？　納得いく説明をしてちょうだい 返答次第ではただじゃおかないわよ");
			}else if (seName == "a_26"){homeCtrl.SetTalkMsg("私は真面目に勉強してるんだけど 遊んでるように見える？　まともな判断力もない無能は今すぐ消えてちょうだい");
			}else if (seName == "a_27"){homeCtrl.SetTalkMsg("あなたって…思ってたよりずっと不細工ね しかも無能なんて、救いがないわ");
			}else if (seName == "a_28"){homeCtrl.SetTalkMsg("はいはい、うるさい もうすぐ終わるからちょっと待ってて");
			}else if (seName == "a_29"){homeCtrl.SetTalkMsg("…は？　なんのつもり？　ふざけてる暇があるなら家に帰って毒でも飲んでて");
			}else if (seName == "a_30"){homeCtrl.SetTalkMsg("…ゴミはゴミ箱へ いい言葉よね ゴミ箱かぶって静かにしてなさい");
			}else if (seName == "a_31"){homeCtrl.SetTalkMsg("３秒あげる 足りない頭を使って精一杯の謝罪をしなさい 私が満足しなかったらクビだからね");
			}else if (seName == "a_32"){homeCtrl.SetTalkMsg("…まさか、私の足を引っ張って無能の世界に引きずり込もうとしてるの？無駄よ 私とあなたじゃ出来が違うもの");
			}else if (seName == "a_33"){homeCtrl.SetTalkMsg("ああもう どうして黙っていられないの 困った人だわ…");
			}else if (seName == "a_34"){homeCtrl.SetTalkMsg("…あなたみたいな変質者に家庭教師づらされると、すごく不快ね");
			}else if (seName == "a_35"){homeCtrl.SetTalkMsg("そのおかしな顔でまともなこと言うと、なんだかギャグみたいね");
			}else if (seName == "a_36"){homeCtrl.SetTalkMsg("少しくらい息抜きしたっていいじゃない あなたが部屋にいると不快で不快で息が詰まりそうなんだもの");
			}else if (seName == "a_37"){homeCtrl.SetTalkMsg("私を非難する前に、自分の無能さを悔いなさい");
			}else if (seName == "a_38"){homeCtrl.SetTalkMsg("この漫画より面白いこと言ってみて そしたら真面目に勉強するわ ま、あなたのユーモアじゃ到底無理だろうけど");
			}else if (seName == "a_39"){homeCtrl.SetTalkMsg("ちょっと待って 変質者の撃退方法を調べてるところだから");
			}else if (seName == "a_40"){homeCtrl.SetTalkMsg("うわ…すごく屈辱的だわ 変質者に叱られるなんて");
			}else if (seName == "a_41"){homeCtrl.SetTalkMsg("勉強したくても、変態にジロジロ見られてて集中できないのよ");
			}else if (seName == "a_42"){homeCtrl.SetTalkMsg("暇そうにしてるあなたに仕事させてあげてるの 感謝しなさい");
			}else if (seName == "a_43"){homeCtrl.SetTalkMsg("んー…今いいところだから、もうちょっとだけ いいでしょ？");
			}else if (seName == "a_44"){homeCtrl.SetTalkMsg("変態のくせにまともなことを言わないでよ 片腹痛いわ");
			}else if (seName == "a_45"){homeCtrl.SetTalkMsg("…あなたの顔って、この漫画に出てくる怪物みたいだわ ふふふ");
			}else if (seName == "a_46"){homeCtrl.SetTalkMsg("はあ…その不快な声をかけられるくらいなら、大人しく勉強した方がマシね");
			}else if (seName == "a_47"){homeCtrl.SetTalkMsg("今やろうと思ってたの いい気にならないでよね、肩書きだけの家庭教師のくせに！");
			}else if (seName == "a_48"){homeCtrl.SetTalkMsg("うーん…仕方ないわね 勉強すればいいんでしょ");
			}else if (seName == "a_49"){homeCtrl.SetTalkMsg("…あなたが部屋にいると、どんな本もつまらなく思えてくるわ　あ～あ、勉強でもしようかしら");
			}else if (seName == "a_50"){homeCtrl.SetTalkMsg("えっ…どうして褒めるの？　そういうワケが分からないこと、本当にやめてちょうだい 心底気持ち悪いわ");
			}else if (seName == "a_51"){homeCtrl.SetTalkMsg("…勉強させるのが家庭教師の仕事じゃないの？　本当に役立たずね");
			}else if (seName == "a_52"){homeCtrl.SetTalkMsg("褒められるいわれもないし、褒められても嬉しくないし、どうしようもないわね、あなたって");
			}else if (seName == "a_53"){homeCtrl.SetTalkMsg("なによ もう少ししたら勉強するから 妙な行動しないでよね");
			}else if (seName == "a_54"){homeCtrl.SetTalkMsg("どういう心境で私を褒めたの？　詳しく説明してくれるかしら あ、やっぱりいいわ 変質者の気持ちなんて分かりたくないから");
			}else if (seName == "a_55"){homeCtrl.SetTalkMsg("ニヤニヤしないで あなたの笑顔って直視に耐えないから 勉強するから、こっち壁の方を向いてなさい");
			}else if (seName == "a_56"){homeCtrl.SetTalkMsg("褒めて伸ばす作戦のつもり？浅はかね あなたに喋りかけられた時点でやる気なんてなくなるのよ");
			}else if (seName == "a_57"){homeCtrl.SetTalkMsg("無能に褒められるのって、自分も同じレベルに引き下げられた気がしてすっごく不快だわ");
			}else if (seName == "a_58"){homeCtrl.SetTalkMsg("…褒めたってなにも出ないわよ ああもう、ジロジロ見ないで");
			}else if (seName == "a_59"){homeCtrl.SetTalkMsg("これは褒める状況なの？　やっぱり変質者って何を考えてるのかさっぱりだわ");
			}else if (seName == "a_60"){homeCtrl.SetTalkMsg("…なにを目論んでるの？　それとも褒めると叱るの違いも分からない無能なだけ？");
			}else if (seName == "a_61"){homeCtrl.SetTalkMsg("意味もなく褒められるのって、バカにされてるのと同じに感じるわね 本っ当に不愉快 今すぐ目の前から消えてちょうだい");
			}else if (seName == "a_62"){homeCtrl.SetTalkMsg("気色の悪い猫撫で声を出さないで 不快感で卒倒しそうだわ");
			}else if (seName == "a_63"){homeCtrl.SetTalkMsg("勉強して欲しいの？　だったらもう少し心をこめてお願いしてちょうだい");
			}else if (seName == "a_64"){homeCtrl.SetTalkMsg("ひぃっ！？　本性あらわしたわね、この変質者！");
			}else if (seName == "a_65"){homeCtrl.SetTalkMsg("きゃあっ…ねぇ、わざと触ったの？ そうよね？ 警察にいきましょうか");
			}else if (seName == "a_66"){homeCtrl.SetTalkMsg("…うう 社会科見学でもしてくる？ 行き先は刑務所の中ね");
			}else if (seName == "a_67"){homeCtrl.SetTalkMsg("この変態！ 変態！ 変態！ 気安く触らないでよっ！");
			}else if (seName == "a_68"){homeCtrl.SetTalkMsg("ねえ、誰にでもこういうことしてるの？他の人にやったらきっと捕まるから、やめておいた方がいいわよ");
			}else if (seName == "a_69"){homeCtrl.SetTalkMsg("…なにジロジロ見てるのよ 気持ち悪いから、こっち向かないで");
			}else if (seName == "a_70"){homeCtrl.SetTalkMsg("黙って見つめられるのって、すごいストレスだわ でも喋って欲しくもないし…今すぐ消えてくれないかしら");
			}else if (seName == "a_71"){homeCtrl.SetTalkMsg("黙って座ってるだけでいいなんて、楽な仕事なのね家庭教師って私からすると、ただの給料ドロボウの変態にしか見えないけど");
			}else if (seName == "a_72"){homeCtrl.SetTalkMsg("バーカバーカ…あ、起きてたの？ なんでもないの、気にしないで");
			}else if (seName == "a_73"){homeCtrl.SetTalkMsg("ねえ、なんとか言いなさいよ 黙ったままって、なんだか気まずいわ");
			}
		}
		// Any positive sound setting turns playback off; false tells the caller nothing played.
		if (Singleton<SystemCtrl>.instance.GetConfigDisableSound() > 0) {
			return false;
		}
		// An unknown key returns false instead of throwing at the dictionary lookup.
		if (!audioClips.ContainsKey (seName)) {
			return false;
		}
		AudioClipInfo info = audioClips[seName];
		// The loaded clip is stored in the entry, so each resource is loaded at most once.
		if (null == info.clip) {
			info.clip = (AudioClip)Resources.Load( info.resourceName );
		}
		// The player is set up once, only after a clip is known to be needed.
		if (this.soundPlayerObj == null) {
			this.soundPlayerObj = new GameObject ("SoundPlayer");
			this.audioSource = this.soundPlayerObj.AddComponent<AudioSource>();
			this.objSoundPlayer = GameObject.Find ("SoundPlayer");
			this.audioSrc = this.objSoundPlayer.GetComponent<AudioSource> ();
		}
		// In Home, voice keys replace the clip on the named source, so a new voice cuts off the
		// previous one. se_cl02_ keys never contain a_, so they always take the one-shot path.
		if (seName.Contains("a_") && Application.loadedLevelName == "Home") {
			GameObject soundObj = GameObject.Find ("SoundPlayer");
			AudioSource source = soundObj.GetComponent<AudioSource>();
			// Naming the clip after its key lets GetSeName report the current voice until stopSE
			// blanks it.
			info.clip.name = info.resourceName;
			source.clip = info.clip;
			// Turning the source off and on restarts it; with play-on-awake set, the default for
			// an added AudioSource, this starts the new clip without a Play call.
			source.enabled = false;
			source.enabled = true;
			this.audioClp = source.clip;
		} else {
			// PlayOneShot leaves the source's clip untouched, so effects overlap each other and
			// any running voice.
			this.audioSource.PlayOneShot(info.clip);
		}
		return true;
	}
	/// <summary>
	/// Reports only the named source, which carries the Home voices.
	/// </summary>
	public bool isPlaying(){
		if (this.audioSrc == null) {
			return false;
		}
		return this.audioSrc.isPlaying;
	}
	/// <summary>
	/// Returns the name of the last Home voice clip; stopSE blanks the clip name, so this is
	/// empty after a stop until the next voice.
	/// </summary>
	public string GetSeName(){
		// Null until a Home voice has been assigned.
		if (this.audioClp == null) {
			return string.Empty;
		}
		return this.audioClp.name;
	}
	/// <summary>
	/// Playback position in seconds of the named source; audioSrc is set only by playSE, so that
	/// must run first.
	/// </summary>
	public float GetTime(){
		return this.audioSrc.time;
	}
}
