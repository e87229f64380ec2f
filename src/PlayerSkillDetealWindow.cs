/*
 * Detail popup for one player skill: it shows the icon, current power, the next upgrade's effect,
 * the point cost and an unlock or upgrade button. ShowWindow recomputes everything from row ID of
 * SkillData.PlayerSuperSkillDatas and from the PlayerSkill level key, whose presence means the
 * skill is owned. UnLockButton spends points, raises the level, plays an effect and redraws after
 * 1.5 s. EffFlg blocks closing and buying during that delay. Closing clears
 * GlobalParam.WindowOpenFlg2, which PlayerSkillWindow sets on opening.
 */
using UnityEngine;

public class PlayerSkillDetealWindow : MonoBehaviour {

	public SettingManerger setting;
	public UISprite icon;
	public UILabel skillName;
	public UILabel skillText;
	public UILabel upGreadTitle;
	public UILabel upGreadText;
	public UILabel skillPoint;
	public UILabel needSkillPoint;
	public UILabel buttonText;
	public UIButton button;
	
	int ID;
	int needPoint;

	bool EffFlg=false;
	public UILabel upGreadEffLabel;

	public void ShowWindow (int _ID)
	{
		ID = _ID;

		//次に必要なポイント
		if (PlayerPrefs.HasKey ("PlayerSkill" + ID)) {
			// The cost grows linearly with level: base column 2 plus column 3 per level owned.
			// Example: base 5, step 2 and level 3 give 11.
			needPoint = SkillData.PlayerSuperSkillDatas [ID, 2] + SkillData.PlayerSuperSkillDatas [ID, 3] * PlayerPrefs.GetInt ("PlayerSkill" + ID);
		} else {
			needPoint = SkillData.PlayerSuperSkillDatas [ID, 2];
		}

		//アイコン
		icon.spriteName = "abrity_" + SkillData.PlayerSuperSkillDatas [ID, 4];


		//スキルの力
		int skillPower = SkillData.PlayerSuperSkillDatas [ID, 5];
		if (PlayerPrefs.HasKey ("PlayerSkill" + ID)) {//スキルを持っていれば増える
			
			// When column 6 is zero, power is column 5 times the level, so 4 at level 3 gives 12.
			// Otherwise getAvarageNum over columns 5 and 6 is added to the base.
			if (SkillData.PlayerSuperSkillDatas [ID, 6] == 0) {//終わりが0だったら常に一定値増加
				skillPower = SkillData.PlayerSuperSkillDatas [ID, 5] * PlayerPrefs.GetInt ("PlayerSkill" + ID);	
			} else {//0以外だったら途中まで上昇
				skillPower += (int)GlobalParam.getAvarageNum (SkillData.PlayerSuperSkillDatas [ID, 5], SkillData.PlayerSuperSkillDatas [ID, 6], PlayerPrefs.GetInt ("PlayerSkill" + ID));
			}

			Debug.Log (SkillData.PlayerSuperSkillDatas [ID, 5] + " + " + SkillData.PlayerSuperSkillDatas [ID, 6] + " + " + PlayerPrefs.GetInt ("PlayerSkill" + ID) + " + " + GlobalParam.getAvarageNum (SkillData.PlayerSuperSkillDatas [ID, 5], SkillData.PlayerSuperSkillDatas [ID, 6], PlayerPrefs.GetInt ("PlayerSkill" + ID)));
		}



		//ボタンの各ラベルの中身
		bool EnableFlg = false;

		// Requires enough points and either skill 0, which skips the prerequisite check, or
		// ownership of the prerequisite skill named in column 1.
		if ((needPoint <= PlayerPrefs.GetInt ("PlayerSkillPoint") && ID == 0) || (needPoint <= PlayerPrefs.GetInt ("PlayerSkillPoint") && PlayerPrefs.HasKey ("PlayerSkill" + SkillData.PlayerSuperSkillDatas [ID, 1]))) {
				EnableFlg = true;
		}
	
		string[] text = new string[8]; 


		// Power after one more level. Linear skills add column 5 again, so 12 becomes 16 in the
		// example above; other skills add the change in getAvarageNum from this level to the next.
		int UpgreadPoint = 0;
		if (SkillData.PlayerSuperSkillDatas [ID, 6] == 0) {
			UpgreadPoint = skillPower + SkillData.PlayerSuperSkillDatas [ID, 5];			
		} else {
			UpgreadPoint = (int)(skillPower + GlobalParam.getAvarageNum (SkillData.PlayerSuperSkillDatas [ID, 5], SkillData.PlayerSuperSkillDatas [ID, 6], PlayerPrefs.GetInt ("PlayerSkill" + ID) + 1) - GlobalParam.getAvarageNum (SkillData.PlayerSuperSkillDatas [ID, 5], SkillData.PlayerSuperSkillDatas [ID, 6], PlayerPrefs.GetInt ("PlayerSkill" + ID)));

		}
	

		if (GlobalParam.langage == 0) {
						skillName.text = SkillData.PlayerSuperSkillNameJP [ID];

						if (PlayerPrefs.HasKey ("PlayerSkill" + ID)) {
								skillName.text += " Lv." + PlayerPrefs.GetInt ("PlayerSkill" + ID);		
						}

						text [0] = "下一项升级";
						text [1] = "你不能再升级了";
						text [2] = "你不能再升级了";
						text [3] = AbirtyText.BuildAbirtyText (SkillData.PlayerSuperSkillDatas [ID, 4], UpgreadPoint);
						text [4] = "升级";
						text [5] = "该地图可用 " + SkillData.PlayerSuperSkillDatas [ID, 0] + "";
						text [6] = "解锁";
		
				}else {
			
						skillName.text = SkillData.PlayerSuperSkillNameEN [ID];

						if (PlayerPrefs.HasKey ("PlayerSkill" + ID)) {
							skillName.text += " Lv." + PlayerPrefs.GetInt ("PlayerSkill" + ID);		
						}
			
						text [0] = "下一项升级";
						text [1] = "你不能再升级了";
						text [2] = "你不能再升级了";
						text [3] = AbirtyText.BuildAbirtyText (SkillData.PlayerSuperSkillDatas [ID, 4], UpgreadPoint);
						text [4] = "升级";						
						text [5] = "该地图可用 " + SkillData.PlayerSuperSkillDatas [ID, 0];	
						text [6] = "解锁";
				}
				
	
			//スキルを持っているかどうか
			button.enabled = false;//ボタンを無効化		
			button.defaultColor = setting.ButtonDisEnableColor;
				if (PlayerPrefs.HasKey ("PlayerSkill" + ID)) {//スキルを持っていたらアップグレードボタン
			
										upGreadTitle.gameObject.SetActive(true);
										upGreadText.gameObject.SetActive(true);	
										upGreadTitle.text = text [0];

										// Column 7 is the level cap; at or above it only the maxed
										// texts are shown.
										if (PlayerPrefs.GetInt ("PlayerSkill" + ID) >= SkillData.PlayerSuperSkillDatas [ID, 7]) {//最大値以上であれば何もしない
												upGreadText.text = text [1];
												buttonText.text = text [2];
										} else {
												upGreadText.text = text [3];
												buttonText.text = text [4];

												if (EnableFlg) {
													button.enabled = true;//ボタンを有効化		
													button.defaultColor = setting.ButtonEnableColor;
												}
										}
								
								} else {//持っていなかったら解除ボタン
										upGreadTitle.gameObject.SetActive(false);
										upGreadText.gameObject.SetActive(false);	
										// Unlocking also needs GiftMissonProgress8 to reach column
										// 0. Until then the button shows the requirement text with
										// that value.
										if (SkillData.PlayerSuperSkillDatas [ID, 0] > PlayerPrefs.GetInt ("GiftMissonProgress8")) {

												
												

												buttonText.text = text [5];
										} else {
												buttonText.text = text [6];

											if (EnableFlg) {
												button.enabled = true;//ボタンを有効化		
												button.defaultColor = setting.ButtonEnableColor;
											}
										}
						}
	

		skillText.text = AbirtyText.BuildAbirtyText (SkillData.PlayerSuperSkillDatas [ID, 4], skillPower);

									
		skillPoint.text = PlayerPrefs.GetInt ("PlayerSkillPoint").ToString ();
		needSkillPoint.text = needPoint.ToString ();
	}


	public void CloseSkillDetealWindow ()
	{
			// Ignored while the unlock effect plays, so the window cannot close before
			// CallShowWindow redraws it.
			if (!EffFlg) {
					setting.soundController.SoundPlay (2);		
					gameObject.SetActive (false);
					setting.playerSkillWindow.ShowPlayerSkillWindow ();
			
					GlobalParam.WindowOpenFlg2 = false;
				}
	}

	public void UnLockButton ()
	{//スキルをアンロックする。
			if (!EffFlg) {
					// Only points are checked here. The prerequisite and progress rules work
					// through the button state set in ShowWindow.
					if (needPoint <= PlayerPrefs.GetInt ("PlayerSkillPoint")) {


							setting.soundController.SoundPlay (40);
							
							upGreadEffLabel.gameObject.SetActive(true);
							upGreadEffLabel.GetComponent<TweenScale>().ResetToBeginning();
							upGreadEffLabel.GetComponent<TweenScale>().PlayForward();
							
							// The banner is chosen before the level is written, because a missing
							// key is what marks a first unlock.
							if (!PlayerPrefs.HasKey ("PlayerSkill" + ID)) {
								upGreadEffLabel.text = "SKILLS\nUNLOCKED";
							} else {
							
								upGreadEffLabel.text = "UPGRADE";
							}
							//スキルポイントを引く
							PlayerPrefs.SetInt ("PlayerSkillPoint", PlayerPrefs.GetInt ("PlayerSkillPoint") - needPoint);
							//スキルの情報を保存

							PlayerPrefs.SetInt ("PlayerSkill" + ID, PlayerPrefs.GetInt ("PlayerSkill" + ID) + 1);

							// EffFlg stays set until CallShowWindow runs, blocking repeat presses
							// and closing for 1.5 s.
							Invoke ("CallShowWindow", 1.5f);
							EffFlg=true;
					}
			}
	}


	void CallShowWindow ()
	{

			ShowWindow (ID);
			upGreadEffLabel.gameObject.SetActive(false);
			EffFlg=false;
	}
}
