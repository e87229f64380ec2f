/*
 * The pooled gold object. Each time it is enabled it waits 0.5 s, adds gertGold to the saved gold,
 * shows tutorial text 1 once the gold covers the next level's cost, and returns itself to the
 * pool. It finds SettingManerger by the "Setting" tag when it wakes.
 */
using UnityEngine;

// プールのゴールドオブジェクト：少し後に所持金へ加算してプールへ戻る
public class GetGold : MonoBehaviour {

	public double gertGold;
	private SettingManerger setting;

	void Awake () {
		setting = GameObject.FindWithTag("Setting").GetComponent<SettingManerger>();
	}

	void OnEnable () {
		Invoke("AddGold",0.5f);
	}

	void AddGold(){
		GlobalParam.haveGold += gertGold;
		PlayerPrefs.SetString("HaveGold",GlobalParam.haveGold.ToString());
		gertGold = 0;

		//初めてレベルアップできる金額になったらメニューのチュートリアル
		if(PlayerPrefs.GetInt("TrainingTyutorealFlg0") != 0 && PlayerPrefs.GetInt("TrainingTyutorealFlg1") < 2 && !GlobalParam.WindowOpenFlg){
			int LV = PlayerPrefs.GetInt("unitLevel" + GlobalParam.playerDataIndex) + 1;
			double needGold = setting.Floor(setting.Pow(LV, 3) / 90d + LV);
			needGold -= needGold * (GlobalParam.abirtyBunas[23] / 100d);
			if(GlobalParam.haveGold >= needGold){
				PlayerPrefs.SetInt("TrainingTyutorealFlg1",2);
				setting.tyutorealControoler.CallShowText(1);
			}
		}
		setting.Pool.ObjDestroy3(gameObject);
	}
}
