/*
 * Drives battle flow as a state machine over GlobalParam.nowStep and nextStep. Whenever nextStep
 * is set, Update runs that step's one-time setup, copies it to nowStep and clears nextStep to
 * NONE. While nextStep is NONE, Update runs per-frame logic for the current step, such as the boss
 * timer. Setup steps reset shared battle data, schedule enemy spawns through Invoke, switch UI
 * buttons and BGM, and save progress in PlayerPrefs. Enemies live in the shared
 * setting.enemyControoler slots, which BuildEnemy fills and the reset, boss and game-over paths
 * empty.
 */
using UnityEngine;
using System.Collections;
using System;

public class BattleControoler : MonoBehaviour {

	private SettingManerger setting;
	private float gameClearAddTime;
	public GameObject petObj;

	public UILabel stageLabel;

	void Awake () {
		// Hands the shared setting object to EnemyDataBuilder; setting nextStep to NORMALBATTLE
		// makes the first Update run the normal-battle setup.
		setting = GameObject.FindWithTag("Setting").GetComponent<SettingManerger>();
		EnemyDataBuilder.setting=setting;
		GlobalParam.nextStep = GlobalParam.STEP.NORMALBATTLE;
		//背景を決める
		int bgNum=2;
		// The floor pool grows by one for every ten cleared dungeons, starting from 2 and capped
		// at 19. For example, ClearDansion 35 gives bgNum 5, so Random.Range picks Floor_0 to
		// Floor_4, since its maximum is exclusive.
		if(bgNum+PlayerPrefs.GetInt("ClearDansion")/10<19){
			bgNum+=PlayerPrefs.GetInt("ClearDansion")/10;
		}else{
				bgNum=19;
		}
		int floorNum = UnityEngine.Random.Range(0,bgNum);
		GameObject Floor  = Resources.Load("Floor/Floor_"+floorNum) as GameObject;
		Vector3 pos = new Vector3(Floor.transform.position.x,Floor.transform.position.y-0.3f,Floor.transform.position.z);
		GameObject.Instantiate(Floor,pos,Floor.transform.rotation);
	}
		void Update () {
				if(GlobalParam.nextStep == GlobalParam.STEP.NONE){
						switch (GlobalParam.nowStep){
						// The boss intro step moves on to BOSSBATTLE on the frame after its setup
						// ran.
						case GlobalParam.STEP.BOSSBATTLESANBUY:
								GlobalParam.nextStep = GlobalParam.STEP.BOSSBATTLE;
								break;
						case GlobalParam.STEP.BOSSBATTLE:
								// The boss occupies slot 0; the timer counts down only while the
								// boss reports standby, and running out leads to GAMEOVER.
								if( setting.enemyControoler[0] != null) {
										if(setting.enemyControoler[0].stanbyFlg){
												GlobalParam.bossBattleTime-=Time.deltaTime;
												if(GlobalParam.bossBattleTime<0){
														GlobalParam.nextStep = GlobalParam.STEP.GAMEOVER;
											 }else{
													setting.battleView.ShowBossBattleTimeBar();
											 }
										}
					 
								}

								break;
						case GlobalParam.STEP.GAMEOVER:
								// Game over immediately queues a fresh normal battle.
								GlobalParam.nextStep =GlobalParam.STEP.NORMALBATTLE;
								break;
						case GlobalParam.STEP.GAMECLEAR:
								// Waits more than 2 seconds after a clear. It then loads the
								// Dungeon scene if the next mission number is a multiple of
								// bossHPKeisuuBetweenStage (StartMissionID 9 with a value of 10
								// gives 10 % 10 == 0); otherwise it restarts a normal battle.
								gameClearAddTime+=Time.deltaTime;
								if(gameClearAddTime>2f){
										gameClearAddTime=0;
									if ((GlobalParam.StartMissionID+1)% GlobalParam.bossHPKeisuuBetweenStage == 0) {
											Application.LoadLevel("Dungeon");
											
									}else {
												GlobalParam.nextStep = GlobalParam.STEP.NORMALBATTLE;
									}
								}
								break;
			}

		}else{
					switch(GlobalParam.nextStep){
							case GlobalParam.STEP.NORMALBATTLE:
									// GameDataReset recomputes StartMissionID and maxEnemyNum, so
									// it must run before the stage label and spawn loop below read
									// them.
									GameDataReset();
									setting.gameControoler.menuOpenButton.SetActive(true);
									setting.battleView.bossBattleTimeBar.gameObject.SetActive(false);
									setting.bossBattleButton[0].SetActive(false);
									setting.bossBattleButton[2].SetActive(true);
									stageLabel.gameObject.SetActive(true);
									stageLabel.text="地图 "+(GlobalParam.StartMissionID+1);
									//もしダンジョンのボスをクリアしていないならボスボタンを有効
									if(PlayerPrefs.GetInt("PreClearMissonID")==GlobalParam.StartMissionID){
											setting.bossBattleButton[1].SetActive(true);
											setting.battleView.bossApeerBar.gameObject.SetActive(false);
									}else{
											setting.bossBattleButton[1].SetActive(false);
											setting.battleView.bossApeerBar.gameObject.SetActive(true);
											setting.battleView.ShowBossApperBar();
									}
							//敵をステージ数に応じて出現
									float addTime = 0;
									// Spawns are staggered 0.15 s apart; three enemies get delays
									// of 0, 0.15 and 0.30.
									for( int i=0; i<GlobalParam.maxEnemyNum; i++ ) {
											AddEnemy(addTime);
											addTime+=0.15f;
									}

								//ゲームテキスト始動
								if(GlobalParam.escapeFlg){
									GlobalParam.escapeFlg=false;
								}else{
										setting.battleView.ShowGameText(0);
								}
								//BGM変更
									if ((GlobalParam.StartMissionID+1)% GlobalParam.bossHPKeisuuBetweenStage == 0) {
										setting.soundController.CallBGMChange(2);
									}else{
											setting.soundController.CallBGMChange(0);
									}
									//チュートリアル確認
									if(PlayerPrefs.GetInt("TrainingTyutorealFlg0")==0){
											Invoke("CallTyutoreal1",1f);
									}else if(PlayerPrefs.GetInt("TrainingTyutorealFlg6")==0 && GlobalParam.StartMissionID>=1){
											Invoke("CallTyutoreal6",1f);
									}else if(PlayerPrefs.GetInt("TrainingTyutorealFlg5")==0 && GlobalParam.StartMissionID==10){
											Invoke("CallTyutoreal5",1f);
									}


							//MP有無の確認
							setting.magicControoler.ShowMPBar();
								break;
							case GlobalParam.STEP.BOSSBATTLESANBUY:
									setting.soundController.CallBGMStop();
									GlobalParam.bossFlg=true;
									// The boss time limit is the base maximum plus
									// abirtyBunas[24].
									GlobalParam.bossBattleTime=GlobalParam.bossBattleMaxTime+GlobalParam.abirtyBunas[24];
								
									stageLabel.gameObject.SetActive(false);
									setting.battleView.bossApeerBar.gameObject.SetActive(false);
									setting.battleView.bossBattleTimeBar.gameObject.SetActive(true);
									setting.gameControoler.menuOpenButton.SetActive(false);
									setting.bossBattleButton[0].SetActive(true);
									setting.bossBattleButton[1].SetActive(false);
									setting.bossBattleButton[2].SetActive(false);
									setting.battleView.ShowBossBattleTimeBar();
								//ボスのバトルバーを初期化
									setting.bossHPBar.value=1f;
									setting.bossHPBarLabel.gameObject.SetActive(false);
									// Every live enemy is taken out of standby and destroyed
									// before the BOSSBATTLE setup spawns the boss.
									for( int i=0; i<setting.enemyControoler.GetLength(0); i++ ){
										if( setting.enemyControoler[i] != null ){
											setting.enemyControoler[i].stanbyFlg=false;
											setting.enemyControoler[i].DestroyObj();
										}
									}
								
								setting.battleView.ShowGameText(1);
								//カウンタタ一を消す
								setting.counterChainObj.SetActive(false);
								GlobalParam.counterChain=0;
								// Cancels every pending BuildEnemy call, including retries; with
								// bossFlg now set, any such call would spawn a boss.
								CancelInvoke("BuildEnemy");
								break;
						case GlobalParam.STEP.BOSSBATTLE:
							if ((GlobalParam.StartMissionID+1)% GlobalParam.bossHPKeisuuBetweenStage == 0) {
								setting.soundController.CallBGMChange(3);
							}else{
								setting.soundController.CallBGMChange(1);
							}
							// With bossFlg set, this delayed BuildEnemy spawns the boss into slot
							// 0.
							AddEnemy(1);
							break;
						case GlobalParam.STEP.GAMECLEAR:
									setting.soundController.CallBGMStop();
									setting.soundController.SoundPlay(7);
								// Progress is saved only when the cleared mission beats the stored
								// best; this also stores the gauge value that GameDataReset starts
								// from next time.
								if(PlayerPrefs.GetInt("ClearDansion")<GlobalParam.StartMissionID){
										PlayerPrefs.SetInt("ClearDansion",GlobalParam.StartMissionID);
										PlayerPrefs.SetInt("BossApperBar",GlobalParam.clearMaxpoint);

										//アドモブ
											if(GlobalParam.StartMissionID>PlayerPrefs.GetInt("GiftMissonProgress8")){
													PlayerPrefs.SetInt("GiftMissonProgress8",GlobalParam.StartMissionID);
													//哀怨漫なボスならFullAddMobの再生を行う
													if((GlobalParam.StartMissionID+2)%GlobalParam.bossHPKeisuuBetweenStage==0 && GlobalParam.StartMissionID>10){
															GoogleMobileAd.LoadInterstitialAd();
													}
											}
								}
								setting.battleView.ShowGameText(2);
								break;
				
						case GlobalParam.STEP.GAMEOVER:
							setting.soundController.CallBGMStop();
							stageLabel.gameObject.SetActive(true);
									for( int i=0; i<setting.enemyControoler.GetLength(0); i++ ){
										if( setting.enemyControoler[i] != null ){
											setting.enemyControoler[i].stanbyFlg=false;
											setting.enemyControoler[i].DestroyObj();
										}
									}
							
								setting.battleView.ShowGameText(3);
								
								// Makes the next NORMALBATTLE setup skip its start text.
								GlobalParam.escapeFlg=true;
								break;
				
					}

						// Promoting nextStep and then clearing it to NONE makes each setup branch
						// run once per request.
						GlobalParam.nowStep=GlobalParam.nextStep;
						GlobalParam.nextStep=GlobalParam.STEP.NONE;

				}
		}



		//ゲーム開始前にパラメータを格納
		void GameDataReset () {

		//ボス戦フラグをリセット
			GlobalParam.bossFlg = false;
		//敵から攻撃
			GlobalParam.enemyAttackStarttime = 0;
		//パーリー成功の初期化
			GlobalParam.paryAttackFlg = false;
        //かわし成功の初期化
        GlobalParam.voidAttackFlg = false;

				//クリア経験値をリセット
				GlobalParam.clearpoint = 0;
				//ボス戦フラグをリセット
				GlobalParam.bossFlg = false;
				//ボス戦の制限時間
				GlobalParam.bossBattleTime=0;
			//以前クリアしていたゲージから始める
			GlobalParam.clearpoint = PlayerPrefs.GetInt("BossApperBar");

				//開始エリアの登録(ダンジョンでの最終進行度+1にする
				GlobalParam.StartMissionID=PlayerPrefs.GetInt("ClearDansion")+1;

				//敵の攻撃回数の初期化
				GlobalParam.enemyAttackNum=0;

				//連携数の初期化
				GlobalParam.counterChain=0;

				//ジェム体制回数の初期化
				GlobalParam.gemDropRetyageCount=0;

				//カウンタタ一を消す
				setting.counterChainObj.SetActive(false);

				// Destroys any enemies left over from the last battle before new enemy data is
				// built.
				for( int i=0; i<setting.enemyControoler.GetLength(0); i++ ) {
						if( setting.enemyControoler[i] != null ) {
							setting.enemyControoler[i].stanbyFlg=false;
							setting.enemyControoler[i].DestroyObj();
						}
				}

				EnemyDataBuilder.InstanceEnemyData();

				// Enemy count depends on cleared dungeons: below 4 gives 1, 4 to 48 gives 2, and
				// 49 or more gives 3.
				if(PlayerPrefs.GetInt("ClearDansion")<4)
				{
					GlobalParam.maxEnemyNum=1;
					//敵が2体の時の判定を行う
				}else if (PlayerPrefs.GetInt("ClearDansion") < 49) {

					GlobalParam.maxEnemyNum=2;
				} else {
						GlobalParam.maxEnemyNum=3;

				}

				// The pet appears once GiftMissonProgress8, which GAMECLEAR raises to the record
				// mission, reaches 9.
				if(PlayerPrefs.GetInt("GiftMissonProgress8")>=9){
						petObj.SetActive(true);
				}else{
						petObj.SetActive(false);
				}
				
		}

		//時間をあけて敵を追加
		public void AddEnemy(float addTime){
				// Uses Invoke, so BuildEnemy runs later and can be cancelled by name, as the boss
				// intro does.
				Invoke("BuildEnemy",addTime);
		}

		//敵を生成する
		void BuildEnemy(){

				//敵生成フラグ
				bool addEnemyFlg = false;

				//ボス戦かどうかの判定
				if( GlobalParam.bossFlg ) {
						int bossBackGround=GlobalParam.StartMissionID % MissionData.AreaDatas.GetLength(0);

						//スポーンさせる
						GameObject bossEnemyObj = Instantiate(setting.bossEnemyObj);
						// Scale is multiplied by column 1 of the boss data row read as a
						// percentage, so 150 gives 1.5 times; the tween target is then set to that
						// final scale.
						bossEnemyObj.transform.localScale *= MonsterData.BossMonstarDBData[PlayerPrefs.GetInt("BossEnemyID"),1]/100f;
						bossEnemyObj.GetComponent<TweenScale>().to=bossEnemyObj.transform.localScale;

						bossEnemyObj.GetComponent<EnemyControoler>().enemyID = PlayerPrefs.GetInt("BossEnemyID");
						bossEnemyObj.GetComponent<EnemyControoler>().setting = setting;
						bossEnemyObj.GetComponent<EnemyControoler>().dataIndex = 0;
						setting.enemyControoler[0] = bossEnemyObj.GetComponent<EnemyControoler>();
						
						//生成に成功したらフラグをオンにする
						addEnemyFlg = true;


				}else
				{
						//空のスロットに敵を追加していく
						for( int i=0; i<setting.enemyControoler.GetLength(0);i++ ) {
							// Fills only the first empty slot per call; EnemyChoice's [0] is used
							// as the enemy ID and data row, and [1] as the prefab index.
							if( setting.enemyControoler[i] == null ) {
									//敵をランダム算出
									int[] EnemyInfor = EnemyDataBuilder.EnemyChoice();
									//スポーンさせる

									GameObject EnemyObj = Instantiate(setting.enemyObj[EnemyInfor[1]]);
									EnemyObj.transform.localScale *= MonsterData.MonstarDBData[EnemyInfor[0],1]/100f;
									EnemyObj.GetComponent<TweenScale>().to=EnemyObj.transform.localScale;

									EnemyObj.GetComponent<EnemyControoler>().enemyID = EnemyInfor[0];
									EnemyObj.GetComponent<EnemyControoler>().setting = setting;
									EnemyObj.GetComponent<EnemyControoler>().dataIndex = i;
									setting.enemyControoler[i] = EnemyObj.GetComponent<EnemyControoler>();
									//生成に成功したらフラグをオンにする
									addEnemyFlg = true;
									break;
							}
						}


				}

				//敵が追加されなかったら0.5秒ずつ遅らせて呼び出す
				if(!addEnemyFlg){

					// When every slot is occupied, tries again every 0.5 s until a slot is empty.
					AddEnemy (0.5f);

				}
			
		}


	/// <summary>
	/// The first tutorial also starts the polling coroutine that hides its hand once the saved
	/// progress passes 5.
	/// </summary>
	private void CallTyutoreal1(){
			setting.tyutorealControoler.CallShowText(0);
			StartCoroutine("CheckTyutorealTap");
	}

	private void CallTyutoreal5(){
			setting.tyutorealControoler.CallShowText(5);
	}

	private void CallTyutoreal6(){
			setting.tyutorealControoler.CallShowText(6);
	}

	IEnumerator CheckTyutorealTap () {
		while(true){
				// Polls every 0.1 s and expects the saved value to be a numeric string that parses
				// as a long.
				if(long.Parse(PlayerPrefs.GetString("GiftMissonProgress0"))>5){
					StopCoroutine("CheckTyutorealTap");
					setting.tyutorealControoler.tyutorealHand[0].SetActive(false);
				}
				yield return new WaitForSeconds (0.1f);
		}
	}


}
