/*
 * One icon in the player skill grid: it shows level over cap when the skill is owned and is dimmed
 * when locked. Pressing it asks PlayerSkillWindow to open the detail window.
 */
using UnityEngine;

public class PlayerSkillIcon : MonoBehaviour {

		public UISprite icon;
		public int ID;
		public UIButton button;
	public SettingManerger setting;
	public UILabel levelLavel;
	
		public void ShowIcon ()
		{

			icon.spriteName="abrity_"+SkillData.PlayerSuperSkillDatas[ID,4];
		
			if (PlayerPrefs.HasKey ("PlayerSkill" + ID)) {
					levelLavel.gameObject.SetActive (true);
					levelLavel.text = PlayerPrefs.GetInt ("PlayerSkill" + ID) + "/" + SkillData.PlayerSuperSkillDatas [ID, 7];
			} else {
				levelLavel.gameObject.SetActive(false);
			}

			// Skill 0 is always lit. Other skills stay dim until GiftMissonProgress8 reaches
			// column 0 and the prerequisite in column 1 is owned. Only colours change here; the
			// detail window decides what can be bought.
			if (ID == 0) {
				button.defaultColor = setting.ButtonEnableColor;
				icon.color=setting.ButtonEnableColor;
			} else {
				
					if (SkillData.PlayerSuperSkillDatas [ID, 0] > PlayerPrefs.GetInt ("GiftMissonProgress8") || !PlayerPrefs.HasKey ("PlayerSkill" + SkillData.PlayerSuperSkillDatas [ID, 1])) {
						button.defaultColor = setting.ButtonDisEnableColor;
						icon.color=setting.ButtonDisEnableColor;
					} else {
						button.defaultColor = setting.ButtonEnableColor;
						icon.color=setting.ButtonEnableColor;
					}
			}
		}

		public void SkillOpenButton ()
		{
				if (!GlobalParam.WindowOpenFlg2) {
						setting.playerSkillWindow.SkillOpenButton (ID);
				}
		}



}
