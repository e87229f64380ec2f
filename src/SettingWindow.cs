/*
 * Each button flips one stored PlayerPrefs value, plays sound 0, and rewrites all five ON/OFF
 * labels from the stored values. Only the enemy-attack and low-effect values are copied into
 * GlobalParam, and only by LoadSetting. The sleep mode and volume values are only stored here.
 */
using UnityEngine;

// 設定ウィンドウ：各設定はPlayerPrefsに保存し、次の起動時にLoadSettingで反映する
public class SettingWindow : MonoBehaviour {

	public SettingManerger setting;
	public UILabel sleepModeLabel;
	public UILabel enemyAttackLabel;
	public UILabel lowEffectLabel;
	public UILabel bgmLabel;
	public UILabel seLabel;

	public void LoadSetting(){
		// 0 = 敵が攻撃してくる
		GlobalParam.enemyAttackFlg = PlayerPrefs.GetInt("EnemyAttackFlg") == 0;
		GlobalParam.lowEffectFlg = PlayerPrefs.GetInt("LowEffectFlg") == 1;
		ShowLabel();
	}

	void ShowLabel(){
		sleepModeLabel.text = OnOffText(PlayerPrefs.GetInt("AppSleepMode") == 1);
		// The enemy-attack value is stored inverted, so a missing key reads as 0 and shows ON.
		enemyAttackLabel.text = OnOffText(PlayerPrefs.GetInt("EnemyAttackFlg") == 0);
		lowEffectLabel.text = OnOffText(PlayerPrefs.GetInt("LowEffectFlg") == 1);
		bgmLabel.text = OnOffText(PlayerPrefs.GetFloat("BGMVol") > 0);
		seLabel.text = OnOffText(PlayerPrefs.GetFloat("SEVol") > 0);
	}

	string OnOffText(bool flg){
		if(flg){
			return "ON";
		}
		return "OFF";
	}

	//画面を消さない
	public void SleepModeButton(){
		// 1 - value swaps 0 and 1, and a missing key reads as 0, so the first press stores 1.
		PlayerPrefs.SetInt("AppSleepMode", 1 - PlayerPrefs.GetInt("AppSleepMode"));
		Toggled();
	}

	public void EnemyAttackButton(){
		PlayerPrefs.SetInt("EnemyAttackFlg", 1 - PlayerPrefs.GetInt("EnemyAttackFlg"));
		Toggled();
	}

	public void LowEffectButton(){
		PlayerPrefs.SetInt("LowEffectFlg", 1 - PlayerPrefs.GetInt("LowEffectFlg"));
		Toggled();
	}

	public void BGMButton(){
		// Volume is stored as either 0 or 100, so any positive level, such as 40, is switched to
		// 0.
		PlayerPrefs.SetFloat("BGMVol", PlayerPrefs.GetFloat("BGMVol") > 0 ? 0 : 100);
		Toggled();
	}

	public void SEButton(){
		PlayerPrefs.SetFloat("SEVol", PlayerPrefs.GetFloat("SEVol") > 0 ? 0 : 100);
		Toggled();
	}

	void Toggled(){
		setting.soundController.SoundPlay(0);
		ShowLabel();
	}
}
