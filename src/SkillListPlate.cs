/*
 * Builds and runs one purchase row in the unit detail list, chosen by plateType: 0 buys unit
 * levels, 1 learns or raises the skill at ID, 2 opens prestage. InstancePlate calls NeedGold
 * first, which also sets buyCount, then enables the button by affordability and fills texts from
 * SkillTextBuild, BuyTextBuild and KoukaTextBuild. DoButton spends the needGold cached by that
 * last InstancePlate, writes the new level to PlayerPrefs and calls
 * unitDetealWindow.InstanceSkillList.
 */
using UnityEngine;

public class SkillListPlate : MonoBehaviour {

	public UILabel skillNameLabel;
	public UILabel textLabel;
	public UILabel needGoldLabel;
	public UILabel buyTextLabel;
	public UILabel koukaLabel;
	public UILabel UnlockLabel;
	public UISprite icon;
	public UnitDetealWindow unitDetealWindow;
	/// <summary>
	/// Row of SkillData.SkillDatas and suffix of the Abirty key for skill plates.
	/// </summary>
	public int ID;
	/// <summary>
	/// 0 unit level-up, 1 skill, 2 prestage; selects the branch in every builder and in DoButton.
	/// </summary>
	public int plateType;
	/// <summary>
	/// Price cached by InstancePlate; DoButton checks and deducts this value, so it reflects gold
	/// at the last refresh.
	/// </summary>
	double needGold;
	public UIButton doButton;

	/// <summary>
	/// Levels bought by one press on a level-up plate; NeedGold resets it for that type and leaves
	/// it at least 1.
	/// </summary>
	public int buyCount;

	public void InstancePlate () {
		needGold = NeedGold();

		switch(plateType){
		case 0:
			//行動制限
			if(GlobalParam.haveGold >= needGold){
				doButton.enabled = true;
				doButton.defaultColor = unitDetealWindow.setting.ButtonEnableColor;
			}else{
				doButton.enabled = false;
				doButton.defaultColor = unitDetealWindow.setting.ButtonDisEnableColor;
			}
			// Text内容
			if(GlobalParam.langage == 0)
			{
				// Shows the stored unitLevel plus one, the same figure DoButton writes to
				// levelLabel.
				skillNameLabel.text = "升级 Lv." + (PlayerPrefs.GetInt("unitLevel" + GlobalParam.playerDataIndex) + 1);
				textLabel.text = "攻击力 [ffee88]" + GlobalParam.NumChangeString(unitDetealWindow.setting.playerControoler.ATK) + "[-]";
			}else{
				skillNameLabel.text = "升级 Lv." + (PlayerPrefs.GetInt("unitLevel" + GlobalParam.playerDataIndex) + 1);
				textLabel.text = "攻击力 [ffee88]" + GlobalParam.NumChangeString(unitDetealWindow.setting.playerControoler.ATK) + "[-]";
			}
			buyTextLabel.text = BuyTextBuild();
			koukaLabel.text = KoukaTextBuild();
			needGoldLabel.text = GlobalParam.NumChangeString(needGold);
		break;
		case 1:
			//行動制限
			if(GlobalParam.haveGold >= needGold){
				doButton.enabled = true;
				doButton.defaultColor = unitDetealWindow.setting.ButtonEnableColor;
			}else{
				doButton.enabled = false;
				doButton.defaultColor = unitDetealWindow.setting.ButtonDisEnableColor;
			}

			// Locked while the unlock level in column 0 is above the shown level (stored unitLevel
			// + 1), or once mastered, even if gold suffices.
			if(SkillData.SkillDatas[ID, 0] > (PlayerPrefs.GetInt("unitLevel" + GlobalParam.playerDataIndex) + 1) || CheckMaster()){
				doButton.enabled = false;
				doButton.defaultColor = unitDetealWindow.setting.ButtonDisEnableColor;
			}

			// Text内容
			if(GlobalParam.langage == 0)
			{
				skillNameLabel.text = SkillData.SkillNameJP[ID];
				if(PlayerPrefs.GetInt("Abirty" + ID) != 0) {
					skillNameLabel.text += " Lv." + PlayerPrefs.GetInt("Abirty" + ID);
				}

			}else{
				skillNameLabel.text = SkillData.SkillNameEN[ID];
				if(PlayerPrefs.GetInt("Abirty" + ID) != 0) {
					skillNameLabel.text += " Lv." + PlayerPrefs.GetInt("Abirty" + ID);
				}
			}
			textLabel.text = SkillTextBuild();
			// Label state is chosen in order: mastered, still locked, not yet learned (level 0),
			// then the normal buy and effect texts.
			if(CheckMaster()) {
				needGoldLabel.text = "-";
				UnlockLabel.gameObject.SetActive(true);
				buyTextLabel.gameObject.SetActive(false);
				koukaLabel.gameObject.SetActive(false);
				if(GlobalParam.langage == 0)
				{
					UnlockLabel.text = "已掌握";
				}else{
					UnlockLabel.text = "已掌握";
				}
			}else{
				if(SkillData.SkillDatas[ID, 0] > (PlayerPrefs.GetInt("unitLevel" + GlobalParam.playerDataIndex) + 1)) {
					UnlockLabel.gameObject.SetActive(true);
					buyTextLabel.gameObject.SetActive(false);
					koukaLabel.gameObject.SetActive(false);
					if(GlobalParam.langage == 0)
					{
						UnlockLabel.text = "解锁\nLv. " + SkillData.SkillDatas[ID, 0] + "";
					}else{
						UnlockLabel.text = "解锁\nLv. " + SkillData.SkillDatas[ID, 0];
					}
				}else if(PlayerPrefs.GetInt("Abirty" + ID) == 0) {
					UnlockLabel.gameObject.SetActive(true);
					buyTextLabel.gameObject.SetActive(false);
					koukaLabel.gameObject.SetActive(false);
					if(GlobalParam.langage == 0)
					{
						UnlockLabel.text = "学习技能";
					}else{
						UnlockLabel.text = "学习技能";
					}
				}else{
					UnlockLabel.gameObject.SetActive(false);
					buyTextLabel.gameObject.SetActive(true);
					koukaLabel.gameObject.SetActive(true);
					buyTextLabel.text = BuyTextBuild();
					koukaLabel.text = KoukaTextBuild();
				}
				needGoldLabel.text = GlobalParam.NumChangeString(needGold);
			}


		break;
		case 2:
			string[] prestageTextSet = new string[4];
			if(GlobalParam.langage == 0)
			{
				prestageTextSet[0] = "声望";
				prestageTextSet[1] = "声望";
				prestageTextSet[2] = "从承继各种各样的好处的状态开始开始冒险";
				prestageTextSet[3] = "解锁\nLv. " + GlobalParam.preStageLevel + "";
			}else{
				prestageTextSet[0] = "声望";
				prestageTextSet[1] = "声望";
				prestageTextSet[2] = "从承继各种各样的好处的状态开始开始冒险";
				prestageTextSet[3] = "解锁\nLv. " + GlobalParam.preStageLevel;
			}
			// Prestage unlocks at GlobalParam.preStageLevel against the shown level; no gold is
			// involved since NeedGold leaves its price at 0.
			if(GlobalParam.preStageLevel > (PlayerPrefs.GetInt("unitLevel" + GlobalParam.playerDataIndex) + 1)) {
				doButton.enabled = false;
				doButton.defaultColor = unitDetealWindow.setting.ButtonDisEnableColor;
				UnlockLabel.text = prestageTextSet[3];
			}else{
				doButton.enabled = true;
				doButton.defaultColor = unitDetealWindow.setting.ButtonEnableColor;
				UnlockLabel.text = prestageTextSet[1];
			}
			needGoldLabel.text = "-";
			UnlockLabel.gameObject.SetActive(true);
			buyTextLabel.gameObject.SetActive(false);
			koukaLabel.gameObject.SetActive(false);
			// Text内容
			skillNameLabel.text = prestageTextSet[0];
			textLabel.text = prestageTextSet[2];
		break;
		}
	}

	string SkillTextBuild(){
		string outText = string.Empty;
// 攻撃効果テキスト部分
		if(plateType == 1){
			// Multiplier is column 3 plus column 4 per level above 1; ID 1 instead adds column 4
			// times 1.65 to the power level - 1, so level 3 adds 2.7225 times it. With no Abirty
			// key only the base is used.
			float skillBairitu = SkillData.SkillDatas[ID, 3];
			if(PlayerPrefs.HasKey("Abirty" + ID)) {
				if(ID == 1) {
					skillBairitu += (Mathf.Pow(1.65f, (PlayerPrefs.GetInt("Abirty" + ID) - 1)) * SkillData.SkillDatas[ID, 4]);
				}else{
					skillBairitu += ((PlayerPrefs.GetInt("Abirty" + ID) - 1) * SkillData.SkillDatas[ID, 4]);
				}
			}
			if(GlobalParam.langage == 0)
			{
				switch(ID){
				case 0:
					outText = "每15次点击施展旋风斩造成 [ffee88]" + skillBairitu/100 + "[-] 倍攻击力伤害。[ffcc00][Sword Skill][-]";
					break;
				case 1:
					outText = "召唤火焰造成 [ffee88]" + (int)(skillBairitu/100) + "[-] 倍攻击力伤害。[00ccff][Magic][-]";
					break;
				case 3:
					// Durations grow by abirtyBunas[33] percent: a bonus of 20 turns 30 seconds
					// into 36. IDs without a case, such as 2, leave the text empty.
					outText = "造成 [ffee88]x" + (1+skillBairitu/100) + "[-] 伤害持续 "+ (30 * (1 + (GlobalParam.abirtyBunas[33]/100f))) +" 秒。[00ccff][Magic][-]";
					break;
				case 4:
					outText = "每次攻击取得 [ffee88]" + skillBairitu/100 + "%[-] 更多金币 "+ (30 * (1 + (GlobalParam.abirtyBunas[33]/100f))) +" 秒。[00ccff][Magic][-]";
					break;
				case 5:
					outText = "持续 "+ (60 * (1 + (GlobalParam.abirtyBunas[33]/100f))) +" 秒，迷你龙攻击速度增加 [ffee88]x" + (1+skillBairitu/100) + "[-] 伤害。[00ccff][Magic][-]";
					break;
				case 6:
					outText = "每40次点击施展一次闪电攻击造成 [ffee88]" + skillBairitu/100 + "[-] 倍攻击力的伤害[ffcc00][Sword Skill][-]";
					break;
				case 7:
					outText = "如果反击成功，解锁下一项技能的点击数降低 [ffee88]" + skillBairitu + "%[-]";
					break;
				case 8:
					outText = "每次成功的反击攻击力将增加 [ffee88]" + skillBairitu + "%[-]";
					break;
				default:
					break;
				}
			}else{
				switch(ID){
				case 0:
					outText = "每15次点击施展旋风斩造成 [ffee88]" + skillBairitu/100 + "[-] 倍攻击力伤害。[ffcc00][Sword Skill][-]";
					break;
				case 1:
					outText = "召唤火焰造成 [ffee88]" + (int)(skillBairitu/100) + "[-] 倍攻击力伤害。[00ccff][Magic][-]";
					break;
				case 3:
					outText = "造成 [ffee88]x" + (1+skillBairitu/100) + "[-] 伤害持续 "+ (30 * (1 + (GlobalParam.abirtyBunas[33]/100f))) +" 秒。[00ccff][Magic][-]";
					break;
				case 4:
					outText = "每次攻击取得 [ffee88]" + skillBairitu/100 + "%[-] 更多金币 "+ (30 * (1 + (GlobalParam.abirtyBunas[33]/100f))) +" 秒。[00ccff][Magic][-]";
					break;
				case 5:
					outText = "持续 "+ (60 * (1 + (GlobalParam.abirtyBunas[33]/100f))) +" 秒，迷你龙攻击速度增加 [ffee88]x" + (1+skillBairitu/100) + "[-] 伤害。[00ccff][Magic][-]";
					break;
				case 6:
					outText = "每40次点击施展一次闪电攻击造成 [ffee88]" + skillBairitu/100 + "[-] 倍攻击力的伤害[ffcc00][Sword Skill][-]";
					break;
				case 7:
					outText = "如果反击成功，解锁下一项技能的点击数降低 [ffee88]" + skillBairitu + "%[-]";
					break;
				case 8:
					outText = "每次成功的反击攻击力将增加 [ffee88]" + skillBairitu + "%[-]";
					break;
				default:
					break;
				}
			}
		}
		return outText;
	}

// 購入ボタンテキストの記述部分
	string BuyTextBuild(){
		string outText = string.Empty;
		switch(plateType){
		case 0:
			if(GlobalParam.langage == 0)
			{
				outText = "等级提升 x" + buyCount;
			}else{
				outText = "等级提升 x" + buyCount;
			}
			break;
		case 1:
			if(GlobalParam.langage == 0)
			{
					if(CheckMaster()) {
						outText = "已掌握";
					} else {
						outText = "提升";
					}
			}else{
				if(CheckMaster()) {
					outText = "已掌握";
				} else {
					outText = "提升";
				}
			}
			break;
		}
		return outText;
	}
	// 購入後の増加量の記述部分


	string KoukaTextBuild(){
		string outText = string.Empty;
		switch(plateType){
		case 0:
			// Gain is the ATK at the level after buying buyCount levels minus the ATK now, both
			// from GetState.GetPlayerATK.
			double a = (GetState.GetPlayerATK(PlayerPrefs.GetInt("unitLevel" + GlobalParam.playerDataIndex) + buyCount, true) - GetState.GetPlayerATK(PlayerPrefs.GetInt("unitLevel" + GlobalParam.playerDataIndex), true));
			if(GlobalParam.langage == 0)
			{
				outText = "攻击力 +" + GlobalParam.NumChangeString(a);
			}else{
				outText = "攻击力 +" + GlobalParam.NumChangeString(a);
			}
			break;
		case 1:
			float value = SkillData.SkillDatas[ID, 4];
				if(GlobalParam.langage == 0)
				{
					switch(ID){
					case 0:
						value = value/100;
						outText = "+" + value + "倍";
						break;
					case 1:
						// ID 1 grows geometrically, so its next step is the truncated difference
						// of consecutive 1.65 powers: with column 4 at 100 and level 2, 272.25 -
						// 165 = 107.25 becomes 107, shown as +1.07. Other skills show column 4
						// over 100, or as a percentage for IDs 7 and 8.
						value = (int)(Mathf.Pow(1.65f, PlayerPrefs.GetInt("Abirty" + ID)) * SkillData.SkillDatas[ID, 4] - Mathf.Pow(1.65f, (PlayerPrefs.GetInt("Abirty" + ID) - 1)) * SkillData.SkillDatas[ID, 4]);
						value = (value)/100;
						outText = "+" + value + "倍";
						break;
					case 3:
						value = (value)/100;
						outText = "+" + value + "倍";
						break;
					case 4:
						value = (value)/100;
						outText = "+" + value + "倍";
						break;
					case 5:
						value = (value)/100;
						outText = "+" + value + "倍";
						break;
					case 6:
						value = (value)/100;
						outText = "+" + value + "倍";
						break;
					case 7:
						value = (value);
						outText = "+" + value + "%";
						break;
					case 8:
						value = (value);
						outText = "+" + value + "%";
						break;
					default:
						break;
					}
				}else{
					switch(ID){
					case 0:
						value = value/100;
						outText = "+" + value;
						break;
					case 1:
						value = (int)(Mathf.Pow(1.65f, PlayerPrefs.GetInt("Abirty" + ID)) * SkillData.SkillDatas[ID, 4] - Mathf.Pow(1.65f, (PlayerPrefs.GetInt("Abirty" + ID) - 1)) * SkillData.SkillDatas[ID, 4]);
						value = (value)/100;
						outText = "+" + value;
						break;
					case 3:
						value = (value)/100;
						outText = "+" + value;
						break;
					case 4:
						value = (value)/100;
						outText = "+" + value;
						break;
					case 5:
						value = (value)/100;
						outText = "+" + value;
						break;
					case 6:
						value = (value)/100;
						outText = "+" + value;
						break;
					case 7:
						value = (value);
						outText = "+" + value + "%";
						break;
					case 8:
						value = (value);
						outText = "+" + value + "%";
						break;
					default:
						break;
					}
				}
			break;
		default:
			break;
		}
		return outText;
	}

	double NeedGold(){
		double price = 0;
		int level;
		double total;
		switch(plateType){
			case 0:
				level = PlayerPrefs.GetInt("unitLevel" + GlobalParam.playerDataIndex);
				buyCount = 0;
				total = 0;
				price = GetLevelUpGold(level, 1);
				// Sums consecutive level costs while gold covers them, up to playerLevelUpTime,
				// stopping at the first unaffordable one. If even one level is unaffordable, price
				// stays the single-level cost and buyCount becomes 1 below.
				for(int i = 0; i < GlobalParam.playerLevelUpTime; i++) {
					total+=GetLevelUpGold(level, i+1);
					if(GlobalParam.haveGold >= total) {
						buyCount = i + 1;
						price = total;
					}else{
						break;
					}
				}
				break;
			case 1:
				// First purchase is a flat price: 50 for ID 0, 1000 for ID 8, otherwise half of
				// column 1.
				if(!PlayerPrefs.HasKey("Abirty" + ID)) {
					if(ID == 0) {
						price = 50;
					} else if(ID == 8) {
						price = 1000;
					} else {
						price = SkillData.SkillDatas[ID, 1] / 2;
					}
				}else{
					// Later levels cost column 1 times column 2 times the level times (9 + level)
					// to the power level - 1: level 1 is that product once, level 2 is 22 times,
					// level 3 is 432 times.
					price = SkillData.SkillDatas[ID, 1] * SkillData.SkillDatas[ID, 2] * PlayerPrefs.GetInt("Abirty" + ID) * Mathf.Pow((10 + (PlayerPrefs.GetInt("Abirty" + ID) - 1)), (PlayerPrefs.GetInt("Abirty" + ID) - 1));
				}
				break;
			default :
				break;
			}
		// Keeps the count from being 0 in the texts and DoButton; types 1 and 2 leave buyCount
		// untouched unless it is 0.
		if(buyCount == 0) {
			buyCount = 1;
		}
		return price;
	}

	/// <summary>
	/// Cost of reaching level + buyCount: setting.Floor of LV cubed over 90 plus LV, then cut by
	/// abirtyBunas[23] percent. LV 30 gives 27000/90 + 30 = 330, or 297 with a bonus of 10.
	/// </summary>
	double GetLevelUpGold(int level, int buyCount){
		int LV = level + buyCount;
		double gold = unitDetealWindow.setting.Floor(unitDetealWindow.setting.Floor((unitDetealWindow.setting.Pow(LV, 3f) / 90d) + LV));
		gold -= gold * (GlobalParam.abirtyBunas[23] / 100d);
		return gold;
	}


	public void DoButton(){
		// WindowOpenFlg2 blocks presses while another window is open; gold is taken only for types
		// 0 and 1 and saved at once as a string.
		if(!GlobalParam.WindowOpenFlg2 && GlobalParam.haveGold >= needGold){
			if(plateType != 2){
				GlobalParam.haveGold -= needGold;

				 PlayerPrefs.SetString("HaveGold", (GlobalParam.haveGold).ToString());
			}
			switch(plateType){
			case 0:
                unitDetealWindow.setting.soundController.SoundPlay(5);
				PlayerPrefs.SetInt("unitLevel" + GlobalParam.playerDataIndex, PlayerPrefs.GetInt("unitLevel" + GlobalParam.playerDataIndex) + buyCount);
				// Progress is kept as a numeric string, so the key must already hold one for
				// long.Parse to succeed; it grows by the levels bought.
				var GiftMissonCount = long.Parse(PlayerPrefs.GetString("GiftMissonProgress4"));
				PlayerPrefs.SetString("GiftMissonProgress4", (GiftMissonCount + buyCount).ToString());
				unitDetealWindow.setting.playerControoler.GetPlayerLevelUpStats();
				unitDetealWindow.goldLabel.text = GlobalParam.NumChangeString(GlobalParam.haveGold);
				unitDetealWindow.InstanceSkillList();
				unitDetealWindow.ShowUnitDetealWindow();
				unitDetealWindow.levelLabel.GetComponent<TweenScale>().PlayForward();
				unitDetealWindow.levelLabel.text = (PlayerPrefs.GetInt("unitLevel" + GlobalParam.playerDataIndex) + 1).ToString();
				if(PlayerPrefs.GetInt("TrainingTyutorealFlg1") == 2){
					unitDetealWindow.setting.tyutorealControoler.tyutorealHand[3].SetActive(false);
				}
				break;
			case 1:
				unitDetealWindow.setting.soundController.SoundPlay(6);
				PlayerPrefs.SetInt("Abirty" + ID, PlayerPrefs.GetInt("Abirty" + ID) + 1);
				unitDetealWindow.goldLabel.text = GlobalParam.NumChangeString(GlobalParam.haveGold);
				unitDetealWindow.InstanceSkillList();
				// Magic skills 1, 3, 4 and 5 map to MagicDatas row ID - 1; each level adds 1.2
				// times column 1 to current and max MP, truncated, so 50 gives 60.
				if(ID == 1 || ID == 3 || ID == 4 || ID == 5) {
					GlobalParam.nowMP += (int)(SkillData.MagicDatas[ID - 1, 1] * 1.2f);
					GlobalParam.MaxMP += (int)(SkillData.MagicDatas[ID - 1, 1] * 1.2f);
					if(PlayerPrefs.GetInt("TrainingTyutorealFlg7") == 0) {
						unitDetealWindow.setting.tyutorealControoler.CallShowText(7);
					}
					unitDetealWindow.setting.magicControoler.ShowMPBar();
				}
				break;
			case 2:
				unitDetealWindow.setting.gameControoler.OpenPrestageWindow ();
				break;
			}
		}
	}

// スキルの成長状況チェック
	bool CheckMaster(){
		bool getmaster = false;
		// 一部の特殊ケースで熟練度をアップ
		if(ID == 0 || ID == 6) {
			// Mastery means reaching the cap in column 5; for IDs 0 and 6 abirtyBunas[40] raises
			// that cap, letting them level further.
			if(SkillData.SkillDatas[ID, 5] + GlobalParam.abirtyBunas[40] <= PlayerPrefs.GetInt("Abirty" + ID)) {
				getmaster = true;
			}
		}else{
			if(SkillData.SkillDatas[ID, 5] <= PlayerPrefs.GetInt("Abirty" + ID)) {
				getmaster = true;
			}
		}
		return getmaster;
	}
}
