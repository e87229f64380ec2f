/*
 * Runs the magic window. ShowMagicWindow shows a slotted, tweened icon for each unlocked spell and
 * refreshes the MP text and ring. Casts arrive through DoMagic, which passes them to
 * playerControoler only when MP covers the reduced cost. Cooldown start times are kept in
 * PlayerPrefs as tick strings: GetNowTime supplies them and GetRetyageTime turns them into elapsed
 * seconds.
 */
using UnityEngine;

public class MagicControoler : MonoBehaviour {
	public SettingManerger setting;
	public UILabel MPlabel;
	public MagicIcon[] magicIcon;//アクティブな魔法アイコン
	public UISprite MpRing;

	private float baseY;

	void Start () {
		// Start must run before ShowMagicIcon, because ShowMagicIcon overwrites the tween targets
		// that baseY is read from.
		baseY = magicIcon[0].GetComponent<TweenPosition>().to.y;
	}

	public void ShowMagicWindow(){
		ShowMagicIcon();
		ShowMPBar();
	}

	//アクティブ魔法のアイコンを生成して出現モーションを再生する
	public void ShowMagicIcon(){ 
		int shownCount = 0;
		for(int i = 0;i < magicIcon.Length;i++){
			// Icon index i is also the row in SkillData.MagicDatas.
			if(PlayerPrefs.HasKey("Abirty" + SkillData.MagicDatas[i,0])){
				magicIcon[i].gameObject.SetActive(true);//アクティブになっている魔法アイコンのみオブジェをアクティブに
				magicIcon[i].CheckMagicDo();
				// Only unlocked spells take a slot, so shownCount counts shown icons and leaves no gaps:
				// the third unlocked spell ends at baseY + 220.
				magicIcon[i].GetComponent<TweenPosition>().to = new Vector3(magicIcon[i].GetComponent<TweenPosition>().to.x,baseY + (shownCount * 110),magicIcon[i].GetComponent<TweenPosition>().to.z);
				magicIcon[i].GetComponent<TweenPosition>().PlayForward();
				shownCount++;
				if(PlayerPrefs.HasKey("MagicRetyageTime" + magicIcon[i].ID)){//再使用待ち時間の途中ならそこから再使用起動カウントスタート
					magicIcon[i].StartRetyage();
				}
			}
		}
	}

	//魔法のMPバーを更新
	public void ShowMPBar(){
		MPlabel.text = ((int)GlobalParam.nowMP).ToString() + "/" + ((int)GlobalParam.MaxMP).ToString();
		MpRing.fillAmount = GlobalParam.nowMP / GlobalParam.MaxMP;
		if(setting.gameControoler.magicWindowOpenFlg){
			for(int i = 0; i < magicIcon.Length;i++){
				if(PlayerPrefs.HasKey("Abirty" + SkillData.MagicDatas[i,0])){
					magicIcon[i].CheckMagicDo();//魔法使用可能かどうかチェック
				}
			}
		}
	}

	//魔法を実行する
	public void DoMagic(int ID){
		// A cost of 30 with a 20 percent bonus gives 30 × 0.8 = 24, and any cost under 1 becomes
		// 1.
		float MP = SkillData.MagicDatas[ID,1] * (1f - GlobalParam.abirtyBunas[1] / 100f);
		if(MP < 1)MP = 1;
		if(GlobalParam.nowMP >= MP){
			//MPが要求値以上なら魔法実行
			setting.playerControoler.DoMagic(ID);
		}
	}

	/// <summary>
	/// 魔法を使用してからの経過秒数を取得する。
	/// </summary>
	/// <returns>経過秒数</returns>
	/// <param name="ID">魔法ID</param>
	public long GetRetyageTime(int ID){
		long SaveTime = System.Convert.ToInt64(PlayerPrefs.GetString("MagicRetyageTime" + ID));
		//プレイヤーが魔法を使用してからの経過時間を計算する。 
		long retyageTime = (System.DateTime.Now.Ticks - SaveTime)/10000000;
		return retyageTime;
	}

	/// <summary>
	/// プレイヤーが魔法を使用した時の時間を取得する。
	/// </summary>
	/// <returns>The now time.</returns>
	public long GetNowTime(){
		return System.DateTime.Now.Ticks;
	}
}
