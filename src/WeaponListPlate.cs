/*
 * One row of the weapon upgrade list: plateType 0 is the weapon level-up or evolve row, and
 * plateType 1 is the skill row for WeaponSkillDatas index ID. InstancePlate computes the gem cost
 * through NeedGold, enables the button only when GlobalParam.haveGem covers it, and fills the
 * labels from ItemData tables and PlayerPrefs keys. DoButton spends gems, saves the new level or
 * skill rank and asks WeaponWindow to refresh every plate, which reruns InstancePlate. At the
 * level cap with all skills mastered, DoButton instead moves to the next weapon number and calls
 * WeaponWindow.WeaponChange after a delay.
 */
using UnityEngine;

public class WeaponListPlate : MonoBehaviour {

	public UILabel skillNameLabel;
	public UILabel textLabel;
	public UILabel needGoldLabel;
	public UILabel buyTextLabel;
	public UILabel koukaLabel;
	public UILabel UnlockLabel;
	public UISprite icon;
	public WeaponWindow weaponWindow;//呼び元
	public int ID;
	public int plateType;//0：強化,1：スキル
	/// <summary>
	/// Set by InstancePlate; DoButton checks it against haveGem and deducts it, so it is only
	/// current after InstancePlate has run.
	/// </summary>
	int needGold;
	public UIButton doButton;
	/// <summary>
	/// Levels bought per press: NeedGold sets it to how many consecutive levels haveGem covers, up
	/// to GlobalParam.weponLevelUpTime, and never leaves it at 0.
	/// </summary>
	public int buyCount;

	public void InstancePlate () {
		// NeedGold must run first, because it also sets buyCount, which BuyTextBuild reads below.
		needGold = NeedGold ();
		string[] enableText = new string[4];
		switch (plateType) {
		case 0:
			if (GlobalParam.langage == 0) {
					enableText[0] = "升级 ";
					enableText[1] = "攻击力 [ffee88]+" +SkillTextBuild ()+"%[-]";
					enableText[2] = "进化\n+";
					enableText[3] = "进化\n+";
				}else{
					enableText[0] = "升级  ";
					enableText[1] = "攻击力 [ffee88]+" +SkillTextBuild ()+"%[-]";
					enableText[2] = "进化\n+";
					enableText[3] = "进化\n+";
			}

			//ボタンの設定
			if(GlobalParam.haveGem>=needGold){
				doButton.enabled = true;
				doButton.defaultColor=weaponWindow.setting.ButtonEnableColor;
			}else{
				doButton.enabled = false;
				doButton.defaultColor=weaponWindow.setting.ButtonDisEnableColor;
			}

			// Column 4 is the level cap, and -1 means no cap. The stored level is zero-based
			// (shown +1), so this asks whether the next shown level is still under the cap.
			// Example: cap 50 with stored level 48 gives 49 < 50, a level-up row; stored level 49
			// gives the evolve row.
			if(ItemData.WeaponDatas[PlayerPrefs.GetInt ("WeponNum"),4]>PlayerPrefs.GetInt("WeapnLevel"+GlobalParam.playerDataIndex)+1||
			   ItemData.WeaponDatas[PlayerPrefs.GetInt ("WeponNum"),4]==-1){
				UnlockLabel.gameObject.SetActive(false);
				buyTextLabel.gameObject.SetActive(true);
				koukaLabel.gameObject.SetActive(true);
				
				//カテゴリー名の表記
				skillNameLabel.text = enableText[0]+"Lv."+(PlayerPrefs.GetInt("WeapnLevel"+GlobalParam.playerDataIndex)+1);
				
				buyTextLabel.text = BuyTextBuild ();
				koukaLabel.text = KoukaTextBuild ();
				needGoldLabel.text = GlobalParam.NumChangeString (needGold);
			}else{
				UnlockLabel.gameObject.SetActive(true);
				buyTextLabel.gameObject.SetActive(false);
				koukaLabel.gameObject.SetActive(false);
				UnlockLabel.text = enableText[2];
				// Column 7 holds the evolve price. Because it replaces the level-up total,
				// DoButton later checks and deducts this value.
				needGold = (int)ItemData.WeaponDatas [PlayerPrefs.GetInt ("WeponNum"), 7];
				// The button check above used the level-up sum, so the evolve cost overrides it.
				if(GlobalParam.haveGem<needGold){
					doButton.enabled = false;
					doButton.defaultColor=weaponWindow.setting.ButtonDisEnableColor;
				}
				// SkillTextBuild returns the current attack bonus as a number string, and the
				// caption adds the gap to the next weapon's base power in column 2 of row
				// WeponNum+1. Example: next base 120 and current 95 give +25%.
				int nowPower = int.Parse(SkillTextBuild ());
				UnlockLabel.text +=((ItemData.WeaponDatas [PlayerPrefs.GetInt ("WeponNum")+1, 2]-nowPower)+"%");
			}



			textLabel.text = enableText[1];
			// Set again after both branches so the evolve row shows the column 7 price.
			needGoldLabel.text = GlobalParam.NumChangeString (needGold);


			break;
		case 1:
			icon.spriteName = "abrity_"+ItemData.WeaponSkillDatas[ID,3];

			//ボタンの設定
			if(GlobalParam.haveGem>=needGold){
				doButton.enabled = true;
				doButton.defaultColor=weaponWindow.setting.ButtonEnableColor;
			}else{
				doButton.enabled = false;
				doButton.defaultColor=weaponWindow.setting.ButtonDisEnableColor;
			}

			// The button is also disabled while the skill is locked (unlock level in column 0
			// above the next weapon level, and column 7 not below the current weapon number) or
			// when its rank equals the maximum in column 8.
			if((ItemData.WeaponSkillDatas[ID,0] > PlayerPrefs.GetInt("WeapnLevel"+GlobalParam.playerDataIndex)+1
			    &&ItemData.WeaponSkillDatas[ID,7] >=PlayerPrefs.GetInt ("WeponNum"))
			   ||ItemData.WeaponSkillDatas[ID, 8] == PlayerPrefs.GetInt("WeaponAbirty" + ID)){
				doButton.enabled = false;
				doButton.defaultColor=weaponWindow.setting.ButtonDisEnableColor;
			}



			//カテゴリー名の表記
			if(GlobalParam.langage == 0){
				skillNameLabel.text = ItemData.WeaponSkillNameJP[ID];
			}else{
				skillNameLabel.text = ItemData.WeaponSkillNameEN [ID];
			}

			textLabel.text = SkillTextBuild ();

			//最大レベルの時
			if(ItemData.WeaponSkillDatas[ID,8] == PlayerPrefs.GetInt("WeaponAbirty"+ID)){
				needGoldLabel.text = "-";
				UnlockLabel.gameObject.SetActive(true);
				buyTextLabel.gameObject.SetActive(false);
				koukaLabel.gameObject.SetActive(false);

				if(GlobalParam.langage == 0){
					UnlockLabel.text = "已掌握";
				}else{
					UnlockLabel.text = "已掌握";
				}
				skillNameLabel.text +=" Lv."+PlayerPrefs.GetInt("WeaponAbirty"+ID);


				// The MasterAbirty key makes each skill count only once, so repeated redraws do
				// not raise MasterCount for this weapon number again; CheckNextWeapon compares
				// that count with the weapon's skill total.
				if (!PlayerPrefs.HasKey("MasterAbirty" + ID)) {
					PlayerPrefs.SetInt("MasterAbirty" + ID,1);
					PlayerPrefs.SetInt ("MasterCount"+PlayerPrefs.GetInt ("WeponNum"),PlayerPrefs.GetInt ("MasterCount" + PlayerPrefs.GetInt ("WeponNum")) + 1);
				}

			}else{
				if((ItemData.WeaponSkillDatas[ID,0] > PlayerPrefs.GetInt("WeapnLevel"+GlobalParam.playerDataIndex)+1
				    &&ItemData.WeaponSkillDatas[ID,7] >=PlayerPrefs.GetInt ("WeponNum"))){
					UnlockLabel.gameObject.SetActive(true);
					buyTextLabel.gameObject.SetActive(false);
					koukaLabel.gameObject.SetActive(false);
					if(GlobalParam.langage == 0){
						UnlockLabel.text ="解锁\nLv."+ ItemData.WeaponSkillDatas[ID, 0] + "";
					}else{
						UnlockLabel.text ="解锁\nLv. "+ ItemData.WeaponSkillDatas[ID, 0];
					}
				}else if(!PlayerPrefs.HasKey("WeaponAbirty"+ID) &&
				         PlayerPrefs.GetInt("MasterAbrtyiNum"+ItemData.WeaponSkillDatas[ID, 3])==0 ){
					// Reached when no rank is saved for the skill and no carried-over
					// MasterAbrtyiNum value exists for its effect type in column 3.
					UnlockLabel.gameObject.SetActive(true);
					buyTextLabel.gameObject.SetActive(false);
					koukaLabel.gameObject.SetActive(false);

					if(GlobalParam.langage == 0){
						UnlockLabel.text = "解锁";
					}else{
						UnlockLabel.text = "解锁";
					}
				}else{
					UnlockLabel.gameObject.SetActive(false);
					buyTextLabel.gameObject.SetActive(true);
					koukaLabel.gameObject.SetActive(true);
					buyTextLabel.text = BuyTextBuild ();
					// With no rank and nothing carried over, no per-rank gain is shown yet.
					if (PlayerPrefs.GetInt ("WeaponAbirty" + ID) == 0 && PlayerPrefs.GetInt ("MasterAbrtyiNum" + ItemData.WeaponSkillDatas [ID, 3]) == 0) {
						koukaLabel.text = string.Empty;
					} else {
						koukaLabel.text = KoukaTextBuild ();
						if (PlayerPrefs.GetInt ("WeaponAbirty" + ID) != 0) {
							skillNameLabel.text += " Lv." + PlayerPrefs.GetInt ("WeaponAbirty" + ID);
						}
					}
				}
				needGoldLabel.text = GlobalParam.NumChangeString (needGold);
			}

			break;
		}
	}


	//能力値のテキスト作成
	string SkillTextBuild () {
		float value=0;
		string text=string.Empty;
		switch (plateType) {
		case 0:

			// Growth per level is 5 for weapon numbers 0 and 1, then 5 more per weapon number:
			// weapon 3 gives 15.
			float tikaram = Mathf.Max(5,5 + (PlayerPrefs.GetInt ("WeponNum")-1)*5);

			// Arithmetic-series sum: base power from column 2 plus n level terms that start at
			// column 3 and rise by tikaram, with n the stored level. Example: base 100, column 3 =
			// 10, growth 5, level 3 gives 100 + (10+10+10)/2×3 = 145.
			text = (ItemData.WeaponDatas[PlayerPrefs.GetInt ("WeponNum"), 2] +
			        (ItemData.WeaponDatas[PlayerPrefs.GetInt ("WeponNum"), 3] +
			 ItemData.WeaponDatas[PlayerPrefs.GetInt ("WeponNum"), 3] + tikaram*(PlayerPrefs.GetInt("WeapnLevel"+GlobalParam.playerDataIndex)-1)) / 2f * PlayerPrefs.GetInt("WeapnLevel"+GlobalParam.playerDataIndex)).ToString();
			break;
		case 1:
			// A value carried over from earlier weapons becomes the base, and every rank adds
			// column 5. Otherwise column 4 is the rank-1 value and each later rank adds column 5.
			// Example: column 4 = 10, column 5 = 2, rank 3 gives 14.
			if(PlayerPrefs.HasKey("MasterAbrtyiNum"+ItemData.WeaponSkillDatas[ID, 3])){
				value = PlayerPrefs.GetInt("MasterAbrtyiNum"+ItemData.WeaponSkillDatas[ID, 3]);

				if(PlayerPrefs.HasKey("WeaponAbirty"+ID)){
					value += ItemData.WeaponSkillDatas[ID, 5] * PlayerPrefs.GetInt("WeaponAbirty" + ID);
				}
			}else{
				value = ItemData.WeaponSkillDatas[ID, 4];
				if(PlayerPrefs.HasKey("WeaponAbirty"+ID))
					value += ItemData.WeaponSkillDatas[ID, 5] * ( PlayerPrefs.GetInt("WeaponAbirty" + ID) -1 );
			}

			//テキスト作成
			text = AbirtyText.BuildAbirtyText((int)ItemData.WeaponSkillDatas[ID, 3],value);

			break;
		}
		return text;
	}



	//購入ボタンのテキスト作成
	string BuyTextBuild(){
		string text = string.Empty;
		switch (plateType) {
		case 0:
			if(GlobalParam.langage == 0){
				// Shows the batch size that NeedGold computed.
				text = "升级 x" + buyCount;
			}else{
				text = "升级 x" +buyCount;
			}
			break;
		case 1:
			if(GlobalParam.langage == 0){
				if(PlayerPrefs.GetInt("WeaponAbirty" + ID) == 0 &&
				   PlayerPrefs.GetInt("MasterAbrtyiNum"+ItemData.WeaponSkillDatas[ID, 3])==0){
					text = "学习技能";
				}else{
					text = "提升";
				}
			}else{
				if(PlayerPrefs.GetInt("WeaponAbirty" + ID) == 0&&
				   PlayerPrefs.GetInt("MasterAbrtyiNum"+ItemData.WeaponSkillDatas[ID, 3])==0){
					text = "学习技能";
				}else{
					text = "提升";
				}
			}
			break;
		}
		return text;
	}

	//効果のテキスト作成
	string KoukaTextBuild(){
		float value = 0;
		string text=string.Empty;
		switch (plateType) {
		case 0:
			float tikaram = Mathf.Max(5,5 + (PlayerPrefs.GetInt ("WeponNum")-1)*5);
		
			// Gain of the next level, which is the next term of the series summed in
			// SkillTextBuild. Example: column 3 = 10, growth 5, stored level 3 gives +25%, the
			// difference between the level-4 sum (70) and the level-3 sum (45).
			value = ItemData.WeaponDatas[PlayerPrefs.GetInt ("WeponNum"), 3]+ tikaram*(PlayerPrefs.GetInt("WeapnLevel"+GlobalParam.playerDataIndex));
		
			text = "+"+value+"%";
			break;
		case 1:
			value = ItemData.WeaponSkillDatas[ID,5];
			// Column 5 is the per-rank step. Types 6 and 7 are divided by 100 and type 12 by 10
			// before the percent sign, so step 50 of type 6 shows +0.5%.
			switch((long)ItemData.WeaponSkillDatas[ID,3]){
			case 6:
				//通常攻撃ダメージ上昇
				text = "+"+value/100+"%";
				break;
			case 7:
				//攻撃速度上昇
				text = "+"+value/100+"%";
				break;
			case 12:
				//獲得金貨の増加
				text = "+"+value/10+"%";
				break;
			default:
				text = "+"+value +"%";
				break;
			}
			break;
		}
		return text;
	}



	//必要金額計算
	int NeedGold () {
		int cost = 0;
		switch (plateType) {
		case 0:
			//武器レベル
			int level = PlayerPrefs.GetInt("WeapnLevel"+GlobalParam.playerDataIndex);
		
			// Counts how many consecutive levels, up to GlobalParam.weponLevelUpTime, can be
			// bought in one press.
			buyCount=0;

			int affordableCost=0;
			for(int xx = 0;xx<GlobalParam.weponLevelUpTime;xx++){
				long nextLevel = level+buyCount+1;
				if(ItemData.WeaponDatas [PlayerPrefs.GetInt ("WeponNum"), 4]>nextLevel||ItemData.WeaponDatas [PlayerPrefs.GetInt ("WeponNum"), 4]==-1){
					// Level L costs column 0 + column 1 × L, summed cumulatively. Example: column
					// 0 = 100, column 1 = 10, stored level 4, 250 gems: level 5 costs 150 and is
					// bought; level 6 raises the total to 310, so cost falls back to 150 with
					// buyCount 1.
					cost = cost + (int)(ItemData.WeaponDatas [PlayerPrefs.GetInt ("WeponNum"), 0] + (ItemData.WeaponDatas [PlayerPrefs.GetInt ("WeponNum"), 1] * nextLevel));
					if(GlobalParam.haveGem>=cost){
						buyCount = buyCount+1;
						affordableCost = cost;
					}else{
						// When the first level is not affordable, cost keeps that level's price, so
						// the label shows what one level costs and the button stays disabled.
						if(buyCount>0){
							cost = affordableCost;
						}
						break;
					}
				}else{
					// Stops at the level cap, so a batch never crosses into the evolve step.
					break;
				}
			}
			break;
		case 1:
			if(!PlayerPrefs.HasKey("WeaponAbirty" + ID)){
				// A skill's first rank costs column 1, and each later rank costs column 1 plus
				// column 2 times the current rank.
				cost =(int)ItemData.WeaponSkillDatas[ID, 1];
			}else{
				cost =(int)(ItemData.WeaponSkillDatas[ID, 1]+ItemData.WeaponSkillDatas[ID, 2] * PlayerPrefs.GetInt("WeaponAbirty" + ID));
			}
			break;
		}
		// Skill plates and unaffordable level-ups are left at 0 by the loop, so they show and buy
		// x1.
		if(buyCount==0)
			buyCount=1;

		return cost;
	}
	
	//購入ボタン
	public void DoButton () {
		//購入出来る時
		if(!GlobalParam.WindowOpenFlg2 && GlobalParam.haveGem>=needGold){
			switch (plateType) {
			case 0:

				if(ItemData.WeaponDatas[PlayerPrefs.GetInt ("WeponNum"),4]>PlayerPrefs.GetInt("WeapnLevel"+GlobalParam.playerDataIndex)+1||
				   ItemData.WeaponDatas[PlayerPrefs.GetInt ("WeponNum"),4]==-1){
					//金貨の消費
					GlobalParam.haveGem = GlobalParam.haveGem - needGold;
					PlayerPrefs.SetInt ("HaveGem", GlobalParam.haveGem);



					//武器レベルの更新
					PlayerPrefs.SetInt("WeapnLevel"+GlobalParam.playerDataIndex,PlayerPrefs.GetInt("WeapnLevel"+GlobalParam.playerDataIndex)+buyCount);
					
					//ログ用
					PlayerPrefs.SetString("GiftMissonProgress6",(long.Parse( PlayerPrefs.GetString("GiftMissonProgress6"))+buyCount).ToString());


					//金貨表記と武器プレートを再生成
					weaponWindow.goldLabel.text = GlobalParam.NumChangeString(GlobalParam.haveGem);
					// Refreshing reruns InstancePlate on every plate, this one included, so
					// needGold and buyCount follow the new level and balance.
					weaponWindow.ReflashListPlate ();
					

					//ウィンドウの情報を更新
					weaponWindow.levelLabel.GetComponent<TweenScale>().PlayForward ();
					weaponWindow.levelLabel.text =(PlayerPrefs.GetInt("WeapnLevel"+GlobalParam.playerDataIndex)+1).ToString ();

					//SE再生
					weaponWindow.setting.soundController.SoundPlay(5);
					
					//チュートリアル
					//武器レベルアップ
					if (PlayerPrefs.GetInt ("TrainingTyutorealFlg4") == 1) {
						// Moving the tutorial flag from 1 to 2 hides hand pointer 7 and keeps this
						// block from running again.
						weaponWindow.setting.tyutorealControoler.tyutorealHand[7].SetActive(false);
						PlayerPrefs.SetInt("TrainingTyutorealFlg4",2);
					}

				}else if(CheckNextWeapon()){
					//金貨の消費
					GlobalParam.haveGem = GlobalParam.haveGem - needGold;
					PlayerPrefs.SetInt ("HaveGem", GlobalParam.haveGem);
					


					// Before leaving this weapon, each of its skills (column 7 equal to the
					// current weapon number) adds its final value, column 4 + column 5 × (rank −
					// 1), to the MasterAbrtyiNum total for its effect type; SkillTextBuild uses
					// that total as the base on later weapons.
					for(int xx = 0;xx<ItemData.WeaponSkillDatas.GetLength(0);xx++){
						if(ItemData.WeaponSkillDatas[xx,7]==PlayerPrefs.GetInt ("WeponNum") ){
							int finalValue = (int)(ItemData.WeaponSkillDatas [xx, 4] + ItemData.WeaponSkillDatas [xx,  5] *(PlayerPrefs.GetInt ("WeaponAbirty"+xx)-1));
							
							PlayerPrefs.SetInt ("MasterAbrtyiNum" + ItemData.WeaponSkillDatas [xx, 3], PlayerPrefs.GetInt ("MasterAbrtyiNum" + ItemData.WeaponSkillDatas [xx, 3]) + finalValue);
						}
					}

					weaponWindow.setting.gameControoler.weaponObj.SetActive(false);
					//武器を変える演出
					weaponWindow.setting.flashEff.gameObject.SetActive(true);
					weaponWindow.setting.flashEff.GetComponent<TweenAlpha>().ResetToBeginning();
					weaponWindow.setting.flashEff.GetComponent<TweenAlpha>().PlayForward();
					
					//武器ナンバーの更新
					PlayerPrefs.SetInt("WeponNum",PlayerPrefs.GetInt("WeponNum")+1);
					PlayerPrefs.SetInt ("QuipedArmer6_"+GlobalParam.playerDataIndex,PlayerPrefs.GetInt("WeponNum"));
					// Deleting the level key puts the new weapon back to stored level 0, shown as
					// 1.
					PlayerPrefs.DeleteKey("WeapnLevel"+GlobalParam.playerDataIndex);

					//ログ
					PlayerPrefs.SetInt ("GiftMissonProgress10",PlayerPrefs.GetInt ("GiftMissonProgress10")+1);
					
					//ボタンを押せなくする
					GlobalParam.WindowOpenFlg2 = true;
					
					//武器を変える
					Invoke("WeaponChange",1.5F);

					//SE再生
					weaponWindow.setting.soundController.SoundPlay(36);
				}else{
					// Capped but not every skill mastered: alert message 1 opens and
					// WindowOpenFlg2 blocks further presses.
					weaponWindow.setting.gameControoler.weaponObj.SetActive(false);
					weaponWindow.setting.arratWindow.ShowText(1);
					weaponWindow.setting.arratWindow.gameObject.SetActive(true);
					GlobalParam.WindowOpenFlg2 = true;
				}
				break;
			case 1:
				//金貨の消費
				GlobalParam.haveGem = GlobalParam.haveGem - needGold;
				PlayerPrefs.SetInt ("HaveGem", GlobalParam.haveGem);

				//スキルレベルの更新
				PlayerPrefs.SetInt("WeaponAbirty"+ID,PlayerPrefs.GetInt("WeaponAbirty"+ID)+1);
				
				//金貨表記と武器プレートを再生成
				weaponWindow.goldLabel.text = GlobalParam.NumChangeString(GlobalParam.haveGem);
				weaponWindow.ReflashListPlate ();

				//SE再生
				weaponWindow.setting.soundController.SoundPlay(6);
				break;
			
			}
		}
	}

	void WeaponChange(){
		weaponWindow.WeaponChange ();
	}

	/// <summary>
	/// True when the MasterCount for the current weapon number, raised once per mastered skill in
	/// InstancePlate, equals column 5, the skill count WeaponWindow.InstansePlate uses.
	/// </summary>
	bool CheckNextWeapon () {
		bool allMastered=false;
		if (ItemData.WeaponDatas [PlayerPrefs.GetInt ("WeponNum"), 5]==PlayerPrefs.GetInt ("MasterCount" + PlayerPrefs.GetInt ("WeponNum")))
			allMastered=true;
		return allMastered;
	}
}
