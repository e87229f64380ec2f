/*
 * Grants fairy rewards. GetNormalBunas picks either 25 MP or a gold amount scaled by the enemy
 * count. ShowAdBunas rolls one of four ad rewards, stores its kind and amount in fields and shows
 * the offer text. ShowAdMoviewButton then requests the rewarded video, and CallGetAdBunas pays the
 * stored reward half a second later, so ShowAdBunas must run before it. Gold grants spawn a pooled
 * effect and start a coroutine that plays a coin sound four times.
 */
using UnityEngine;
using System.Collections;

public class YouseiWindow : MonoBehaviour {

	public SettingManerger setting;//セッティングスクリプト

	public GameObject youseiWindow;
	public UILabel text;
	double tmpADGold;
	int tmpGetGem;
	int adBunasType;
	public bool AdMovieShowFlg;

	int goldCount;
	int count;

	//テキスト
	string[] TextJP = new string[]{
		""
	};



	//通常報酬獲得
	public void GetNormalBunas(){
		//妖精獲得時抽選
		if(Random.Range(0,100) < 25 && PlayerPrefs.GetInt("TrainingTyutorealFlg7") != 0){
			GetMP();
		}else{
			//ゴールドを獲得
			double gold = GetState.GetDefaltGetSoul(0,0);

			// Multipliers by enemy count: 1 gives x10, 2 gives x0.65x18 (about x11.7), 3 gives
			// x0.5x25 (x12.5); any other count leaves the base amount. The result is then raised
			// to at least 1.
			if(GlobalParam.maxEnemyNum == 1){
				gold *= 10;
			}else if(GlobalParam.maxEnemyNum == 2){
				gold = gold*0.65f*18;
			}else if(GlobalParam.maxEnemyNum == 3){
				gold = gold*0.50f*25;
			}
			if(gold < 1){
				gold = 1;
			}
			GetGold(gold);
		}
		setting.soundController.SoundPlay(42);
		// Counts every grant toward the same progress key the ad path raises.
		PlayerPrefs.SetInt("GiftMissonProgress7",PlayerPrefs.GetInt("GiftMissonProgress7")+1);
	}

	//広告報酬の報酬を抽選
	public void ShowAdBunas(){
		AdMovieShowFlg = false;
		// Ranges: 0-49 gold (50%), 50-64 gems (15%), 65-84 points (20%), 85-99 chests (15%).
		int rand = Random.Range(0,100);

		string achiveText = string.Empty;
		if(rand < 50){
			adBunasType = 0;
			// The base amount is tripled first, so the totals are x60 for one enemy, x58.5 for two
			// (x3x0.65x30) and x60 for three.
			tmpADGold = GetState.GetDefaltGetSoul(0,0) * 3;

			if(GlobalParam.maxEnemyNum == 1){
				tmpADGold *= 20;
			}else if(GlobalParam.maxEnemyNum == 2){
				tmpADGold = tmpADGold*0.65f*30;
			}else if(GlobalParam.maxEnemyNum == 3){
				tmpADGold = tmpADGold*0.50f*40;
			}

			if(GlobalParam.langage == 0){
				achiveText = "[ffee88]"+GlobalParam.NumChangeString(setting.Floor(tmpADGold))+" 金币[-]";
			}else{
				achiveText = "[ffee88]"+GlobalParam.NumChangeString(setting.Floor(tmpADGold))+" 金币[-]";
			}
		}else if(rand < 65){
			adBunasType = 1;
			// Gems are twice ClearDansion with a floor of 10; for example 3 gives 6, raised to 10,
			// and 12 gives 24.
			tmpGetGem = PlayerPrefs.GetInt("ClearDansion") * 2;
			if(tmpGetGem < 10){
				tmpGetGem = 10;
			}

			if(GlobalParam.langage == 0){
				achiveText = "[ffee88]"+tmpGetGem+" 魔法石[-]";
			}else{
				achiveText = "[ffee88]"+tmpGetGem+" 魔法石[-]";
			}
		}else if(rand < 85){
			adBunasType = 2;
			if(GlobalParam.langage == 0){
				achiveText = "[ffee88]20 特殊点[-]";
			}else{
				achiveText = "[ffee88]20 特殊点[-]";
			}
		}else{
			adBunasType = 3;
			if(GlobalParam.langage == 0){
				achiveText = "[ffee88]2 宝箱[-]";
			}else{
				achiveText = "[ffee88]2 宝箱[-]";
			}
		}

		if(GlobalParam.langage == 0){
			text.text = "如果你现在看视频广告，你可以得到"+achiveText+"!";
		}else{
			text.text = "如果你现在看视频广告，你可以得到"+achiveText+"!";
		}
	}

	//動広告再生ボタンを押したとき
	public void ShowAdMoviewButton(){
		// The flag blocks repeat requests until the reward is paid or a new offer is rolled.
		if(!AdMovieShowFlg){
			GoogleMobileAd.LoadRewardedVideo();
			setting.adLoadObj[0].SetActive(true);
			setting.adLoadObj[1].SetActive(true);
			AdMovieShowFlg = true;
		}
	}


	//広告のリワードを受け取る
	public void CallGetAdBunas(){
		Invoke("GetAdBunas",0.5f);
	}

	void GetAdBunas(){
		string achiveText = string.Empty;
		// adBunasType and the stored amounts come from the last ShowAdBunas call.
		switch(adBunasType){
		case(0):
			//ゴールドをくれる;
			GetGold(tmpADGold);
				break;
		case(1)://魔法石を渡す
				GetGem();
				break;
		case(2):
				PlayerPrefs.SetInt("ParkPoint",PlayerPrefs.GetInt("ParkPoint")+20);
			if(GlobalParam.langage == 0){
				achiveText = "获得 20 特殊点";
			}else{
				achiveText = "获得 20 特殊点";
			}

			setting.battleView.ShowGetInfomation(achiveText,3);

				break;
		case(3):
				PlayerPrefs.SetInt("HaveTorejyar",PlayerPrefs.GetInt("HaveTorejyar")+2);
			if(GlobalParam.langage == 0){
				achiveText = "获得 2 个宝箱";
			}else{
				achiveText = "获得 2 个宝箱";
			}

			setting.battleView.ShowGetInfomation(achiveText,4);
				break;
		}

		setting.soundController.SoundPlay(42);
		setting.gameControoler.CallShowYouseiButton();
		PlayerPrefs.SetInt("GiftMissonProgress7",PlayerPrefs.GetInt("GiftMissonProgress7")+1);
		// Clearing the flag lets the next offer request a video again.
		AdMovieShowFlg = false;
	}

	//魔法石の配置処理
	void GetGem(){
		Vector3 pos = new Vector3(0,0,0);
		GameObject particle = Instantiate(setting.dropGem,pos,setting.dropGem.transform.rotation);
		// Caps the pickup effect at 5 particles.
		particle.GetComponent<ParticleSystem>().maxParticles = 5;
		GlobalParam.haveGem+=tmpGetGem;
		// The new gem total is written to PlayerPrefs right away.
		PlayerPrefs.SetInt("HaveGem",GlobalParam.haveGem);
		string achiveText = string.Empty;
		if(GlobalParam.langage == 0){
			achiveText = "获得 "+tmpGetGem+" 魔法石";
		}else{
			achiveText = "获得 "+tmpGetGem+" 魔法石";
		}

		setting.battleView.ShowGetInfomation(achiveText,1);
	}

	void GetGold(double gold){
		Vector3 pos = new Vector3(0,0,0);
		GameObject heal = setting.Pool.InstangeObj3(pos,setting.Pool.instanceObj3.transform.rotation);//受け取りエフェクトを出す
		heal.GetComponent<ParticleSystem>().maxParticles = 5;
		// goldCount and count are shared with GetGoldSoundPlay, and resetting them here gives each
		// grant four coin sounds.
		goldCount = 4;
		count = 0;
		// The effect's GetGold component receives the floored amount.
		heal.GetComponent<GetGold>().gertGold = setting.Floor(gold);
		StartCoroutine("GetGoldSoundPlay");
		string achiveText = string.Empty;
		if(GlobalParam.langage == 0){
			achiveText = "收到 "+GlobalParam.NumChangeString(setting.Floor(gold))+" 金币";
		}else{
			achiveText = "收到 "+GlobalParam.NumChangeString(setting.Floor(gold))+" 金币";
		}
		setting.battleView.ShowGetInfomation(achiveText,0);
	}

	/// <summary>
	/// Plays sound 27 every 0.1 s while count is below goldCount, then stops itself by name; with
	/// goldCount 4 that is four sounds over about 0.4 s.
	/// </summary>
	IEnumerator GetGoldSoundPlay(){

		while(true){
			if(count < goldCount){
				setting.soundController.SoundPlay(27);
				count ++;
			}else{
				StopCoroutine("GetGoldSoundPlay");
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	//妖精　魔法力を回復
	void GetMP(){
		//表示テキストを表す
		string achiveText = string.Empty;
		if(GlobalParam.langage == 0){
			achiveText = "填满25次魔法值";
		}else{
			achiveText = "填满25次魔法值";
		}
		setting.battleView.ShowGetInfomation(achiveText,2);

		// Adds 25 and clamps to MaxMP; for example 90 of 100 becomes 115 and is cut to 100.
		GlobalParam.nowMP += 25;
		if(GlobalParam.nowMP > GlobalParam.MaxMP){
			GlobalParam.nowMP = GlobalParam.MaxMP;
		}
		setting.magicControoler.ShowMPBar();
	}


}
