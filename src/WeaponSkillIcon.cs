/*
 * Marks one skill icon as unlocked or locked by comparing column 3 of its WeaponSkillDatas row
 * with the stored weapon level, dimming locked icons. Example: column 3 = 10 unlocks at stored
 * level 10.
 */
using UnityEngine;

public class WeaponSkillIcon : MonoBehaviour {
		
	public UILabel unlockLavel;
	public UISprite icon;
	public WeaponWindow weaponWindow;//呼び元
	public int skillID;

	public void InstancePlate () {
		
		//ウィンドウの初期化。呼ばれるたびに開放レベルを確認し表示を決める。

		if(ItemData.WeaponSkillDatas [skillID,3]<=PlayerPrefs.GetInt("WeapnLevel"+GlobalParam.playerDataIndex)){
			//武器レベルが解放レベル以上の時
			unlockLavel.gameObject.SetActive(false);
			icon.color = weaponWindow.setting.ButtonEnableColor;
		}else{
			unlockLavel.gameObject.SetActive(true);
			// The tag shows the weapon level the skill needs.
			unlockLavel.text = "Lv.\n"+ItemData.WeaponSkillDatas [skillID,3];
			icon.color = weaponWindow.setting.ButtonDisEnableColor;
		}

	}

}
