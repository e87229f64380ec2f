/*
 * Runs one enemy from spawn to death. Start places it, takes its HP from EnemyDataBuilder and
 * plays its grow tween, after which StanbyOn lets Update count down to random attacks. An attack
 * shows a sign, raises the global attack flags and is resolved by AttackHit 0.5 s later. SetDamage
 * lowers HP and calls Dead at zero, which pays gold, mission progress, MP and gems, then either
 * clears the stage for a boss or advances the boss gauge and asks BattleControoler for a new
 * enemy.
 */
using UnityEngine;

// 敵キャラ：出現(TweenScale)、被ダメージ、撃破報酬、プレイヤーへの攻撃
public class EnemyControoler : MonoBehaviour {

	public SettingManerger setting;
	public int enemyID;
	public int dataIndex;
	public bool stanbyFlg;
	public double HP;
	public double MaxHP;
	public Vector3 centerPos;
	public Transform _tramsForm;
	public GameObject[] attackSign;//0 赤(ノーマル) 1 青(ヘビィ)

	private TweenScale tweenScale;
	private float attackAddTime;
	private int attackType = -1;//攻撃中の種類(-1 なし)

	void Start () {
		_tramsForm = GetComponent<Transform>();
		// 通常の敵は出現数に合わせて横に並べる
		if(!GlobalParam.bossFlg){
			// Centres the row on x 0 with 1.5 spacing; for example, with maxEnemyNum 3, dataIndex
			// 0, 1 and 2 move by -1.5, 0 and +1.5.
			_tramsForm.position = _tramsForm.position + new Vector3((dataIndex - (GlobalParam.maxEnemyNum - 1) / 2f) * 1.5f, 0, 0);
		}
		// centerPos is 1 unit above the placed position and is where the gold, gems and treasure
		// box appear.
		centerPos = new Vector3(_tramsForm.position.x, _tramsForm.position.y + 1f, _tramsForm.position.z);
		MaxHP = EnemyDataBuilder.EnemyBaseHP();
		HP = MaxHP;
		// The first attack waits 2 to 5 s, and later attacks wait 3 to 6 s.
		attackAddTime = Random.Range(2f, 5f);
		tweenScale = GetComponent<TweenScale>();
		// The tween restarts from its beginning. StanbyOn removes itself as the handler, so the
		// reverse play in Dead does not set standby again.
		tweenScale.onFinished = StanbyOn;
		tweenScale.ResetToBeginning();
		tweenScale.PlayForward();
	}

	void StanbyOn(){
		tweenScale.onFinished = null;
		stanbyFlg = true;
	}

	void Update () {
		// Counts down only while idle in a normal or boss battle, with no window, menu or step
		// change pending, so time spent in menus is not counted.
		if(stanbyFlg && attackType == -1 && GlobalParam.enemyAttackFlg && !GlobalParam.WindowOpenFlg && !GlobalParam.openMenuButtonFlg
			&& GlobalParam.nextStep == GlobalParam.STEP.NONE && (GlobalParam.nowStep == GlobalParam.STEP.NORMALBATTLE || GlobalParam.nowStep == GlobalParam.STEP.BOSSBATTLE)){
			attackAddTime -= Time.deltaTime;
			// When the global cap is reached, the countdown stays below zero and the attack starts
			// on the first frame a slot is free.
			if(attackAddTime < 0 && GlobalParam.enemyAttackNum < GlobalParam.enemyMaxAttackNum){
				attackAddTime = Random.Range(3f, 6f);
				StartAttack();
			}
		}
	}

	//攻撃開始 (0 ノーマル:赤, 1 ヘビィ:青)
	void StartAttack(){
		int type = 0;
		// ヘビィアタックはブロックのチュートリアルを終えてから
		if(PlayerPrefs.GetInt("counterTyutoreal1") >= 3 && Random.Range(0,2) == 1){
			type = 1;
		}
		//初めての攻撃はチュートリアルを出す
		if(PlayerPrefs.GetInt("TrainingTyutorealFlg" + (type + 2)) == 0){
			// If this attack type's tutorial has not been shown yet, the enemy shows it instead
			// and skips this attack; the next try comes after the new 3 to 6 s wait.
			setting.tyutorealControoler.CallShowText(type + 2);
			return;
		}
		attackType = type;
		GlobalParam.enemyAttackNum++;
		if(type == 0){
			GlobalParam.paryAttackFlg = true;
		}else{
			GlobalParam.voidAttackFlg = true;
		}
		// PlayerControolerと同じ時計 (分*60000+秒*1000+ミリ秒)
		GlobalParam.enemyAttackStarttime = System.DateTime.Now.Minute*60000 + System.DateTime.Now.Second*1000 + System.DateTime.Now.Millisecond;
		attackSign[type].SetActive(true);
		//カウンターのチュートリアル中は時間を止めてスワイプを待つ
		if(GlobalParam.counterTyutorealFlg && PlayerPrefs.GetInt("counterTyutoreal" + (type + 1)) < 3){
			// Invoke runs on scaled time, so while timeScale is 0 the hit below waits until time
			// runs again.
			Time.timeScale = 0;
			GlobalParam.openMenuButtonFlg = true;
		}
		Invoke("AttackHit", 0.5f);
	}

	void AttackHit(){
		// The player's matching success flag decides whether the hit is avoided: parry for type 0,
		// void for type 1.
		bool guardFlg = attackType == 0 ? setting.playerControoler.parySuccseceFlg : setting.playerControoler.voidSuccseceFlg;
		if(!guardFlg){
			if(GlobalParam.autoCounterFlg || GlobalParam.AutoCounterNum > 0){
				setting.playerControoler.AutoCounter();
			}else{
				setting.playerControoler.GetDamage(attackType);
			}
		}
		AttackEnd();
	}

	void AttackEnd(){
		// The attackType check makes repeat calls from Dead or DestroyObj do nothing, and
		// CancelInvoke drops a pending hit so it never lands after the attack is over.
		if(attackType != -1){
			CancelInvoke("AttackHit");
			attackSign[attackType].SetActive(false);
			attackType = -1;
			GlobalParam.paryAttackFlg = false;
			GlobalParam.voidAttackFlg = false;
			// GameDataResetで0に戻っている場合がある
			if(GlobalParam.enemyAttackNum > 0){
				GlobalParam.enemyAttackNum--;
			}
		}
	}

	public void SetDamage(double damage){
		HP -= damage;
		// HP is clamped at 0, so the boss bar's value bottoms out at 0.
		if(HP < 0){
			HP = 0;
		}
		if(GlobalParam.bossFlg){
			setting.bossHPBar.value = (float)(HP / MaxHP);
			setting.bossHPBarLabel.gameObject.SetActive(true);
			setting.bossHPBarLabel.text = GlobalParam.NumChangeString(HP);
		}
		if(HP <= 0){
			Dead();
		}
	}

	//撃破
	void Dead(){
		stanbyFlg = false;
		AttackEnd();
		int type = GlobalParam.bossFlg ? 1 : 0;

		// Gold comes from the pool at centerPos, and its amount depends on MaxHP and on whether
		// this was the boss.
		GameObject gold = setting.Pool.InstangeObj3(centerPos, setting.Pool.instanceObj3.transform.rotation);
		gold.GetComponent<GetGold>().gertGold = GetState.GetDefaltGetSoul(MaxHP, type);
		setting.soundController.SoundPlay(27);

		//ミッション (1 討伐数, 2 ボス討伐数)
		PlayerPrefs.SetInt("GiftMissonProgress" + (type + 1), PlayerPrefs.GetInt("GiftMissonProgress" + (type + 1)) + 1);

		//撃破ごとのMP回復 (1/100単位)
		if(GlobalParam.abirtyBunas[32] > 0){
			// The bonus is stored in hundredths of MP; for example, 150 adds 1.5 MP, capped at
			// MaxMP.
			GlobalParam.nowMP += GlobalParam.abirtyBunas[32] / 100f;
			if(GlobalParam.nowMP > GlobalParam.MaxMP){
				GlobalParam.nowMP = GlobalParam.MaxMP;
			}
			PlayerPrefs.SetFloat("NowMP", GlobalParam.nowMP);
			setting.magicControoler.ShowMPBar();
		}

		DropGem(type);

		if(GlobalParam.torejyarDropFlg){
			GlobalParam.torejyarDropFlg = false;
			Instantiate(setting.torejyarBoxObj, centerPos, setting.torejyarBoxObj.transform.rotation);
			if(GlobalParam.langage == 0){
				setting.battleView.ShowGetInfomation("获得 1 个宝箱",4);
			}else{
				setting.battleView.ShowGetInfomation("获得 1 个宝箱",4);
			}
		}

		if(type == 1){
			GlobalParam.nextStep = GlobalParam.STEP.GAMECLEAR;
			//転生ボーナスの残り回数
			if(PlayerPrefs.GetInt("PrestageBunasNum") > 0){
				PlayerPrefs.SetInt("PrestageBunasNum", PlayerPrefs.GetInt("PrestageBunasNum") - 1);
				if(PlayerPrefs.GetInt("PrestageBunasNum") == 0){
					Destroy(setting.prestagePowerEffInstanceObj);
				}
			}
		}else{
			AddClearPoint();
			setting.battleControoler.AddEnemy(0.5f);
		}

		// The slot is freed at once, while the object shrinks and is destroyed when the reverse
		// tween ends.
		setting.enemyControoler[dataIndex] = null;
		tweenScale.PlayReverse();
		Destroy(gameObject, tweenScale.duration);
	}

	//魔法石のドロップ (1ステージ3回まで、確率2%+ボーナス21(1/100%単位))
	void DropGem(int type){
		// The chance is (200 + bonus) in 10000, so a bonus of 50 gives 2.5%, with at most 3 drops
		// per stage. A drop gives 1 gem from a normal enemy and 3 from the boss.
		if(GlobalParam.gemDropRetyageCount < 3 && Random.Range(0,10000) < 200 + GlobalParam.abirtyBunas[21]){
			GlobalParam.gemDropRetyageCount++;
			int gem = 1 + type * 2;
			GlobalParam.haveGem += gem;
			PlayerPrefs.SetInt("HaveGem", GlobalParam.haveGem);
			GameObject particle = Instantiate(setting.dropGem, centerPos, setting.dropGem.transform.rotation);
			// The particle count equals the number of gems gained.
			particle.GetComponent<ParticleSystem>().maxParticles = gem;
			Destroy(particle, 2f);
			if(GlobalParam.langage == 0){
				setting.battleView.ShowGetInfomation("获得 " + gem + " 魔法石",1);
			}else{
				setting.battleView.ShowGetInfomation("获得 " + gem + " 魔法石",1);
			}
			// ボス撃破時はGAMECLEARへ進むのでチュートリアルは出さない
			if(type == 0 && PlayerPrefs.GetInt("TrainingTyutorealFlg4") == 0 && !GlobalParam.WindowOpenFlg && GlobalParam.nextStep == GlobalParam.STEP.NONE){
				setting.tyutorealControoler.CallShowText(4);
			}
		}
	}

	//報酬なしで消す
	public void DestroyObj(){
		AttackEnd();
		setting.enemyControoler[dataIndex] = null;
		Destroy(gameObject);
	}

	//通常の敵：ボス出現ゲージを進める
	void AddClearPoint(){
		// Counts only while this map's boss is still locked, that is while PreClearMissonID
		// differs from the current map.
		if(PlayerPrefs.GetInt("PreClearMissonID") != GlobalParam.StartMissionID){
			// Each kill removes 10 points scaled by bonus 25 as a percentage, so 20 removes 12. At
			// 0, the boss button is shown and the gauge is hidden.
			GlobalParam.clearpoint -= (int)(10 * (1f + GlobalParam.abirtyBunas[25] / 100f));
			if(GlobalParam.clearpoint <= 0){
				GlobalParam.clearpoint = 0;
				PlayerPrefs.SetInt("PreClearMissonID", GlobalParam.StartMissionID);
				setting.bossBattleButton[1].SetActive(true);
				setting.battleView.bossApeerBar.gameObject.SetActive(false);
			}
			setting.battleView.ShowBossApperBar();
		}
	}
}
