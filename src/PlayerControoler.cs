/*
 * Drives the player character's melee combat. Taps (mouse releases or auto attack) advance a
 * three-hit combo or fire charged finish and jump attacks, and swipes trigger a block or dodge
 * whose timing against the enemy's attack start decides whether a counter follows. Most timing
 * runs through Invoke and CancelInvoke by method name: an input schedules attackEnableFlgOn to
 * reopen input, ShowSlashEff to pick and spawn the slash effect, then AttackDo for damage, and
 * StanbayMode to reset the combo when no input follows. The flags DamageFlg, counterFlg,
 * DoMagicFlg and attackEnableFlg gate which input is accepted. Magic spends MP, spawns spell
 * objects and runs per-second coroutines that count down buffs kept in GlobalParam.
 */
using UnityEngine;
using System.Collections;

public class PlayerControoler : MonoBehaviour {

	public Animator avatar;
	protected CharacterControoler characterControoler;
	/// <summary>
	/// Index of the next normal combo swing; DoAttack cycles it 0, 1, 2, then back to 0.
	/// </summary>
	private int attackCount = 0;
	/// <summary>
	/// False while a swing, counter or spell is running; DoAttack ignores taps until
	/// attackEnableFlgOn or StanbayMode sets it back.
	/// </summary>
	private bool attackEnableFlg = false;
	/// <summary>
	/// True while a block, dodge or spell is in progress; it blocks both taps and new swipes.
	/// </summary>
	private bool counterFlg = false;
	public bool parySuccseceFlg= false;
	public bool voidSuccseceFlg= false;
	private bool counterAttackFlg = false;
	/// <summary>
	/// Set only when ability bonus 34 is positive and the block or dodge landed more than 350 ms
	/// after the enemy attack began; AttackDo adds that bonus percent to the counter's damage and
	/// clears the flag.
	/// </summary>
	private bool parfectCounterAttackFlg = false;
	/// <summary>
	/// Guards against starting a second AutoCounterRetyage coroutine while one is already
	/// recharging.
	/// </summary>
	private bool StartAutoCounterCrutinFlg = false;
	public int dataIndex;
	public int posIndex;

	public Transform _transform;
	
	public double ATK;
	
	private int effectID = 0;

	private bool DamageFlg;

	private int tmpMagicID;

	/// <summary>
	/// Taps needed to trigger the charged finish attack, counted only while the "Abirty0" pref is
	/// nonzero; CheckCounterBunus can add to the counter.
	/// </summary>
	private int finishAttackMaxCount = 15;
	private int finishAttackCount = 0;

	/// <summary>
	/// Taps needed for the jump attack, counted only while "Abirty6" is nonzero.
	/// </summary>
	private int jumpAttackMaxCount = 40;
	private int jumpAttackCount = 0;

	public int slashEffCount = 0;
	/// <summary>
	/// Last slash-effect row spawned; -1 means none, so the next swing always spawns one.
	/// </summary>
	private int tmpslashEffCount = -1;

	public Vector3 centerPos;

	private GameObject buffObj;
	private GameObject goldUPObj;

	/// <summary>
	/// Seven Euler rotations, one per slashEffCount value 0 to 6; the "0" tables are used when
	/// GlobalParam.playerSex is 0 and the "1" tables otherwise.
	/// </summary>
	public float[,] slashEffRotate0= {{0f,0f,-130f},{-31.5f,45.51f,127.2f},{-49.2f,5.37f,172.8f},
		{-13.9f,-26.6f,-115.6f},{-9.4f,-29.9f,-110.5f},{-25.6f,42f,123.6f},{-49.2f,5.37f,172.8f}};
	/// <summary>
	/// Local positions paired row by row with the rotation table above.
	/// </summary>
	private float[,] slashEffPos0= {{0.34f,0.99f,-0.52f},{0.29f,1.02f,-0.07f},{0.199f,0.752f,1.13f},
		{0.67f,0.66f,0.18f},{0.95f,0.74f,0.24f},{0.68f,1.2f,0.51f},{0.199f,0.752f,1.13f}};

	public float[,] slashEffRotate1= {{0f,0f,-130f},{-31.8f,45.32f,123.7f},{-69f,-8.33f,-169f},
		{-10.5f,-25.3f,-114.3f},{-10.4f,-14.8f,-114.7f},{-14.7f,-12f,-111.2f},{-69f,-8.33f,-169f}};
	private float[,] slashEffPos1= {{0.758f,0.546f,-0.84f},{0.303f,1.03f,-0.06f},{0.19f,1.05f,1.24f},
		{0.51f,0.53f,-0.32f},{0.76f,0.7f,-0.01f},{0.943f,0.252f,0.073f},{0.19f,1.05f,1.24f}};

	private SettingManerger setting;

	// Use this for initialization
	void Start () {
		// The animator is fetched first because DoAttack, OnSwipe and ShowSlashEff all read or
		// play its states.
		avatar = GetComponent<Animator>();
		attackEnableFlg = true;
		avatar.SetBool("AttackEnd",true);

		characterControoler = GetComponent<CharacterControoler>();
		_transform = GetComponent<Transform>();
		// Passes this unit's data and position indices on to the shared CharacterControoler.
		characterControoler.dataIndex = dataIndex;
		characterControoler.posDataIndex = posIndex;

		setting = GameObject.FindWithTag("Setting").GetComponent<SettingManerger>();

		// Fixed point 1.2 above and 0.1 forward (z) of the spawn position; EndCounter places the
		// guard effect here, so it does not follow later movement.
		centerPos = new Vector3 (_transform.position.x, _transform.position.y + 1.2f, _transform.position.z + 0.1f);

		GetPlayerState ();

		// A saved "AutoFlg" of 0 turns auto attack off and greys out the button; any other value
		// starts the auto-attack routine and shows the button as on.
		if (PlayerPrefs.GetInt ("AutoFlg") == 0) {
			GlobalParam.autoAttack = false;
			setting.gameControoler.autoButton.GetComponentInChildren<UILabel>().color = setting.ButtonDisEnableColor;
			if(GlobalParam.langage==0){
				setting.gameControoler.autoButton.GetComponentInChildren<UILabel>().text = "自动攻击\nOFF";
			}else{
				setting.gameControoler.autoButton.GetComponentInChildren<UILabel>().text = "自动攻击\nOFF";
			}
		} else {
						setting.gameControoler.StartAutoAttackCrutin ();
						setting.gameControoler.autoButton.GetComponentInChildren<UILabel>().color = setting.ButtonEnableColor;
						GlobalParam.autoAttack = true;
						if(GlobalParam.langage==0){
							setting.gameControoler.autoButton.GetComponentInChildren<UILabel>().text = "自动攻击\nON";
						}else{
							setting.gameControoler.autoButton.GetComponentInChildren<UILabel>().text = "自动攻击\nON";
						}
				}

		//persistant bunas
		if (GlobalParam.buffTime > 0f) {
			buffObj = Instantiate (setting.MagicObj [2], gameObject.transform.position, setting.MagicObj [tmpMagicID].transform.rotation);
			StartCoroutine("BuffTimeCount");
		}
		if (GlobalParam.goldUpTime > 0f) {
			goldUPObj = Instantiate (setting.MagicObj [3], gameObject.transform.position, setting.MagicObj [tmpMagicID].transform.rotation);
			StartCoroutine("GoldTimeCount");
		}
		if (GlobalParam.PetBustBunasTime > 0f) {
			setting.petControoler.StartPetBurst();
			StartCoroutine("DragonGuffTimeCount");
		}
		// If an auto-counter recharge was still pending, restart its coroutine; StopCoroutine
		// first keeps two copies from running. Otherwise the auto-counter charges are refilled to
		// ability bonus 35.
		if (GlobalParam.AutoCounterRetyageTime > 0) {
			StartAutoCounterCrutinFlg = true;
			StopCoroutine("AutoCounterRetyage");
			StartCoroutine("AutoCounterRetyage");
		}else{
			GlobalParam.AutoCounterNum = GlobalParam.abirtyBunas[35];
		}
		if(PlayerPrefs.GetInt("PrestageBunasNum")>0){
			setting.prestagePowerEffInstanceObj = Instantiate(setting.prestagePowerEff,gameObject.transform.position,setting.prestagePowerEff.transform.rotation);
		}
	}

	/// <summary>
	/// Loads attack power from the saved unit level and shows the magic button only when max MP is
	/// above 1. GetPlayerLevelUpStats differs only in passing false as the first argument.
	/// </summary>
	public void GetPlayerState () {
		ATK = GetState.GetUnitParam (true, PlayerPrefs.GetInt ("unitLevel" + GlobalParam.playerDataIndex));
		if(GlobalParam.MaxMP>1f){
			setting.magicButton.SetActive(true);
		}else{
			setting.magicButton.SetActive(false);
		}
	}

	public void GetPlayerLevelUpStats(){
		ATK = GetState.GetUnitParam (false, PlayerPrefs.GetInt ("unitLevel" + GlobalParam.playerDataIndex));
	}

	// Update is called once per frame
	void LateUpdate () {
		// Releasing any of the three mouse buttons counts as one tap.
		if(Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(2)){
			DoAttack();
		}
	}

	//オートや外部の攻撃関数
	public void DoAttack(){
		// Taps are dropped while knocked down, while blocking, dodging or casting, or while a menu
		// is open.
		if (!DamageFlg && !counterFlg&&!GlobalParam.openMenuButtonFlg) {
			// An inactive or disabled animator also lets the tap through, so attacks keep firing
			// when the avatar is not animating.
			if (attackEnableFlg||!avatar.isActiveAndEnabled) {
				GlobalParam.tapCount++;
				attackEnableFlg = false;
				float delay = 0.6f;
				float delay2 = (float)0.2;

				// Both special attacks charge one step per accepted tap while their ability is
				// owned. Finish is checked first, so when both counters are full the finish attack
				// fires and the jump attack waits.
				if(PlayerPrefs.GetInt("Abirty0")!=0){
					finishAttackCount++;
				}
				if(PlayerPrefs.GetInt("Abirty6")!=0){
					jumpAttackCount++;
				}
						if (finishAttackCount >= finishAttackMaxCount) {
								
							avatar.Play ("RunAttack_Front");

							if (GlobalParam.playerSex == 0) {
								delay = 0.8f;
								delay2 = 0.4f;
							} else {
								delay = 0.8f;
								delay2 = 0.3f;
							}
						} else if (jumpAttackCount >= jumpAttackMaxCount) {
								avatar.Play ("JumpAttack");
							if (GlobalParam.playerSex == 0) {
								delay = 0.7f;
								delay2 = 0.3f;
							} else {
								delay = 0.7f;
								delay2 = 0.2f;
							}
						} else {
								// Normal combo: each swing waits 0.29 to 0.31 s before input
								// reopens and 0.05 to 0.08 s before the slash effect.
								switch (attackCount) {
						case 0:
								avatar.PlayInFixedTime ("Attack01");
								avatar.Play ("Attack01");
								delay = (float)0.29;
								delay2 = (float)0.05;
								characterControoler.setting.soundController.SoundPlay(12);
								break;
						case 1:
								avatar.Play ("Attack00");
								delay = (float)0.29;
								delay2 = (float)0.05;
								characterControoler.setting.soundController.SoundPlay(12);
								break;
						case 2:
								avatar.Play ("Attack02");
								delay = (float)0.31;
								delay2 = (float)0.08;
								characterControoler.setting.soundController.SoundPlay(12);
								break;
						}
						attackCount++;
						if (attackCount >= 3) {
								attackCount = 0;
						}
				}
				// For Attack01, input reopens at 0.29 s, the slash runs at 0.05 s, and StanbayMode
				// resets the combo at 0.69 s unless another tap cancels and reschedules it.
				Invoke ("attackEnableFlgOn", delay);
				Invoke ("ShowSlashEff", delay2);
				CancelInvoke ("StanbayMode");
				Invoke ("StanbayMode", delay + (float)0.4);
		}
	}
	}

	//エフェクト生成
	void ShowSlashEff(){
		// The animator state now playing, not the tap that scheduled this call, decides which
		// effect row and damage branch apply. If no listed state matches, slashEffCount keeps its
		// previous value.
		CancelInvoke ("ShowSlashEff");
		CancelInvoke ("ResetTmpClipName");
		AnimatorStateInfo currentState = avatar.GetCurrentAnimatorStateInfo(0);

		float atkDelay = 0.2f;

		if(currentState.IsName("Attack01")){
			slashEffCount=0;
		}else if(currentState.IsName("Attack00")){
			slashEffCount=1;
		}else if(currentState.IsName("Attack02")){
			slashEffCount=2;
		}else if(currentState.IsName("RunAttack_Front")){
			slashEffCount=3;
			characterControoler.setting.soundController.SoundPlay(13);
		}else if(currentState.IsName("BlockAttack")){
			atkDelay = 0.1f;
			slashEffCount=4;
			characterControoler.setting.soundController.SoundPlay(13);
		}else if(currentState.IsName("RunAttack")){
			slashEffCount=5;
			characterControoler.setting.soundController.SoundPlay(13);
		}else if(currentState.IsName("JumpAttack")){
			slashEffCount=6;
		}
		// Damage is applied a moment after the effect so it lands with the visible swing.
		Invoke ("AttackDo", atkDelay);

		// The same special-attack row is not spawned twice within 1.5 s, while row 0 (the opening
		// swing) always spawns.
		if(tmpslashEffCount!=slashEffCount || slashEffCount == 0){

			tmpslashEffCount=slashEffCount;

			Vector3 effpos;
			Quaternion efframe;
			if (GlobalParam.playerSex == 0) {
				effpos = new Vector3 (slashEffPos0 [slashEffCount, 0], slashEffPos0 [slashEffCount, 1], slashEffPos0 [slashEffCount, 2]);
				efframe = Quaternion.Euler (new Vector3 (slashEffRotate0 [slashEffCount, 0], slashEffRotate0 [slashEffCount, 1], slashEffRotate0 [slashEffCount, 2]));
			} else {
				effpos = new Vector3 (slashEffPos1 [slashEffCount, 0], slashEffPos1 [slashEffCount, 1], slashEffPos1 [slashEffCount, 2]);
				efframe = Quaternion.Euler (new Vector3 (slashEffRotate1 [slashEffCount, 0], slashEffRotate1 [slashEffCount, 1], slashEffRotate1 [slashEffCount, 2]));
			}
			// The three normal swings take effects from the shared pool; special and counter
			// slashes instantiate counterEff and destroy it after 0.5 s.
			if (slashEffCount <= 2) {
				characterControoler.setting.Pool.InstangeObj5 (effpos, efframe);
			} else {
				GameObject slashEff = Instantiate (characterControoler.setting.counterEff, effpos, efframe);
				Destroy (slashEff, 0.5f);
			}
			Invoke("ResetTmpClipName",1.5f);
		}
	}
	void ResetTmpClipName(){
		tmpslashEffCount = -1;
	}

	//攻撃受付解除
	void attackEnableFlgOn(){
		CancelInvoke ("attackEnableFlgOn");
		attackEnableFlg = true;
		counterAttackFlg = false;
		counterFlg = false;
		DoMagicFlg = false;
	}
	//初期化
	void StanbayMode(){
		AllChancelInvog ();
		attackCount = 0;
		slashEffCount=0;
		attackEnableFlg = true;
		counterFlg = false;
		parySuccseceFlg = false;
		voidSuccseceFlg = false;
		counterAttackFlg = false;
		DoMagicFlg = false;
	}

	
	/// <summary>
	/// Cancels every pending step name used here apart from ResetTmpClipName and the timers only
	/// EndCounter, GetDamage and DoMagic schedule.
	/// </summary>
	void AllChancelInvog(){
		CancelInvoke ("StanbayMode");
		CancelInvoke ("attackEnableFlgOn");
		CancelInvoke ("ShowSlashEff");
		CancelInvoke ("AttackDo");
		CancelInvoke ("InstanceMagicObj");
	}

	//ダメージ計算
	void AttackDo(){
		CancelInvoke ("AttackDo");

		double atk = ATK;

		// While the buff runs, attack is scaled by (base + perLevel × skill level) / 100 for the
		// buff spell's skill row. For example, 120 + 10 × 2 gives ×1.4.
		if (GlobalParam.buffTime > 0f) {
			atk *= (SkillData.SkillDatas[SkillData.MagicDatas[2,0],3]+SkillData.SkillDatas[SkillData.MagicDatas[2,0],4]*PlayerPrefs.GetInt("Abirty"+SkillData.MagicDatas[2,0]))/100f;
		}
		// Priority is block counter, then dodge counter, then finish attack, jump attack, and
		// finally a normal swing.
		if (parySuccseceFlg) {
						int hitNum = 3;
						parySuccseceFlg = false;
						counterFlg = false;
			float abirtyBunasNum = 0f;
			// Ability 41 converts part of bonus 2 into attack; for example, bonus 2 of 50 and
			// bonus 41 of 20 give 0.5 × 0.2 = 0.1, an extra 10%.
			if(GlobalParam.abirtyBunas[41]>0){
				abirtyBunasNum = GlobalParam.abirtyBunas[2]/100f*(GlobalParam.abirtyBunas[41]/100f);
				}
			// Counter damage is split over hitNum hits. For example, with atk 100 and both bonuses
			// at 0: 100*10*1/3*1.1 ≈ 366.7 per hit, about 1100 in total. The dodge version has no
			// 1.1 factor.
			double hitAtk = atk*10*(1f+abirtyBunasNum+GlobalParam.abirtyBunas[14]/100f)/(hitNum)*1.1f;

			if(parfectCounterAttackFlg){
				hitAtk += hitAtk*GlobalParam.abirtyBunas[34]/100f;
				parfectCounterAttackFlg = false;
			}
						gameObject.AddComponent<MulchHit>().StartMulChiHit(characterControoler, 0.125f ,hitNum ,-1 ,hitAtk, effectID, true);
				} else if (voidSuccseceFlg) {
						voidSuccseceFlg = false;
						counterFlg = false;
						int hitNum = 3;
			float abirtyBunasNum = 0f;
			if(GlobalParam.abirtyBunas[41]>0){
				abirtyBunasNum = GlobalParam.abirtyBunas[2]/100f*(GlobalParam.abirtyBunas[41]/100f);
			}
			double hitAtk = atk*10*(1+abirtyBunasNum+GlobalParam.abirtyBunas[14]/100f)/(hitNum);

			if(parfectCounterAttackFlg){
				hitAtk += hitAtk*GlobalParam.abirtyBunas[34]/100f;
				parfectCounterAttackFlg = false;
			}
						gameObject.AddComponent<MulchHit>().StartMulChiHit(characterControoler, 0.125f ,hitNum ,-1 ,hitAtk, effectID, true);
				} else {
						if (finishAttackCount >= finishAttackMaxCount) {
								int hitNum = 3;
			float abirtyBunasNum = 0f;
			if(GlobalParam.abirtyBunas[41]>0){
				abirtyBunasNum = GlobalParam.abirtyBunas[2]/100f*(GlobalParam.abirtyBunas[41]/100f);
			}
			// Damage is split over three hits. With atk 100, base 300, per-level 20, "Abirty0" at
			// 3 and no bonuses: 100 × (300 + 40) / 100 / 3 ≈ 113.3 per hit, 340 in total.
			double hitAtk = atk*(SkillData.SkillDatas[0,3]+abirtyBunasNum*100f+SkillData.SkillDatas[0,4]*(PlayerPrefs.GetInt("Abirty0")-1))/100f*(1f+GlobalParam.abirtyBunas[15]/100f)/(hitNum);
								gameObject.AddComponent<MulchHit>().StartMulChiHit(characterControoler, 0.125f ,hitNum ,-1 ,hitAtk, effectID, true);
								finishAttackCount = 0;
						} else if (jumpAttackCount >= jumpAttackMaxCount) {
								jumpAttackCount = 0;
								int hitNum = 6;
			float abirtyBunasNum = 0f;
			if(GlobalParam.abirtyBunas[41]>0){
				abirtyBunasNum = GlobalParam.abirtyBunas[2]/100f*(GlobalParam.abirtyBunas[41]/100f);
			}
			// Six hits from an effect spawned at a fixed world position. ObjDellFlg false leaves
			// removal to the Destroy after 1 s.
			double hitAtk = ATK*(SkillData.SkillDatas[6,3]+abirtyBunasNum*100f+SkillData.SkillDatas[6,4]*(PlayerPrefs.GetInt("Abirty6")-1))/100f*(1f+GlobalParam.abirtyBunas[15]/100f)/(hitNum);
			Vector3 swspos = new Vector3(0.1f,-0.29f,-0.32f);
			GameObject atkobj = Instantiate(characterControoler.setting.jumpAttackEff,swspos,characterControoler.setting.jumpAttackEff.transform.rotation);
								atkobj.GetComponent<MulchHit>().StartMulChiHit(characterControoler, 0.1f ,hitNum ,-1 ,hitAtk, effectID,false);
								atkobj.GetComponent<MulchHit>().ObjDellFlg = false;
								Destroy(atkobj,1f);
								setting.soundController.SoundPlay(9);
						} else {
			float abirtyBunasNum = 0f;
			if(GlobalParam.abirtyBunas[41]>0){
				abirtyBunasNum = GlobalParam.abirtyBunas[2]/100f*(GlobalParam.abirtyBunas[41]/100f);
			}
								// A normal swing goes to CharacterControoler.DoAttack in one hit,
								// scaled by (1 + ability bonus + bonus 38 %).
								characterControoler.DoAttack (-1, atk*(1f+abirtyBunasNum+GlobalParam.abirtyBunas[38]/100f), effectID, -1, false);
						}
				}
	}
	#region スワイプ入力取得
	void OnEnable () 
	{
		// Subscriptions are paired with OnDisable so a disabled player never gets gesture
		// callbacks.
		IT_Gesture.onTouchPosE += OnOn;
		IT_Gesture.onMouse1E += OnOn;
		IT_Gesture.onSwipeEndE += OnSwipe;
	}
	void OnDisable () 
	{
		IT_Gesture.onTouchPosE -= OnOn;
		IT_Gesture.onMouse1E -= OnOn;
		IT_Gesture.onSwipeEndE -= OnSwipe;
	}
	/// <summary>
	/// シングルスワイプの時に入力方向によって防御するかよけるか判定
	/// </summary>
	/// <param name="sw">Sw.</param>
	void OnSwipe(SwipeInfo sw)
	{
		// The counter tutorial overrides the knockdown, menu and busy checks, so its swipe is
		// always handled.
		if ((!DamageFlg&&!GlobalParam.openMenuButtonFlg)||GlobalParam.counterTyutorealFlg) {
				if (!counterFlg||GlobalParam.counterTyutorealFlg) {
						float x = sw.startPoint.x - sw.endPoint.x;
						float y = sw.startPoint.y - sw.endPoint.y;

						// A swipe that is wider than tall blocks and one that is taller than wide
						// dodges. Either needs more than 100 pixels along that axis, since the
						// squared distance is compared with 10000.
						if (x * x > y * y) {
				if(x*x>10000){
						avatar.Play ("Block");
						counterFlg = true;
			if (GlobalParam.paryAttackFlg) {
				// Milliseconds since GlobalParam.enemyAttackStarttime, which must be stamped in
				// the same minutes-seconds-milliseconds form. Above 0 the block succeeds, above
				// 250 it earns a counter attack, and above 350 with bonus 34 it is a perfect
				// counter.
				int elapsedMs = System.DateTime.Now.Minute*1000*60+System.DateTime.Now.Second*1000+System.DateTime.Now.Millisecond - GlobalParam.enemyAttackStarttime;
				if (elapsedMs > 0) {
							parySuccseceFlg = true;
							if (elapsedMs > 250){
								counterAttackFlg = true;
								if (GlobalParam.abirtyBunas[34] > 0&&elapsedMs>350) {
									parfectCounterAttackFlg = true;
									setting.battleView.ShowCounterText (2);
										characterControoler.setting.soundController.SoundPlay(33);
								} else {
									setting.battleView.ShowCounterText (1);
									characterControoler.setting.soundController.SoundPlay(25);
								}
								PlayerPrefs.SetInt("GiftMissonProgress11",PlayerPrefs.GetInt("GiftMissonProgress11")+1);
								// During the first three successful block counters the tutorial is
								// paused; each one resumes time, hides hand 4 and counts toward
								// the three.
								if(PlayerPrefs.GetInt("counterTyutoreal1")<3){
									PlayerPrefs.SetInt("counterTyutoreal1",PlayerPrefs.GetInt("counterTyutoreal1")+1);
									Time.timeScale = 1f;
									setting.tyutorealControoler.tyutorealHand[4].SetActive(false);
									GlobalParam.openMenuButtonFlg = false;
									GlobalParam.counterTyutorealFlg = false;
								}
							} else {
								setting.battleView.ShowCounterText (0);
							}
						}
				}else{
						// A block while no parriable attack is flagged still releases a paused
						// block tutorial that is not yet finished.
						if (PlayerPrefs.GetInt ("counterTyutoreal1") < 3&&Time.timeScale==0f) {
										Time.timeScale = 1f;
										setting.tyutorealControoler.tyutorealHand [4].SetActive (false);
										GlobalParam.openMenuButtonFlg = false;
										GlobalParam.counterTyutorealFlg = false;
						}
				}
				}
						} else if (y * y > 10000) {	//上下
						avatar.Play ("M_Avoid");
						counterFlg = true;
						characterControoler.setting.soundController.SoundPlay(15);

						
			if (GlobalParam.voidAttackFlg) {

				int elapsedMs = System.DateTime.Now.Minute*1000*60+System.DateTime.Now.Second*1000+System.DateTime.Now.Millisecond - GlobalParam.enemyAttackStarttime;
				if (elapsedMs > 0) {
							voidSuccseceFlg = true;
							if (elapsedMs > 250){
								counterAttackFlg = true;
								
								// Scale 0.1 slows the game, and the 0.025 s Invoke runs on scaled
								// time, so TimeScalReset fires after about 0.25 s of real time.
								Time.timeScale = 0.1f;

								Invoke ("TimeScalReset", 0.025f);
								
								if (GlobalParam.abirtyBunas[34] > 0&&elapsedMs>350) {
									parfectCounterAttackFlg = true;
									setting.battleView.ShowCounterText (2);
									characterControoler.setting.soundController.SoundPlay(33);
								} else {
									setting.battleView.ShowCounterText (1);
									characterControoler.setting.soundController.SoundPlay(25);
								}
								PlayerPrefs.SetInt("GiftMissonProgress11",PlayerPrefs.GetInt("GiftMissonProgress11")+1);
								if(PlayerPrefs.GetInt("counterTyutoreal2")<3){
									PlayerPrefs.SetInt("counterTyutoreal2",PlayerPrefs.GetInt("counterTyutoreal2")+1);
									Time.timeScale = 1f;
									setting.tyutorealControoler.tyutorealHand[5].SetActive(false);
									GlobalParam.openMenuButtonFlg = false;
									GlobalParam.counterTyutorealFlg = false;
								}
							} else {
								setting.battleView.ShowCounterText (0);
							}
						}
				}else{
						// The dodge tutorial resumes time only once the block tutorial has been
						// done three times and its own count is still below three.
						if (PlayerPrefs.GetInt ("counterTyutoreal1") >= 3&&Time.timeScale==0f&&PlayerPrefs.GetInt ("counterTyutoreal2") < 3) {
										Time.timeScale = 1f;
										setting.tyutorealControoler.tyutorealHand [5].SetActive (false);
										GlobalParam.openMenuButtonFlg = false;
										GlobalParam.counterTyutorealFlg = false;
						}
				}
			}
			
						// Any block or dodge wipes the pending combo steps, locks taps and hands
						// control to EndCounter after 0.35 s.
						if (counterFlg) {
								AllChancelInvog();
								attackCount = 0;
								slashEffCount = 0;
								attackEnableFlg = false;
			Invoke ("EndCounter", 0.35f);
						}
				}
			}
	}

	//オートカウンター用
	public void AutoCounter () {

			if (!counterFlg) {
				counterFlg = true;
				counterAttackFlg = true;

			if (GlobalParam.paryAttackFlg) {
				parySuccseceFlg = true;
				avatar.Play ("Block");
			} else {
				voidSuccseceFlg = true;
				avatar.Play ("M_Avoid");
				Time.timeScale = 0.1f;
				Invoke ("TimeScalReset", 0.025f);
			}

				characterControoler.setting.soundController.SoundPlay(25);
				AllChancelInvog();
				attackCount = 0;
				slashEffCount = 0;
				attackEnableFlg = false;
				Invoke ("EndCounter", 0.35f);

				// Unless auto counter is free, each use spends one charge and starts the recharge
				// timer if it is not running.
				if(!GlobalParam.autoCounterFlg){
				GlobalParam.AutoCounterNum --;
				setting.battleView.ShowCounterText (3);
				if(!StartAutoCounterCrutinFlg){
						StartAutoCounterCrutinFlg = true;
						GlobalParam.AutoCounterRetyageTime = 0;
						StopCoroutine("AutoCounterRetyage");
						StartCoroutine("AutoCounterRetyage");			
				}
			}
		}
	}
	/// <summary>
	/// Counts up once per second of scaled time; after 60 ticks it refills the charges to ability
	/// bonus 35 and stops itself.
	/// </summary>
	IEnumerator AutoCounterRetyage(){
		while(true){
			
			GlobalParam.AutoCounterRetyageTime++;
			if(GlobalParam.AutoCounterRetyageTime>=60){
				StartAutoCounterCrutinFlg = false;
				GlobalParam.AutoCounterNum = GlobalParam.abirtyBunas[35];
				StopCoroutine("AutoCounterRetyage");
			}
			yield return new WaitForSeconds(1.0f);
		}
	}

	//カウンター終了
	void EndCounter () {
		// A block counter shows the guard effect, slows time briefly and plays BlockAttack, whose
		// slash comes at 0.45 s and input reopens at 0.67 s. A success without a counter only
		// returns to idle after 0.3 s.
		if (parySuccseceFlg) {
						GameObject guardEff = Instantiate (characterControoler.setting.guardEff, centerPos, characterControoler.setting.guardEff.gameObject.transform.rotation);
						Destroy (guardEff, 1);
						characterControoler.setting.soundController.SoundPlay(14);

						if (counterAttackFlg) {

				Time.timeScale = 0.1f;

						Invoke ("TimeScalReset", 0.025f);

								avatar.Play ("BlockAttack");
				
								CancelInvoke ("attackEnableFlgOn");
								CancelInvoke ("ShowSlashEff");

								Invoke ("attackEnableFlgOn", 0.67f);

								if (GlobalParam.playerSex == 0) {
									Invoke ("ShowSlashEff", 0.45f);
								} else {
									Invoke ("ShowSlashEff", 0.45f);
								}
								CheckCounterBunus ();
						} else {
								CancelInvoke ("StanbayMode");
								Invoke ("StanbayMode", 0.3f);
						}
		} else if (voidSuccseceFlg) {
						
						// A dodge counter plays RunAttack with timings that depend on playerSex:
						// slash at 0.15 s and input at 0.45 s, or 0.4 s and 0.58 s.
						if (counterAttackFlg) {
								
								avatar.Play ("RunAttack");
								
								CancelInvoke ("attackEnableFlgOn");
								CancelInvoke ("ShowSlashEff");
								
								if (GlobalParam.playerSex == 0) {
									Invoke ("attackEnableFlgOn", 0.45f);
									Invoke ("ShowSlashEff", 0.15f);
								} else {
									Invoke ("attackEnableFlgOn", 0.58f);
									Invoke ("ShowSlashEff", 0.4f);
								}
								CheckCounterBunus ();
						} else {
								CancelInvoke ("StanbayMode");
								Invoke ("StanbayMode", 0.3f);
						}
				} else {
						// A swipe that neither blocked nor dodged a flagged attack reopens input
						// straight away.
						attackEnableFlg = true;
						counterFlg = false;
						parySuccseceFlg = false;
						voidSuccseceFlg = false;
						counterAttackFlg = false;
				}
		}
	#endregion
	//スキルボーナス加算
	void CheckCounterBunus(){
		// Ability 7 pushes the finish and jump counters forward by a percent of their maximums.
		// For example, 15 × 20 / 100 adds 3 taps toward the finish attack.
		if (PlayerPrefs.GetInt ("Abirty7") != 0) {
				if(PlayerPrefs.GetInt("Abirty0")!=0){
					finishAttackCount += finishAttackMaxCount*(SkillData.SkillDatas[7,3]+SkillData.SkillDatas[7,4]*(PlayerPrefs.GetInt("Abirty7")-1))/100;
				}
				if(PlayerPrefs.GetInt("Abirty6")!=0){
					jumpAttackCount += jumpAttackMaxCount*(SkillData.SkillDatas[7,3]+SkillData.SkillDatas[7,4]*(PlayerPrefs.GetInt("Abirty7")-1))/100;
				}
		}
		// Ability 8 counts consecutive counters, shows the chain counter if it is hidden, and
		// grows the font at 3, 6 and 10: 50 for 1 to 2, 60 for 3 to 5, 70 for 6 to 9 and 80 from
		// 10.
		if (PlayerPrefs.GetInt ("Abirty8") != 0) {
			GlobalParam.counterChain++;
			if(!characterControoler.setting.counterChainObj.activeSelf){
				characterControoler.setting.counterChainObj.SetActive(true);
				characterControoler.setting.counterChainObj.GetComponent<TweenScale>().ResetToBeginning();
				characterControoler.setting.counterChainObj.GetComponent<TweenPosition>().ResetToBeginning();
				characterControoler.setting.counterChainObj.GetComponent<TweenScale>().PlayForward();
				characterControoler.setting.counterChainObj.GetComponent<TweenPosition>().PlayForward();
			}
			characterControoler.setting.counterChainLabel.text = GlobalParam.counterChain.ToString();
			characterControoler.setting.counterChainLabel.GetComponent<TweenScale>().ResetToBeginning();
			characterControoler.setting.counterChainLabel.GetComponent<TweenScale>().PlayForward();
			if(GlobalParam.counterChain<3){
				characterControoler.setting.counterChainLabel.fontSize = 50;
			}else if(GlobalParam.counterChain<6){
				characterControoler.setting.counterChainLabel.fontSize = 60;
			}else if(GlobalParam.counterChain<10){
				characterControoler.setting.counterChainLabel.fontSize = 70;
			}else{
				characterControoler.setting.counterChainLabel.fontSize = 80;
			}
		}
	}
	
	/// <summary>
	/// Restores the chosen game speed after a slow-motion counter, not simply 1.
	/// </summary>
	void TimeScalReset(){
		Time.timeScale = GlobalParam.gameSpeed;
	}

	private void OnOn( Vector2 pos ) {
		Vector3 tapPoint = Camera.main.ScreenToWorldPoint( new Vector3 (pos.x, pos.y, 5.0f));
	}

	
	/// <summary>
	/// Knockdown: cancels all pending steps, blocks input for 1.7 s and resets the counter chain;
	/// it is skipped while a menu is open. The type argument is not read.
	/// </summary>
	public void GetDamage(int type){
		if (!GlobalParam.openMenuButtonFlg) {
						avatar.Play ("Down");
						AllChancelInvog ();
						DamageFlg = true;
						setting.soundController.SoundPlay(26);
						characterControoler.setting.counterChainObj.GetComponent<TweenScale>().PlayReverse();
						characterControoler.setting.counterChainObj.GetComponent<TweenPosition>().PlayReverse();
			GlobalParam.counterChain = 0;
			Invoke ("DamageFlgDown", 1.7f);
			Invoke ("DownSoundPlay", 0.4f);
				
				}
	}

	void DownSoundPlay(){
		setting.soundController.SoundPlay(31);
		characterControoler.setting.counterChainObj.SetActive(false);
	}

	/// <summary>
	/// Clears the knockdown after StanbayMode so input opens only once the full reset has run.
	/// </summary>
	void DamageFlgDown(){
		CancelInvoke ("DamageFlgDown");
		StanbayMode ();
		DamageFlg = false;
	}

	#region MagicSkill
	/// <summary>
	/// True from casting until attackEnableFlgOn 0.9 s later, so a second spell cannot start
	/// mid-cast.
	/// </summary>
	private bool DoMagicFlg = false;

	/// <summary>
	/// Casting sets counterFlg so taps and swipes are ignored. The spell object spawns at 0.7 s,
	/// before input reopens at 0.9 s, and the magic circle hides at 1.5 s.
	/// </summary>
	public void DoMagic(int ID){
		if (!DamageFlg&&!DoMagicFlg) {
			tmpMagicID = ID;
			avatar.Play ("Spell");
			AllChancelInvog ();
			Invoke("attackEnableFlgOn",0.9f);
			attackEnableFlg = false;
			counterFlg = true;
			DoMagicFlg = true;
			Invoke ("InstanceMagicObj",0.7f);
			characterControoler.setting.soundController.SoundPlay(20);

			setting.magicCercle.SetActive(true);
			ParticleSystem[] cercleParticles = setting.magicCercle.GetComponents<ParticleSystem>();
			for(int i=0;i<cercleParticles.Length;i++){
				cercleParticles[i].Play();
			}
			Invoke("HideMagicCercle",1.5f);
		}
	}
	
	void HideMagicCercle(){
		setting.magicCercle.SetActive(false);
	}
	
	void InstanceMagicObj(){
		int attackEnemyIndex = 0;
		double attackEnemyHP = 0;
		// MP cost is reduced by ability bonus 1 percent and never drops below 1. For example, cost
		// 10 with 20% gives 8.
		float mpCost = SkillData.MagicDatas[tmpMagicID,1]* (1f - GlobalParam.abirtyBunas [1] / 100f);
		if (mpCost < 1f) {
			mpCost = 1f;
		}
		GlobalParam.nowMP -= mpCost;
		PlayerPrefs.SetFloat ("NowMP", GlobalParam.nowMP);
		characterControoler.setting.magicControoler.ShowMagicWindow ();
		characterControoler.setting.magicControoler.magicIcon [tmpMagicID].StartRetyage ();
		Vector3 spawnPos;
		switch (tmpMagicID) {
		case 0:
			// Spell 0 targets the standby enemy with the highest HP; if none has HP above 0, index
			// 0 is used.
			for (int i = 0; i < characterControoler.setting.enemyControoler.GetLength(0); i++) {
				if(characterControoler.setting.enemyControoler[i]!=null){
						if(characterControoler.setting.enemyControoler[i].stanbyFlg){
							if(attackEnemyHP < characterControoler.setting.enemyControoler[i].HP){
								attackEnemyIndex = i;
								attackEnemyHP = characterControoler.setting.enemyControoler[i].HP;
							}
						}
				}
			}
			spawnPos = characterControoler.setting.enemyControoler[attackEnemyIndex].centerPos;
			break;
		case 1:
			spawnPos = new Vector3(0.8f,0.0f,4.5f);
			break;
		default:
			spawnPos = gameObject.transform.position;
			break;
		}

		GameObject spawnObj = null;

		// Spell 4 has no spawned object; its effect runs through the pet controller instead.
		if (tmpMagicID != 4) {
			spawnObj = Instantiate (characterControoler.setting.MagicObj [tmpMagicID], spawnPos, characterControoler.setting.MagicObj [tmpMagicID].transform.rotation);
		}
		double magicATK = 0f;

		switch (tmpMagicID) {
		case 0:
				// Attack spells scale steeply with level: base + perLevel × 1.65^(level − 1). For
				// example, 100 + 50 × 1.65² ≈ 236 percent of ATK, then raised by bonus 2 percent.
				magicATK = ATK*(SkillData.SkillDatas[SkillData.MagicDatas[tmpMagicID,0],3]+SkillData.SkillDatas[SkillData.MagicDatas[tmpMagicID,0],4]*Mathf.Pow(1.65f,(PlayerPrefs.GetInt("Abirty"+SkillData.MagicDatas[tmpMagicID,0])-1)))/100;
				magicATK += magicATK*GlobalParam.abirtyBunas[2]/100f;
				spawnObj.GetComponent<MulchHit>().subEff = 3;
				spawnObj.GetComponent<MulchHit>().StartMulChiHit(characterControoler,0f,1,attackEnemyIndex,magicATK,0, false);
				characterControoler.setting.soundController.SoundPlay(21);
			break;
		case 1:
				magicATK = ATK*(SkillData.SkillDatas[SkillData.MagicDatas[tmpMagicID,0],3]+SkillData.SkillDatas[SkillData.MagicDatas[tmpMagicID,0],4]*Mathf.Pow(1.65f,(PlayerPrefs.GetInt("Abirty"+SkillData.MagicDatas[tmpMagicID,0])-1)))/100;
				magicATK += magicATK*GlobalParam.abirtyBunas[2]/100f;
				// Spell 1 deals 50 hits 0.2 s apart to any target (index -1).
				spawnObj.GetComponent<MulchHit>().StartMulChiHit(characterControoler,0.2f,50,-1,magicATK,0, false);
			break;
		case 2:
			// Buff and gold-up last 30 s, and pet burst 60 s, stretched by ability bonus 33; 50%
			// makes 30 s into 45 s.
			GlobalParam.buffTime = 30.0f * (1f+GlobalParam.abirtyBunas [33] / 100f);
			StartCoroutine("BuffTimeCount");
			buffObj = spawnObj;
			characterControoler.setting.soundController.SoundPlay(22);
			break;
		case 3:
			GlobalParam.AttackGoldBunas = (SkillData.SkillDatas[SkillData.MagicDatas[tmpMagicID,0],3]+SkillData.SkillDatas[SkillData.MagicDatas[tmpMagicID,0],4]*(PlayerPrefs.GetInt("Abirty"+SkillData.MagicDatas[tmpMagicID,0])-1))/100f;
			GlobalParam.goldUpTime = 30.0f * (1f+GlobalParam.abirtyBunas [33] / 100f);

			StartCoroutine("GoldTimeCount");
			goldUPObj = spawnObj;
			characterControoler.setting.soundController.SoundPlay(23);

			break;
		case 4:
			GlobalParam.PetBustBunas = (SkillData.SkillDatas[SkillData.MagicDatas[tmpMagicID,0],3]+SkillData.SkillDatas[SkillData.MagicDatas[tmpMagicID,0],4]*(PlayerPrefs.GetInt("Abirty"+SkillData.MagicDatas[tmpMagicID,0])-1))/100f;
			GlobalParam.PetBustBunasTime = 60.0f * (1f+GlobalParam.abirtyBunas [33] / 100f);
			StartCoroutine("DragonGuffTimeCount");
			characterControoler.setting.petControoler.StartPetBurst();
			characterControoler.setting.soundController.SoundPlay(24);
			break;
		}
	}

	/// <summary>
	/// Ticks the shared timer down once per second of scaled time and tears down the effect when it
	/// reaches zero. It is started by name so StopCoroutine can end it.
	/// </summary>
	IEnumerator BuffTimeCount(){
		while(true){


			if (GlobalParam.buffTime >0f) {
				GlobalParam.buffTime -= 1f;
				if (GlobalParam.buffTime <= 0f) {
					EndBuff();
					StopCoroutine("BuffTimeCount");
				}
			}
			yield return new WaitForSeconds(1f);
		}
	}

	IEnumerator GoldTimeCount(){
		while(true){

			if (GlobalParam.goldUpTime >0f) {
				GlobalParam.goldUpTime -= 1f;
				if (GlobalParam.goldUpTime <= 0f) {
					EndGoldUp();
					StopCoroutine("GoldTimeCount");
				}
			}
			yield return new WaitForSeconds(1f);
		}
	}
	
	IEnumerator DragonGuffTimeCount(){
		while(true){

			if (GlobalParam.PetBustBunasTime >0f) {
				GlobalParam.PetBustBunasTime -= 1f;
				if (GlobalParam.PetBustBunasTime <= 0f) {
					EndPetBust();
					StopCoroutine("DragonGuffTimeCount");
				}
			}
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Turns looping off so the particles finish their cycle, then removes the object after 1 s.
	/// </summary>
	void EndBuff(){
		ParticleSystem[] bufeff = buffObj.GetComponentsInChildren<ParticleSystem> ();
		for(int i=0;i<bufeff.Length;i++)
		{
			bufeff[i].loop =false;
		}
		Destroy(buffObj,1f);
		GlobalParam.buffTime = 0;
	}
	/// <summary>
	/// Also clears the gold bonus so later rewards stop using it.
	/// </summary>
	void EndGoldUp(){
		ParticleSystem[] bufeff = goldUPObj.GetComponentsInChildren<ParticleSystem> ();
		for(int i=0;i<bufeff.Length;i++)
		{
			bufeff[i].loop =false;
		}
		Destroy(goldUPObj,1f);
		GlobalParam.goldUpTime = 0;
		GlobalParam.AttackGoldBunas = 0f;
	}
	/// <summary>
	/// Stops the pet burst and zeroes both its bonus and its timer.
	/// </summary>
	void EndPetBust(){
		characterControoler.setting.petControoler.EndPetBurst ();
		GlobalParam.PetBustBunas = 0f;
		GlobalParam.PetBustBunasTime = 0f;
	}
	#endregion

}
