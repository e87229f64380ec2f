/*
 * Builds one row of the pet window's list and handles that row's purchase button. PetWindow
 * creates these plates, fills ID, plateType and petWindow, then calls InstancePlate. InstancePlate
 * first prices the row through NeedGold and then fills the labels. DoButton spends the price
 * stored by that call, so InstancePlate must run again whenever gold or pet level changes. Type 0
 * is the level-up row and type 1 a pet skill row. Pet level comes from the PlayerPrefs key
 * PetLevel plus GlobalParam.petID, and the level shown on screen is that value plus one.
 */
using UnityEngine;

public class PetListPlate : MonoBehaviour {
	public UILabel skillNameLabel;
	public UILabel textLabel;
	public UILabel needGoldLabel;
	public UILabel buyTextLabel;
	public UILabel koukaLabel;
	public UILabel UnlockLabel;
	public UISprite icon;
	public PetWindow petWindow;
	public GameObject goldObj;

	public int ID;
	
	public int plateType;
	// 0 = Lv up plate
	// 1 = Pet skill plate

	double needGold;//予定購入金額

	public UIButton doButton;

	public bool RefleshFlg;

	public int buyCount;//購入回数・Lv計算用

	public void InstancePlate () {
		// NeedGold also sets buyCount, which the label builders below read, so it must run first.
		needGold = NeedGold ();//必要金額を計算

		switch (plateType) {
		case 0:

			// needGold is the total price of all buyCount levels, or of one level when even that
			// is unaffordable, which leaves the button disabled.
			if (GlobalParam.haveGold >= needGold) {
				doButton.enabled = true;
				doButton.defaultColor = petWindow.setting.ButtonEnableColor;
			} else {
				doButton.enabled = false;
				doButton.defaultColor = petWindow.setting.ButtonDisEnableColor;
			}

			if (GlobalParam.langage == 0) {
				skillNameLabel.text = "等级提升 Lv." + PlayerPrefs.GetInt ("PetLevel" + GlobalParam.petID);
				textLabel.text = "攻击力 [ffee88]" + GlobalParam.NumChangeString (GetState.GetPetATK (PlayerPrefs.GetInt ("PetLevel" + GlobalParam.petID)));

			} else {
				skillNameLabel.text = "等级提升 Lv." + PlayerPrefs.GetInt ("PetLevel" + GlobalParam.petID);
				textLabel.text = "攻击力 [ffee88]" + GlobalParam.NumChangeString (GetState.GetPetATK (PlayerPrefs.GetInt ("PetLevel" + GlobalParam.petID)));

			}
			needGoldLabel.text = GlobalParam.NumChangeString (needGold);

			buyTextLabel.text = BuyTextBuild ();
			
			koukaLabel.text = KoukaTextBuild ();

			break;

		case 1:

			icon.spriteName = "abrity_" + PetData.PetSkillDatas [ID, 2];

			UnlockLabel.gameObject.SetActive (true);

				buyTextLabel.gameObject.SetActive (false);
				koukaLabel.gameObject.SetActive (false);
				needGoldLabel.gameObject.SetActive (false);
				goldObj.SetActive (false);
			
			doButton.enabled = false;//ボタンを無効化

		// The unlock level in column 0 is compared with the displayed level, which is the stored
		// level plus one. A skill above that level shows the level it needs.
		if (PetData.PetSkillDatas[ID, 0] > PlayerPrefs.GetInt ("PetLevel" + GlobalParam.petID) + 1) {
			
			//ボタンの色を変更
			doButton.defaultColor = petWindow.setting.ButtonDisEnableColor;
			if (GlobalParam.langage == 0) {
				UnlockLabel.text = "解锁\nLv. " + PetData.PetSkillDatas[ID, 0] + "";
			} else {			
				UnlockLabel.text = "解锁\nLv. " + PetData.PetSkillDatas[ID, 0];
			}
			
			
		} else {
			//ボタンの色を変更
			doButton.defaultColor = petWindow.setting.ButtonEnableColor;
			
			if (GlobalParam.langage == 0) {
				UnlockLabel.text = "解锁";
			} else {
				UnlockLabel.text = "解锁";
			}
		}


			if (GlobalParam.langage == 0) {
				skillNameLabel.text = PetData.PetSkillNameJP [ID];
			} else {
				skillNameLabel.text = PetData.PetSkillNameEN [ID];
			}


			needGoldLabel.text = GlobalParam.NumChangeString (needGold);
			
			// SkillTextBuild also records newly reached skills and queues their unlock popups.
			textLabel.text = SkillTextBuild ();					
				
			break;
		}
	}

	/// <summary>
	/// 能力説明UITextをビルド
	/// </summary>
	/// <returns>The text build.</returns>
	string SkillTextBuild ()
	{
		float skillNum = 0;
		string AbText = string.Empty;
		switch (plateType) {	
		case 0:
		
			break;

		case 1:
			skillNum = PetData.PetSkillDatas [ID, 3];//決まった能力値
			
			AbText = AbirtyText.BuildAbirtyText ((int)PetData.PetSkillDatas [ID, 2], skillNum);

			// The first time a skill's level is reached, its PetAbirty key is written, and
			// PetWindow uses that key to move the skill from the first tab to the second. Each
			// popup waits 0.5 s times the shared counter, so three skills reached together appear
			// at 0, 0.5 and 1 s.
			if (PetData.PetSkillDatas [ID, 0] <= PlayerPrefs.GetInt ("PetLevel" + GlobalParam.petID) + 1) {
			
				//解除ラベルを表示する処理
				if (!PlayerPrefs.HasKey ("PetAbirty" + ID)) {
					PlayerPrefs.SetInt ("PetAbirty" + ID, 1);

					Invoke("InstanceUpGreadLabel",GlobalParam.upGreadLabelInstanceCount * 0.5f);
					GlobalParam.upGreadLabelInstanceCount ++;
					petWindow.SetResetGenerateCount();
				}

			}		
			break;

		}
		return AbText;
	}

	void InstanceUpGreadLabel ()
	{
			string effText;

			if (GlobalParam.langage == 0) {
					effText = "[ffee88]" + PetData.PetSkillNameJP [ID] + "[-] 解锁";
			} else {
					effText = "[ffee88]" + PetData.PetSkillNameEN [ID] + "[-] 解锁";
			}
	
			// The popup is reparented under the pet window, reset to unit local scale, shown for
			// two seconds and then destroyed.
			GameObject upGreadLabel = Instantiate (petWindow.setting.UpGreadLabel);						
			upGreadLabel.transform.parent = petWindow.gameObject.transform;		
			upGreadLabel.GetComponent<UILabel> ().text = effText;
			upGreadLabel.transform.localScale = new Vector3 (1, 1, 1);	
			upGreadLabel.SetActive (true);	
			Destroy (upGreadLabel, 2f);	
			petWindow.setting.soundController.SoundPlay(6);
	}

	/// <summary>
	/// 購入ボタンの文章をビルド
	/// </summary>
	/// <returns>The text build.</returns>
	string BuyTextBuild ()
	{
		string buyText = string.Empty;



		switch (plateType) {
		case 0:
			
			if (GlobalParam.langage == 0) {
				buyText = "等级提升 x" + buyCount; 

			} else {
				buyText = "等级提升 x" + buyCount; 
			}
			break;
		}


		return buyText;
	}

	string KoukaTextBuild ()
	{
		string text = string.Empty;
		

		double atkValue;
		switch (plateType) {
		case 0://向上能力の場合
			// Shows the attack gained by the pending purchase: attack at the stored level plus
			// buyCount, minus attack now.
			atkValue = GetState.GetPetATK(PlayerPrefs.GetInt ("PetLevel" + GlobalParam.petID) + buyCount) - GetState.GetPetATK(PlayerPrefs.GetInt ("PetLevel" + GlobalParam.petID));//引き上げ能力の増加値
				
			if (GlobalParam.langage == 0) {
				text = "攻击力 +" + GlobalParam.NumChangeString (atkValue);
				
			} else {
				text = "攻击力 +" + GlobalParam.NumChangeString (atkValue);
			}
			break;
		}
		return text;
	}

	/// <summary>
	/// 必要な金額を計算
	/// </summary>
	/// <returns>The gold.</returns>
	double NeedGold ()
	{
		double gold = 0;//必要な金額
		
		switch (plateType) {
		case 0:
			int playerLevel = PlayerPrefs.GetInt ("PetLevel" + GlobalParam.petID);//現在のレベルを取得	
			
			buyCount = 0;//Lv購入回数を初期化
			double GoldValue = 0;//加算される金額
			
			// Starts with one level's price so a player who cannot afford any level still sees a
			// price. Every level's price is reduced by GlobalParam.abirtyBunas[23] percent.
			gold = GetLevelUpGold (playerLevel, 1) - ((GetLevelUpGold (playerLevel, 1) * GlobalParam.abirtyBunas [23]) / 100);//必要な金額を計算;
			// Adds prices level by level, up to petLevelUpTime levels, and stops at the first
			// total the gold cannot cover. Example: with a batch of 10 and gold for the first
			// three levels' sum but not four, buyCount is 3 and gold is that three-level sum.
			for (int i = 0; i < GlobalParam.petLevelUpTime; i++) {		
				GoldValue += GetLevelUpGold (playerLevel, i + 1) - ((GetLevelUpGold (playerLevel, i + 1) * GlobalParam.abirtyBunas [23]) / 100);
							
				if (GlobalParam.haveGold >= GoldValue) {//所持金がgoldValue以上だった場合
					buyCount = i + 1;//購入Lv上昇値を更新
					gold = GoldValue;//必要な金額を更新
				} else {//所持金が必要額に満たなかった場合
					
					break;//ループを終了
				}			
			}
			break;
		
		
		case 1:
			gold = PetData.PetSkillDatas [ID, 1];//必要な能力値を決定
			break;
		}
	
		// When nothing is affordable buyCount is still 0, so it becomes 1 and the texts name a
		// one-level purchase that matches the one-level price set above.
		if (buyCount == 0) {//所持金をオーバーしていた場合1を代入
			buyCount = 1;
		}

		return gold;
	}

	double GetLevelUpGold (int level, int buyCount)
	{

		// Example: level 5 with buyCount 2 prices level value 7.
		int levelValue = level + buyCount;

		return petWindow.setting.Floor(((petWindow.setting.Pow(levelValue,3) / 90) + levelValue) * 0.8);
				
		
	}
	
	public void DoButton ()
	{
		
		// WindowOpenFlg2 is set while the player skill detail window is open, which blocks
		// purchases until it closes.
		if (!GlobalParam.WindowOpenFlg2 && GlobalParam.haveGold >= needGold) {
			GlobalParam.haveGold -= needGold;
			// Gold is saved as a string because PlayerPrefs has no setter for doubles.
			PlayerPrefs.SetString ("HaveGold", GlobalParam.haveGold.ToString ());
			switch (plateType) {
			case 0://レベルボタンだった場合
				petWindow.setting.soundController.SoundPlay(5);
				PlayerPrefs.SetInt ("PetLevel" + GlobalParam.petID, PlayerPrefs.GetInt ("PetLevel" + GlobalParam.petID) + buyCount);//ペットのレベル
				
				// long.Parse requires GiftMissonProgress5 to already hold a number. Progress grows
				// by the number of levels bought.
				long missionProgress = long.Parse(PlayerPrefs.GetString ("GiftMissonProgress5"));//ミッションの進行度合を読み込み
				missionProgress = missionProgress + buyCount;
				PlayerPrefs.SetString ("GiftMissonProgress5", missionProgress.ToString ());//進行度合を保存
				
				
				petWindow.goldLabel.text = GlobalParam.NumChangeString (GlobalParam.haveGold);
				// Refreshing every plate reprices them against the reduced gold and the new level.
				// The ShowWindow call inside the refresh rewrites the header labels.
				petWindow.ReflashListPlate ();
				petWindow.levelLabel.GetComponent<TweenScale>().PlayForward();
				petWindow.levelLabel.text = (PlayerPrefs.GetInt ("PetLevel" + GlobalParam.petID) + 1).ToString ();
				break;

			case 1:

				break;
			}
		}
	}
}
