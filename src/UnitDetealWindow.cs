/*
 * Fills a unit details panel with name, attack, level, gold, four equipped-armor icons and skill
 * plates, read from PlayerPrefs and GlobalParam. A purchase multiplier cycles 1, 10, 100 and is
 * saved under "playerLevelUpTime", with the skill plates rebuilt after each change. Four buttons
 * open the item window for armor slots 2 to 5, guarded by GlobalParam.WindowOpenFlg2.
 */
using UnityEngine;

public class UnitDetealWindow : MonoBehaviour {

	public SettingManerger setting;
	public UILabel goldLabel;
	public SkillListPlate[] skillPlate;
	public UILabel levelLabel;
	public UILabel buyCountLabel;
	public UIButton[] armerSprite;
	public UILabel UnitNameLabel;
	public UILabel ATKLabel;
	public ItemWindowControoler itemWindowControoler;

	// Use this for initialization
	void Start () {
		// A missing key reads as 0.
		GlobalParam.playerLevelUpTime = PlayerPrefs.GetInt("playerLevelUpTime");
		if(GlobalParam.langage == 0){
			buyCountLabel.text = "购买 x" + GlobalParam.playerLevelUpTime;
		}else{
			buyCountLabel.text = "购买 x" + GlobalParam.playerLevelUpTime;
		}
	}

  
	public void ShowUnitDetealWindow(){
		UnitNameLabel.text = PlayerPrefs.GetString("UnitName"+GlobalParam.playerDataIndex);
		ATKLabel.text = GlobalParam.NumChangeString(setting.playerControoler.ATK);
		if(GlobalParam.langage == 0){
			buyCountLabel.text = "购买 x" + GlobalParam.playerLevelUpTime;
		}else{
			buyCountLabel.text = "购买 x" + GlobalParam.playerLevelUpTime;
		}
		// The stored level counts from zero, so a stored 0 is shown as 1.
		levelLabel.text = (PlayerPrefs.GetInt("unitLevel"+GlobalParam.playerDataIndex) + 1).ToString();
		goldLabel.text = GlobalParam.NumChangeString(GlobalParam.haveGold);
		// i runs 2 to 5, matching keys QuipedArmer2_ to QuipedArmer5_ and icons 0 to 3. The sprite
		// number is column 0 plus (column 1 − 2) × 8: columns 3 and 4 give 3 + 16 = 19,
		// "armar_19".
		for(int i = 2;i < 6;i ++){
			armerSprite[i-2].normalSprite = "armar_" +  (ItemData.ArmarDatas[PlayerPrefs.GetInt("QuipedArmer" + i + "_" + GlobalParam.playerDataIndex),0] + ((ItemData.ArmarDatas[PlayerPrefs.GetInt("QuipedArmer" + i + "_" + GlobalParam.playerDataIndex),1] - 2) * 8));
		}

		InstanceSkillList();
	}

	public void InstanceSkillList(){
		// Reset before the plates run, so the badge reflects only this pass.
		GlobalParam.skillBage = 0;
		for(int i = 0;i < skillPlate.Length;i ++){
			// Null entries in the plate array are skipped.
			if(skillPlate[i] != null){
				skillPlate[i].InstancePlate();
			}
		}

		if(GlobalParam.skillBage > 0){
			setting.skillBage.gameObject.SetActive(true);
			setting.skillBage.text = GlobalParam.skillBage.ToString();
		}else{
			setting.skillBage.gameObject.SetActive(false);
		}
	}

	public void BuyCountButton(){
		setting.soundController.SoundPlay(0);
		// Values other than 1, 10 or 100, such as 0 from a missing key, fall through every case
		// and stay unchanged.
		switch(GlobalParam.playerLevelUpTime){
		case 1:
			GlobalParam.playerLevelUpTime = 10;
			break;
		case 10:
			GlobalParam.playerLevelUpTime = 100;
			break;
		case 100:
			GlobalParam.playerLevelUpTime = 1;
			break;
		}
		if(GlobalParam.langage == 0){
			buyCountLabel.text = "购买 x" + GlobalParam.playerLevelUpTime;
		}else{
			buyCountLabel.text = "购买 x" + GlobalParam.playerLevelUpTime;
		}

		InstanceSkillList();

		PlayerPrefs.SetInt("playerLevelUpTime",GlobalParam.playerLevelUpTime);
	}

	/// <summary>
	/// Each armor button passes its slot number (2 to 5, matching the QuipedArmer keys); the flag
	/// stops a second item window from opening.
	/// </summary>
	public void OpenArmer1Window(){
		if(!GlobalParam.WindowOpenFlg2){
			setting.soundController.SoundPlay(0);
			GlobalParam.WindowOpenFlg2 = true;
			itemWindowControoler.gameObject.SetActive(true);
			itemWindowControoler.GeneratePlate(2);
		}
	}

	public void OpenArmer2Window(){
		if(!GlobalParam.WindowOpenFlg2){
			setting.soundController.SoundPlay(0);
			GlobalParam.WindowOpenFlg2 = true;
			itemWindowControoler.gameObject.SetActive(true);
			itemWindowControoler.GeneratePlate(3);
		}
	}

	public void OpenArmer3Window(){
		if(!GlobalParam.WindowOpenFlg2){
			setting.soundController.SoundPlay(0);
			GlobalParam.WindowOpenFlg2 = true;
			itemWindowControoler.gameObject.SetActive(true);
			itemWindowControoler.GeneratePlate(4);
		}
	}

	public void OpenArmer4Window(){
		if(!GlobalParam.WindowOpenFlg2){
			setting.soundController.SoundPlay(0);
			GlobalParam.WindowOpenFlg2 = true;
			itemWindowControoler.gameObject.SetActive(true);
			itemWindowControoler.GeneratePlate(5);
		}
	}
}
