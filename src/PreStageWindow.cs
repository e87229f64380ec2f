/*
 * Shows what a prestage reset would grant and then performs it. ShowWindow caches the cleared
 * stage in clearStage and fills labels from GetGem, GetTorejyar, GetSkill and NextStage.
 * DoPreStage plays a three-second flash, after which ChangeSeen banks those same rewards, sets the
 * restart stage, wipes per-run PlayerPrefs keys and loads UnitBuildSean; it relies on clearStage
 * from an earlier ShowWindow.
 */
using UnityEngine;

public class PreStageWindow : MonoBehaviour {

	public SettingManerger setting;
    public UILabel gemLabel;
    public UILabel torejyarLabel;
    public UILabel skillPointLabel;
    public UILabel skillPointNabiLabel;
    public UILabel nextStageLabel;

    private int clearStage;
    /// <summary>
    /// Bonus share of the last GetGem result, set inside that call.
    /// </summary>
    private int plasGemNum;

    public JugeButtonController jugeButtonController;


    public void ShowWindow(){
        clearStage = PlayerPrefs.GetInt("ClearDansion");
        gemLabel.text = "x"+ GetGem();
        torejyarLabel.text = "x"+ GetTorejyar();
        skillPointLabel.text = "x" + GetSkill();
        nextStageLabel.text = NextStage().ToString();
        // Must follow GetGem, which sets plasGemNum; a total of 884 with 80 bonus shows x884(+80).
        if(plasGemNum > 0)
        {
            gemLabel.text += "(+" + plasGemNum + ")";
        }
        if(GetSkill() <= 0)
        {
			// With nothing to gain the hint follows the saved best: 130 gives (int)(55/25f) + 1 =
			// 3 and a target of 150; low bests clamp to 100.
			var PreStageNum = (int)((PlayerPrefs.GetInt("PreStageNum") - 75) / 25f) + 1;

			if(PreStageNum < 1) {
				PreStageNum = 1;
			}

			var bonas = 75 + PreStageNum * 25;

			if(bonas < 100) {
				bonas = 100;
			}

            if (GlobalParam.langage == 0)
            {
                skillPointNabiLabel.text = "通关地图获取下一个技能点"+bonas+"";
            }else{

                skillPointNabiLabel.text = "通关地图获取下一个技能点 " + (75 + (PreStageNum * 25));
            }
        }else{

            // Otherwise it follows the current stage: 150 gives (int)(76/25f + 1) = 4, so bonas is
            // 175.
            var ClearStageNum = (int)((PlayerPrefs.GetInt("ClearDansion") - 74) / 25f + 1);

            if(ClearStageNum < 0) {
                ClearStageNum = 0;
            }

            var bonas = 75 + ClearStageNum * 25;

            if(bonas < 100) {
                bonas = 100;
            }

            if (GlobalParam.langage == 0)
                {
                    skillPointNabiLabel.text = "通关地图获取下一个技能点"+bonas+"";
            }else{

                    skillPointNabiLabel.text = "通关地图获取下一个技能点 " + bonas;
                }
            }

		}


        int GetGem(){
			int gemNum = 0;

			// Stage 100 gives 50 to the power 1.71, about 804; anything under 100 is raised to 100
			// before the abirtyBunas[20] percent bonus is added.
			gemNum = (int)Mathf.Pow((clearStage / 2), 1.7f + (clearStage / 10000f));

			if(gemNum < 100) {
				gemNum = 100;
			}

			plasGemNum = (int)((gemNum * GlobalParam.abirtyBunas[20]) / 100f);
			gemNum += plasGemNum;
			return gemNum;
		}

		int GetTorejyar(){
			var torejyarNum = 1;

			// One box plus one per five stages past 49 not already counted up to the saved best:
			// stage 120 after a best of 60 gives 14 - 2 + 1 = 13.
			if(PlayerPrefs.HasKey("PreStageNum")) {
				if(PlayerPrefs.GetInt("PreStageNum") < clearStage) {
					var n = ((clearStage - 49) / 5) - ((PlayerPrefs.GetInt("PreStageNum") - 49) / 5);

					if(n > 0) {
						torejyarNum += n;
					}
				}
			}else{
				var n = (PlayerPrefs.GetInt("ClearDansion") - 49) / 5;
				if(n > 0) {
					torejyarNum += n;
				}
			}

			return torejyarNum;
		}

		int GetSkill() {
			int skillPointNum = 0;

			// One point per 25 stages past 74 minus those earned by the saved best: 150 after 100
			// gives 3 - 1 = 2. Without a saved best the read yields 0, so the result is at least
			// 1.
			if(PlayerPrefs.HasKey("PreStageNum")) {
				if(PlayerPrefs.GetInt("PreStageNum") < clearStage) {
					skillPointNum = ((clearStage - 74 ) / 25) - Mathf.Max(0, ((PlayerPrefs.GetInt("PreStageNum") - 74) / 25));
				}
			}else{
				skillPointNum = ((clearStage - 74) / 25) - (Mathf.Max(0, ((PlayerPrefs.GetInt("PreStageNum") - 74) / 25))) + 1;

				if(skillPointNum <= 0) {
					skillPointNum = 1;
				}
			}

			if(skillPointNum < 0) {
				skillPointNum = 0;
			}
			return skillPointNum;
		}

		int NextStage() {
			// One 25-stage block back, times five: 130 gives (5 - 1) * 5 = 20; below 25 gives 0.
			var nextStage = ((PlayerPrefs.GetInt("ClearDansion") / 25) - 1) * 5;

			if(nextStage < 0) {
				nextStage = 0;
			}
			return nextStage;
		}

		public void ShowJugeWindow(){
			// Blocks reopening until ChangeSeen clears the flag.
			if(!GlobalParam.WindowOpenFlg3) {
				setting.soundController.SoundPlay(1);
				jugeButtonController.gameObject.SetActive(true);
				jugeButtonController.ShowJugeButton(0, 0, 0);
				GlobalParam.WindowOpenFlg3 = true;
			}
		}

		public void DoPreStage(){
			setting.soundController.SoundPlay(10);
			setting.flashEff.SetActive(true);
			setting.flashEff.GetComponent<TweenAlpha>().duration = 3f;
			setting.flashEff.GetComponent<TweenAlpha>().PlayForward();
			Invoke("ChangeSeen", 3f);
		}

		void ChangeSeen(){
			GlobalParam.nowStep = GlobalParam.STEP.NONE;

			// Rewards are added before PreStageNum and ClearDansion change, since the getters
			// compare against the old best and NextStage reads the old stage.
			PlayerPrefs.SetInt("PlayerSkillPoint", PlayerPrefs.GetInt("PlayerSkillPoint") + GetSkill());
			PlayerPrefs.SetInt("HaveGem", GetGem() + PlayerPrefs.GetInt("HaveGem"));
			PlayerPrefs.SetInt("HaveTorejyar", GetTorejyar() + PlayerPrefs.GetInt("HaveTorejyar"));

			if(PlayerPrefs.GetInt("PreStageNum") < clearStage){
				PlayerPrefs.SetInt("PreStageNum", clearStage);
			}

			PlayerPrefs.SetInt("ClearDansion", NextStage());
			PlayerPrefs.DeleteKey("PetLevel" + GlobalParam.petID);

			PlayerPrefs.DeleteKey("unitLevel" + GlobalParam.playerDataIndex);

			PlayerPrefs.DeleteKey("PreClearMissonID");
			PlayerPrefs.SetFloat("NowMP", 0);
			PlayerPrefs.SetInt("BossApperBar", GlobalParam.clearMaxpoint);
			PlayerPrefs.SetString("SleepBunasGold", "0");
			GlobalParam.haveGold = 0;

			PlayerPrefs.SetString("HaveGold", GlobalParam.haveGold.ToString());

			GlobalParam.openMenuButtonFlg = false;
			GlobalParam.WindowOpenFlg = false;
			GlobalParam.WindowOpenFlg2 = false;
			GlobalParam.WindowOpenFlg3 = false;
			GlobalParam.prestageFlg = true;

			PlayerPrefs.SetInt("GiftMissonProgress9", PlayerPrefs.GetInt("GiftMissonProgress9") + 1);

			// Removes one Abirty key per SkillDatas row, forgetting every learned skill.
			for(int i = 0; i < SkillData.SkillDatas.GetLength(0); i++) {
				PlayerPrefs.DeleteKey("Abirty" + i);
			}
			for(int i = 0; i < PetData.PetSkillDatas.GetLength(0); i++) {
				PlayerPrefs.DeleteKey("PetAbirty" + i);
			}
			// ClearDansion now holds the restart stage, so the bonus tier depends on it.
			if(PlayerPrefs.GetInt("ClearDansion") < 10) {
				PlayerPrefs.SetInt("PrestageBunasNum", 10);
			}else if(PlayerPrefs.GetInt("ClearDansion") < 49){
				PlayerPrefs.SetInt("PrestageBunasNum", 20);
			}else{
				PlayerPrefs.SetInt("PrestageBunasNum", 30);
			}

			Application.LoadLevel("UnitBuildSean");
		}
	}
