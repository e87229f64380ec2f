/*
 * One spell button. CheckMagicDo enables it only when current MP covers the reduced cost and no
 * cooldown is running, and a click goes to MagicControoler unless the menu is open. StartRetyage
 * disables the button and starts Retyage. Retyage lowers GlobalParam.magicRetyageTime by 0.1 every
 * 0.1 s, and at zero it clears the flag and the PlayerPrefs key and rechecks the button.
 */
using UnityEngine;
using System.Collections;

public class MagicIcon : MonoBehaviour {
	public UISprite icon;
	public UIButton button;
	public int ID;//魔法ID
	public MagicControoler magicControoler;
	public UILabel MPLabel;
	private bool retyageFlg;//魔法使用再使用待ち時間が発生しているかどうかのフラグ(魔法使用後はtrueになる)
	public UILabel retyageLabel;//魔法使用再使用待ち時間のラベル
	private float retyageAddTime = 0.1f;//魔法使用再使用待ち時間減剰間隔

	/// <summary>
	/// 魔法使用可能かどうかチェックしてボタンに使用可能カラー変更を適用させる。
	/// </summary>
	public void CheckMagicDo(){
		// The cast truncates, so a cost of 25 with a 10 percent bonus gives 22.5, shown as 22.
		int MP = (int)(SkillData.MagicDatas[ID,1] * (1f - GlobalParam.abirtyBunas[1] / 100f));
		if(MP < 1)MP = 1;
		if(GlobalParam.nowMP >= MP && !retyageFlg){
			button.defaultColor = magicControoler.setting.ButtonEnableColor;
			button.enabled = true;
		}else{
			button.defaultColor = magicControoler.setting.ButtonDisEnableColor;
			button.enabled = false;
		}
		MPLabel.text = MP.ToString();
		button.normalSprite = "magic" + ID;
	}

	public void DoMagic(){
		if(!GlobalParam.openMenuButtonFlg){
			magicControoler.DoMagic(ID);
		}
	}

	public void StartRetyage(){
		button.defaultColor = magicControoler.setting.ButtonDisEnableColor;
		button.enabled = false;
		retyageFlg = true;
		if(!PlayerPrefs.HasKey("MagicRetyageTime" + ID)){ 
			//保存データがない⇒魔法使用後の初回ならば
			GlobalParam.magicRetyageTime[ID] = SkillData.MagicDatas[ID,2];
			PlayerPrefs.SetString("MagicRetyageTime" + ID,magicControoler.GetNowTime().ToString());
		}else{ 
			//保存データがある⇒魔法使用後二回目以降ならば
			long time = magicControoler.GetRetyageTime(ID);
			// When resuming from a saved start, a 30 s cooldown with 12 s elapsed has 18 s left.
			GlobalParam.magicRetyageTime[ID] = SkillData.MagicDatas[ID,2] - time;
		}
		retyageLabel.gameObject.SetActive(true);
		// A countdown already running (a later cast reopens the window) is restarted, not doubled.
		StopCoroutine("Retyage");
		StartCoroutine("Retyage");
	}

	IEnumerator Retyage(){//魔法使用で使ったパラメータを0秒になるまで待つ
		while(true){
			GlobalParam.magicRetyageTime[ID] -= retyageAddTime;
			retyageLabel.text = GlobalParam.magicRetyageTime[ID].ToString("F1");
			if(GlobalParam.magicRetyageTime[ID] <= 0){
				StopCoroutine("Retyage");
				retyageFlg = false;
				retyageLabel.gameObject.SetActive(false);
				// Without this key, the next StartRetyage counts as a fresh cast.
				PlayerPrefs.DeleteKey("MagicRetyageTime" + ID);
				CheckMagicDo();
			}
			yield return new WaitForSeconds(retyageAddTime);
		}
	}
}
