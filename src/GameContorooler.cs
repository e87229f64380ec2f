/*
 * Runs the main game scene. Awake sends a first-time player to the opening scene; otherwise it
 * restores the saved player, spawns the avatar and greys out menu buttons whose tutorial flags in
 * PlayerPrefs are still unset. The open and close handlers share static GlobalParam flags as
 * locks: openMenuButtonFlg for the menu and popups, WindowOpenFlg for first-level windows,
 * WindowOpenFlg2 and WindowOpenFlg3 for nested ones. Each close handler clears its flag and
 * recounts a badge. Timed state (MP, boost seconds, offline gold, daily bonus, buffs) is kept as
 * DateTime tick strings in PlayerPrefs and measured against DateTime.Now whenever it is checked. A
 * Save that reschedules itself, coroutines for boost, auto attack and mission polling, and Invoke
 * timers for the fairy keep it all ticking.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Scene references are assigned in the Inspector. Shared controllers (sound, tutorial, ads, magic,
/// player, colours) are reached through setting rather than held here.
/// </summary>
public class GameContorooler : MonoBehaviour 
{
	public SettingManerger setting;
	
	/// <summary>
	/// Position and Euler angles used by Awake when it instantiates the player avatar prefab.
	/// </summary>
	public Vector3 avaterPos;
	public Vector3 avaterRotation;
	/// <summary>
	/// Awake indexes entries 1 and 2, so the array needs at least three buttons.
	/// </summary>
	public UIButton[] menuButton;
	/// <summary>
	/// Seconds of boost earned while no boost counter was running: one second per 20 real seconds
	/// since the stored BurstRetyageTime. It is set only in CheckBurstButton.
	/// </summary>
	private long regainedBurstTime;
	/// <summary>
	/// Used by Update to turn a tap's screen position into a world point for the tap effect.
	/// </summary>
	public Camera _camera;
	
	public ParticleSystem tapEffect;
	
	public GameObject menuWindow;
	public GameObject menuOpenButton;
	public GameObject goldWindow;
	public GameObject gemWindow;
	public GameObject playerCamera;
	public GameObject unitWindow;
	public GameObject mainCameraLight;
	
	public GameObject weaponWindow;
	public GameObject weaponCamera;
	public GameObject weaponObj;
	
	public GameObject itemGatyaWindow;
	public GameObject settingWindow;
	
	public GameObject playerSkillWindow;
	
	public GameObject petWindow;
	public GameObject petCamera;
	public GameObject magicWindow;
	/// <summary>
	/// Tracks whether the magic window counts as open. OpenMagicWindow sets it, and it is cleared
	/// only when HideMagicWindow runs 0.26 s after a close tap.
	/// </summary>
	public bool magicWindowOpenFlg;
	
	public GameObject PrestageWindow;
	public GameObject missionWindow;
	
	public GameObject parkWindow;
	
	public GameObject addEffectWindow;
	
	public GameObject reviewWindow;
	
	/// <summary>
	/// Shows the HaveTorejyar count. CheckTorejyaBoxBage hides it when the count is zero or less.
	/// </summary>
	public UILabel torejyarBoxBage;
	
	public GameObject loginBunasButton;
	public GameObject loginBunasWindow;
	
	public GameObject SleepBunasButton;
	
	public UIButton autoButton;
	public UILabel BurstButtonLabel;
	public UIButton burstButtonObj;
	/// <summary>
	/// True while boost is running. Being static, it survives a reload of this scene, so
	/// CheckBurstButton can resume a boost that was active before the reload.
	/// </summary>
	private static bool BurstFlg;
	
	public GameObject youseiObj;
	/// <summary>
	/// Counts fairy taps that did not offer an ad. Each one raises the next ad chance by 5
	/// percentage points, and it resets to 0 when an ad is offered.
	/// </summary>
	private static int ADMoviewViewCount;
	
	/// <summary>
	/// Store page opened by JumpReviewSite after the review popup closes.
	/// </summary>
	private string reviewURLAndroid = "https://play.google.com/store/apps/details?id=YOUR_APP_ID";    
	
	/// <summary>
	/// This is measured in 3-minute units, the same unit CheckSleepBunas uses for offline time.
	/// </summary>
	private int limitSleepGold =720;
	/// <summary>
	/// Rebuilt from zero on every CheckMissionBages call, so it always reflects the current
	/// PlayerPrefs state.
	/// </summary>
	private int missionBageCount;
	public UILabel missionBage;
	
	
	/// <summary>
	/// Both branches schedule the first Save one second after Awake. Save then keeps itself going
	/// every 3 scaled seconds.
	/// </summary>
	void Awake () 
	{
		// Set to 1 every time this scene starts, so the language checks below run their else
		// branches unless something changes the value later.
		GlobalParam.langage = 1;
		
		// AppSleepMode 1 keeps the screen awake; any other value falls back to the device setting.
		if(PlayerPrefs.GetInt("AppSleepMode") == 1)
		{
			Screen.sleepTimeout =SleepTimeout.NeverSleep;
		}
		else
		{
			Screen.sleepTimeout =SleepTimeout.SystemSetting;
		}
		
		setting.settingWindow.LoadSetting();
		// If OpningEvenEndFlg is absent, the opening has not been finished, so the Opning scene is
		// loaded and none of the player setup below runs.
		if(!PlayerPrefs.HasKey("OpningEvenEndFlg"))
		{
			Application.LoadLevel("Opning");
		}
		else
		{
			// The sex value is stored per save slot, using playerDataIndex as the key suffix.
			GlobalParam.playerSex = PlayerPrefs.GetInt("playerSex" + GlobalParam.playerDataIndex);
			GetState.GetPlayerStatsu();
			
			GameObject clone;
			GameObject player;
			
			// 0 selects the male prefab and any other value the female one. Both paths must assign
			// setting.playerControoler, because the window handlers call it later.
			if(GlobalParam.playerSex == 0)
			{
				clone =Resources.Load("Avater/Base/Player_men") as GameObject;
				player = Instantiate(clone,avaterPos, Quaternion.Euler(avaterRotation));
				setting.playerControoler = player.GetComponent<PlayerControoler>(); 
				setting.playerControoler.GetComponent<AvaterBuilder>().AverterShow();
			}
			else
			{
				clone =Resources.Load("Avater/Base/Player_Garl") as GameObject;
				player = Instantiate(clone, avaterPos, Quaternion.Euler(avaterRotation));
				setting.playerControoler = player.GetComponent<PlayerControoler>(); 
				setting.playerControoler.GetComponent<AvaterBuilder>().AverterShow();
			}
			
			// The boost button appears only once GiftMissonProgress9 is above zero. The restore
			// runs 0.1 s after Awake rather than inline.
			if(PlayerPrefs.GetInt("GiftMissonProgress9") > 0)
			{
				Invoke("CheckBurstButton",0.1f);
			}
			else
			{
				burstButtonObj.gameObject.SetActive(false);
			}
			
			// Elapsed ticks divided down to whole hours, truncated. The drop flag turns on once at
			// least 4 full hours have passed: 3 h 59 m gives 3 and nothing happens, while 4 h
			// gives 4, sets the flag and restarts the clock.
			long setTorejyarDropTime = System.Convert.ToInt64(PlayerPrefs.GetString("TorejyarDropTime"));
			long diffTorejyarDropTime = (System.DateTime.Now.Ticks - setTorejyarDropTime)/System.TimeSpan.TicksPerSecond/60/60;
			if(diffTorejyarDropTime > 3)
			{
				GlobalParam.torejyarDropFlg = true;
				PlayerPrefs.SetString("TorejyarDropTime",System.DateTime.Now.Ticks.ToString());
			}
			
			// Until tutorial step 4 is done, the weapon menu button is disabled and drawn in the
			// disabled colour. OpenWeaponWindow checks the same flag.
			if(PlayerPrefs.GetInt("TrainingTyutorealFlg4") == 0)
			{
				menuButton[1].enabled =false;
				menuButton[1].defaultColor =setting.ButtonDisEnableColor;
			}
			
			// Same gate for the pet button; OpenPetWindow also refuses while TrainingTyutorealFlg5
			// is 0.
			if(PlayerPrefs.GetInt("TrainingTyutorealFlg5") == 0)
			{
				menuButton[2].enabled =false;
				menuButton[2].defaultColor =setting.ButtonDisEnableColor;
			}
			
			// Clearing at least 4 dungeons starts the repeating fairy appearance cycle.
			if(PlayerPrefs.GetInt("ClearDansion") >= 4)
			{
				CallShowYouseiButton();
			}
			
			if(PlayerPrefs.GetInt("TrainingTyutorealFlg6") == 0)
			{
				setting.autoButton.SetActive(false);
			}
			
			// Started by name. It recounts the mission badge every 8 scaled seconds for the life
			// of this component.
			StartCoroutine("MissionCompChecker");
			
			CheckTorejyaBoxBage();
		}
		
		Invoke("Save",1);
	}
	
	/// <summary>
	/// Restores the boost pool after a scene start. One second is credited per 20 real seconds
	/// since the last stored tick, capped at 300 plus abirtyBunas[36]. Example: stored 100, away 30
	/// min = 1800 s / 20 = 90, giving 190; with a bonus of 0 the cap is 300.
	/// </summary>
	private void CheckBurstButton()
	{
		if(PlayerPrefs.GetInt("TrainingTyutorealFlg8") == 0)
		{
			setting.tyutorealControoler.CallShowText(8);
		}
		
		burstButtonObj.gameObject.SetActive(true);
		
		// BurstRetyageTime is rewritten on every tick of BurstCount and BurstRechageCount, so this
		// difference covers only the time since the last counted second.
		long endTime = System.Convert.ToInt64(PlayerPrefs.GetString("BurstRetyageTime"));
		regainedBurstTime = (System.DateTime.Now.Ticks - endTime)/System.TimeSpan.TicksPerSecond/20;
		GlobalParam.burstTime = PlayerPrefs.GetFloat("BurstTime");
		
		GlobalParam.burstTime += regainedBurstTime;
		if(GlobalParam.burstTime >300 + GlobalParam.abirtyBunas[36])
		{
			GlobalParam.burstTime = 300 + GlobalParam.abirtyBunas[36];
		}
		
		// When gameSpeed is 5, neither branch runs and timeScale is left unchanged.
		if(GlobalParam.gameSpeed != 5)
		{
			// Boost was not active. The 20-second recharge loop is scheduled and the game runs at
			// normal speed.
			if(BurstFlg == false)
			{
				Invoke("StartBurstRetyage",20);
				GlobalParam.gameSpeed =1;
				Time.timeScale = GlobalParam.gameSpeed;
				BurstFlg = false;
				
				if(GlobalParam.langage == 0)
				{
					// The label shows the pool as minutes:seconds with two digits each; for
					// example, 125 gives 02:05.
					BurstButtonLabel.text = "加速\n" + ((int)GlobalParam.burstTime /60).ToString("D2") + ":" + ((int)GlobalParam.burstTime %60).ToString("D2");
				}
				else
				{
					BurstButtonLabel.text = "加速\n" + ((int)GlobalParam.burstTime /60).ToString("D2") + ":" + ((int)GlobalParam.burstTime %60).ToString("D2");
				}
				
				// Here a non-zero EnemyAttackFlg pref turns enemy attacks off. BurstButton and
				// BurstCount turn them back on only when the pref is 0.
				if(PlayerPrefs.GetInt("EnemyAttackFlg") != 0)
				{
					GlobalParam.enemyAttackFlg = false;
				}
			}
			else
			{
				// Boost was active before the reload. The countdown resumes at 2.5x speed with
				// enemy attacks off and the button drawn in the active colour.
				GlobalParam.gameSpeed =2.5f;
				Time.timeScale = GlobalParam.gameSpeed;
				
				StartCoroutine("BurstCount");
				
				BurstFlg = true;
				
				if(GlobalParam.langage == 0)
				{
					BurstButtonLabel.text = "加速开\n" + ((int)GlobalParam.burstTime /60).ToString("D2") + ":" + ((int)GlobalParam.burstTime %60).ToString("D2");
				}
				else
				{
					BurstButtonLabel.text = "加速开\n" + ((int)GlobalParam.burstTime /60).ToString("D2") + ":" + ((int)GlobalParam.burstTime %60).ToString("D2");
				}
				
				GlobalParam.enemyAttackFlg = false;
				
				burstButtonObj.GetComponent<UIButton>().defaultColor = setting.ButtonActiveColor;
			}
		}
		
		// With an empty pool the button is disabled and greyed. BurstRechageCount re-enables it
		// when it ticks at exactly 0.
		if(GlobalParam.burstTime <= 0)
		{
			burstButtonObj.enabled = false;
			burstButtonObj.defaultColor = setting.ButtonDisEnableColor;
			burstButtonObj.GetComponentInChildren<UILabel>().color = setting.ButtonDisEnableColor;
			burstButtonObj.GetComponent<UIButton>().defaultColor = setting.ButtonDisEnableColor;
		}
	}
	
	/// <summary>
	/// Invoke target, so the recharge coroutine can start after a delay. It is started by name so
	/// BurstButton can stop it with StopCoroutine("BurstRechageCount").
	/// </summary>
	private void StartBurstRetyage()
	{
		StartCoroutine("BurstRechageCount");
	}
	
	void Update () 
	{
		// Skipped while timeScale is 0, so taps during a pause show no effect.
		if (Input.GetMouseButtonDown(0) && Time.timeScale !=0)
		{
			// The z component becomes ScreenToWorldPoint's distance in front of the camera; with a
			// z of 0 the point would sit at the camera itself.
			Vector3 objectPointInScreen = _camera.ScreenToWorldPoint(Input.mousePosition + _camera.transform.forward *1);
			
			tapEffect.transform.position = objectPointInScreen;
			// One particle per tap, from the single shared system that is moved to the tap point.
			tapEffect.Emit(1);
		}
	}
	
	public void OpenMenuWindow()
	{
		// Opens only after the first tutorial step reaches 2, outside a boss fight, and when no
		// other popup holds openMenuButtonFlg.
		if(PlayerPrefs.GetInt("TrainingTyutorealFlg1") == 2 && GlobalParam.bossFlg == false && GlobalParam.openMenuButtonFlg ==false)
		{
			setting.soundController.SoundPlay(1);
			// The menu always runs at speed 1, even during boost. CloseMenuWindow restores
			// gameSpeed.
			Time.timeScale = 1;
			GlobalParam.openMenuButtonFlg = true;
			menuOpenButton.SetActive(false);
			setting.magicButton.SetActive(false);
			menuWindow.SetActive(true);
			menuWindow.GetComponent<TweenPosition>().PlayForward();
			goldWindow.GetComponent<TweenPosition>().PlayForward();
			gemWindow.GetComponent<TweenPosition>().PlayForward();
			
			if(PlayerPrefs.GetInt("TrainingTyutorealFlg4") <=1)
			{
				setting.tyutorealControoler.tyutorealHand[1].SetActive(false);
			}
			
			// Badges are recounted on every open, because gold and gems may have changed since the
			// last count.
			CheckUnlockSkills();
			CheckUnlockWeaponAbirtys();
			
			setting.adControoler.StartCheckBannerCorutin();
		}
	}
	
	public void CloseMenuWindow()
	{
		// Blocked while a first-level window holds WindowOpenFlg, so the menu cannot slide away
		// beneath an open window.
		if(GlobalParam.WindowOpenFlg == false)
		{
			setting.soundController.SoundPlay(2);
			Time.timeScale = GlobalParam.gameSpeed;
			menuWindow.GetComponent<TweenPosition>().PlayReverse();
			goldWindow.GetComponent<TweenPosition>().PlayReverse();
			gemWindow.GetComponent<TweenPosition>().PlayReverse();
			
			// The flag reset and the deactivation wait 0.5 s while the reverse tweens play on the
			// still-active objects. Until MenuFlgOff runs, the menu cannot be reopened.
			Invoke("MenuFlgOff",0.5f);
			Invoke("HideMenuWindow",0.5f);
			
			setting.adControoler.StopCheckBannerCorutin();
			
			setting.adControoler.ShowAd();
		}
	}
	
	private void MenuFlgOff()
	{
		GlobalParam.openMenuButtonFlg = false;
	}
	
	public void HideMenuWindow()
	{
		// The magic button comes back only when MaxMP is above 1.
		if(GlobalParam.MaxMP >1)
		{
			setting.magicButton.SetActive(true);
		}
		menuOpenButton.SetActive(true);
		
		menuWindow.SetActive(false);
	}
	
	public void OpenUnitWindow()
	{
		// Needs WindowOpenFlg free and the first tutorial step at 2 or beyond. The avatar is shown
		// through playerCamera with the main light turned off until CloseUnitWindow swaps them
		// back.
		if(GlobalParam.WindowOpenFlg == false && PlayerPrefs.GetInt("TrainingTyutorealFlg1") >=2)
		{
			setting.soundController.SoundPlay(0);
			GlobalParam.WindowOpenFlg = true;
			
			playerCamera.SetActive(true);
			unitWindow.SetActive(true);
			
			mainCameraLight.SetActive(false);
			
			unitWindow.GetComponent<UnitDetealWindow>().ShowUnitDetealWindow();
			
			setting.playerControoler.avatar.Play("Idle");
			
			if(PlayerPrefs.GetInt("TrainingTyutorealFlg1") ==2)
			{
				setting.tyutorealControoler.tyutorealHand[2].SetActive(false);
			}
		}
	}
	
	public void CloseUnitWindow()
	{
		// Refuses while the nested add-effect window holds WindowOpenFlg2. On close it re-reads
		// player stats and recounts the skill badge.
		if(GlobalParam.WindowOpenFlg2 == false)
		{
			setting.soundController.SoundPlay(2);
			setting.playerControoler.GetPlayerState();
			playerCamera.SetActive(false);
			unitWindow.SetActive(false);
			
			mainCameraLight.SetActive(true);
			
			setting.playerControoler.avatar.Play("AttackStandy");
			
			GlobalParam.WindowOpenFlg = false;
			
			CheckUnlockSkills();
		}
	}
	
	public void OpenWeaponWindow()
	{
		if(GlobalParam.WindowOpenFlg == false)
		{
			// Allowed after tutorial step 4, or before it when the player's gems reach
			// WeaponDatas[0,1].
			if(PlayerPrefs.GetInt("TrainingTyutorealFlg4") !=0
				|| GlobalParam.haveGem >= ItemData.WeaponDatas[0,1])
			{
				setting.soundController.SoundPlay(0);
				
				GlobalParam.WindowOpenFlg = true;
				weaponCamera.SetActive(true);
				weaponWindow.SetActive(true);
				weaponWindow.GetComponent<WeaponWindow>().InstanceSkillList();
				
				// The weapon model is loaded once, using a resource path suffixed with the
				// equipped slot value. Later opens only reactivate that same instance.
				if(weaponObj == null)
				{
					GameObject clone = Resources.Load("Weapon/Weapon@T" + PlayerPrefs.GetInt("QuipedArmer6_" + GlobalParam.playerDataIndex)) as GameObject;
					weaponObj = Instantiate(clone);
				}
				else
				{
					weaponObj.SetActive(true);
				}
				
				if(PlayerPrefs.GetInt("TrainingTyutorealFlg4") ==1)
				{
					setting.tyutorealControoler.tyutorealHand[6].SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// No flag check: it always closes, refreshes stats and recounts the weapon badge.
	/// </summary>
	public void CloseWeaponWindow()
	{
		setting.soundController.SoundPlay(2);
		weaponCamera.SetActive(false);
		weaponWindow.SetActive(false);
		weaponObj.SetActive(false);
		
		setting.playerControoler.GetPlayerState();
		
		GlobalParam.WindowOpenFlg = false;
		
		CheckUnlockWeaponAbirtys();
	}
	
	/// <summary>
	/// Ignored while a popup holds openMenuButtonFlg. In a normal battle it asks for the boss step;
	/// in a boss battle it marks an escape and asks for the normal step. Any other step does
	/// nothing.
	/// </summary>
	public void bossButtoleButton()
	{
		if(GlobalParam.openMenuButtonFlg == false)
		{
			setting.soundController.SoundPlay(0);
			if(GlobalParam.nowStep == GlobalParam.STEP.NORMALBATTLE)
			{
				GlobalParam.nextStep =GlobalParam.STEP.BOSSBATTLESANBUY;
			}
			else if(GlobalParam.nowStep == GlobalParam.STEP.BOSSBATTLE)
			{
				GlobalParam.escapeFlg = true;
				GlobalParam.nextStep = GlobalParam.STEP.NORMALBATTLE;
			}
		}
	}
	
	public void OpenItemGatyaWindow()
	{
		if(GlobalParam.WindowOpenFlg == false)
		{
			setting.soundController.SoundPlay(0);
			GlobalParam.WindowOpenFlg = true;
			itemGatyaWindow.SetActive(true);
			itemGatyaWindow.GetComponent<ItemGenerateWindow>().ShowWindow();
		}
	}
	
	/// <summary>
	/// After closing, it re-reads HaveTorejyar so the treasure badge matches the stored count.
	/// </summary>
	public void CloseItemGatyaWindow()
	{
		setting.soundController.SoundPlay(2);
		itemGatyaWindow.SetActive(false);
		GlobalParam.WindowOpenFlg = false;
		setting.playerControoler.GetPlayerState();
		CheckTorejyaBoxBage();
	}
	
	public void OpenSettingWindow()
	{
		// Uses openMenuButtonFlg, so settings cannot open while the menu, login, review or fairy
		// popup holds that flag.
		if(GlobalParam.openMenuButtonFlg == false)
		{
			setting.soundController.SoundPlay(0);
			GlobalParam.openMenuButtonFlg = true;
			settingWindow.SetActive(true);
		}
	}
	
	public void CloseSettingWindow()
	{
		// Settings stay open while a first-level window holds WindowOpenFlg.
		if(GlobalParam.WindowOpenFlg == false)
		{
			setting.soundController.SoundPlay(2);
			settingWindow.SetActive(false);
			GlobalParam.openMenuButtonFlg = false;
		}
	}
	
	public void OpenPlayerSkillWindow()
	{
		if(GlobalParam.WindowOpenFlg == false)
		{
			setting.soundController.SoundPlay(0);
			GlobalParam.WindowOpenFlg = true;
			playerSkillWindow.SetActive(true);
			playerSkillWindow.GetComponent<PlayerSkillWindow>().ShowPlayerSkillWindow();
		}
	}
	
	public void ClosePlayerSkillWindow()
	{
		// Also waits for the nested add-effect window to close.
		if(GlobalParam.WindowOpenFlg2 == false)
		{
			setting.soundController.SoundPlay(2);
			playerSkillWindow.SetActive(false);
			setting.playerControoler.GetPlayerState();
			GlobalParam.WindowOpenFlg = false;
		}
	}
	
	public void OpenPetWindow()
	{
		// Pets open only after tutorial step 5.
		if(GlobalParam.WindowOpenFlg == false && PlayerPrefs.GetInt("TrainingTyutorealFlg5") != 0)
		{
			setting.soundController.SoundPlay(0);
			GlobalParam.WindowOpenFlg = true;
			petCamera.SetActive(true);
			petWindow.SetActive(true);
			petWindow.GetComponent<PetWindow>().InstanceSkillList();
		}
	}
	
	public void ClosePetWindow()
	{
		setting.soundController.SoundPlay(2);
		// Pet parameters are applied before the player state is re-read.
		setting.petControoler.SetPerPAram();
		petCamera.SetActive(false);
		petWindow.SetActive(false);
		setting.playerControoler.GetPlayerState();
		GlobalParam.WindowOpenFlg = false;
	}
	
	public void OpenMagicWindow()
	{
		// Acts as a toggle. The flag is held for 0.1 s, so a second tap within that time is
		// ignored.
		if(GlobalParam.openMenuButtonFlg == false)
		{
			setting.soundController.SoundPlay(0);
			
			GlobalParam.openMenuButtonFlg =true;
			Invoke("OffOpenMenuFlg",0.1f);
			
			if(!magicWindowOpenFlg)
			{
				// Opening swaps the button sprite and hides the tutorial hand if it is showing.
				setting.magicButton.GetComponent<UIButton>().normalSprite = "btn_energy_f";
				magicWindow.SetActive(true);
				magicWindow.GetComponent<MagicControoler>().ShowMagicWindow();
				magicWindowOpenFlg = true;
				
				if(setting.tyutorealControoler.tyutorealHand[8].activeSelf)
				{
					setting.tyutorealControoler.tyutorealHand[8].SetActive(false);
				}
			}
			else
			{	
				// Closing plays the icons' reverse tweens now and deactivates them 0.26 s later in
				// HideMagicWindow.
				Invoke("HideMagicWindow",0.26f);
				setting.magicButton.GetComponent<UIButton>().normalSprite = "btn_energy_n";
				
				// Only icons whose magic has been learned (an Abirty key exists) are tweened.
				// magicIcon must not be longer than SkillData.MagicDatas has rows.
				for(int i=0; i < setting.magicControoler.magicIcon.Length; i ++)
				{
					if(PlayerPrefs.HasKey("Abirty" + SkillData.MagicDatas[i,0]))
					{
						setting.magicControoler.magicIcon[i].GetComponent<TweenPosition>().PlayReverse();
					}
				}
			}
		}
	}
	
	private void OffOpenMenuFlg()
	{
		GlobalParam.openMenuButtonFlg =false;
	}
	
	/// <summary>
	/// Deactivates the same learned subset that OpenMagicWindow tweened out and marks the window
	/// closed.
	/// </summary>
	private void HideMagicWindow()
	{
		magicWindowOpenFlg = false;
		for(int i=0; i < setting.magicControoler.magicIcon.Length; i ++)
			{
				if(PlayerPrefs.HasKey("Abirty" + SkillData.MagicDatas[i,0]))
				{
					setting.magicControoler.magicIcon[i].gameObject.SetActive(false);
				}
			}
	}
	
	/// <summary>
	/// Order matters. CloseUnitWindow sets WindowOpenFlg to false, so it is set to true again
	/// afterwards to keep other windows locked. CloseUnitWindow does nothing while WindowOpenFlg2
	/// is set.
	/// </summary>
	public void OpenPrestageWindow()
	{
		setting.soundController.SoundPlay(0);
		PrestageWindow.SetActive(true);
		PrestageWindow.GetComponent<PreStageWindow>().ShowWindow();
		CloseUnitWindow();
		GlobalParam.WindowOpenFlg = true;
	}
	
	public void ClosePrestageWindow()
	{
		// Blocked while WindowOpenFlg3 is set. WindowOpenFlg is cleared before OpenUnitWindow,
		// which refuses to open while it is set.
		if(GlobalParam.WindowOpenFlg3 == false)
		{
			setting.soundController.SoundPlay(2);
			PrestageWindow.SetActive(false);
			GlobalParam.WindowOpenFlg = false;
			OpenUnitWindow();
		}
	}
	
	public void OpenMissionWindow()
	{
		if(GlobalParam.WindowOpenFlg == false)
		{
			setting.soundController.SoundPlay(0);
			GlobalParam.WindowOpenFlg = true;
			missionWindow.SetActive(true);
			missionWindow.GetComponent<MissiontWindowControoler>().InstanceSkillList();
		}
	}
	
	public void ClosemissionWindow()
	{
		setting.soundController.SoundPlay(2);
		missionWindow.SetActive(false);
		GlobalParam.WindowOpenFlg = false;
		// Recounts the badge at once instead of waiting for the 8-second poll.
		CheckMissionBages();
	}
	
	public void OpenParkWindow()
	{
		if(GlobalParam.WindowOpenFlg == false)
		{
			setting.soundController.SoundPlay(0);
			GlobalParam.WindowOpenFlg = true;
			parkWindow.SetActive(true);
			parkWindow.GetComponent<ParkWindowControoler>().InstanceSkillList();
		}
	}
	
	public void CloseParkWindow()
	{
		setting.soundController.SoundPlay(2);
		parkWindow.SetActive(false);
		GlobalParam.WindowOpenFlg = false;
	}
	
	public void OpenAddEffectWindow()
	{
		// Nested window on the second-level flag. The player camera is hidden while it is open,
		// and the unit and skill windows cannot close until it does.
		if(GlobalParam.WindowOpenFlg2 == false)
		{
			setting.soundController.SoundPlay(0);
			
			GlobalParam.WindowOpenFlg2 = true;
			addEffectWindow.SetActive(true);
			playerCamera.SetActive(false);
			addEffectWindow.GetComponent<AddEffectWindow>().ShowWindow();
		}
	}
	
	public void CloseAddEffectWindow()
	{
		setting.soundController.SoundPlay(2);
		addEffectWindow.SetActive(false);
		playerCamera.SetActive(true);
		GlobalParam.WindowOpenFlg2 = false;
	}
	
	public void OpenReviewWindow()
	{
		reviewWindow.SetActive(true);
		// Holds openMenuButtonFlg, so menu-level buttons are ignored while the review prompt is
		// up.
		GlobalParam.openMenuButtonFlg = true;
		setting.soundController.SoundPlay(1);
	}
	
	public void JumpReviewSite()
	{
		// The popup is closed and its flag released before the store page opens.
		CloseReviewWindow();
		
		Application.OpenURL(reviewURLAndroid);
	}
	
	public void CloseReviewWindow()
	{
		setting.soundController.SoundPlay(0);
		reviewWindow.SetActive(false);
		GlobalParam.openMenuButtonFlg = false;
	}
	
	//セーブ
	private void Save()
	{
		if(GlobalParam.prestageFlg == false)
		{
			// Gold is stored as a string, since PlayerPrefs has no double setter and haveGold
			// takes double additions.
			PlayerPrefs.SetString("HaveGold",GlobalParam.haveGold.ToString());
			PlayerPrefs.SetInt("HaveGem",GlobalParam.haveGem);
			
			Invoke("Save",3);
			
			long endTime = System.Convert.ToInt64(PlayerPrefs.GetString("MPRechageTime"));
			long diffTime = (System.DateTime.Now.Ticks - endTime)/System.TimeSpan.TicksPerSecond;
			int decideTime = 60;
			
			// Seconds per MP are 60, reduced by abirtyBunas[4] percent in integer math. Example: a
			// bonus of 25 gives 60 - 15 = 45; 100 s elapsed then yields addMp = 2.
			decideTime -= decideTime * GlobalParam.abirtyBunas[4]/100;
			
			long addMp = diffTime/decideTime;
			
			// Nothing is written until at least one whole MP is earned, so the stored timestamp
			// keeps accumulating time until then.
			if(addMp > 0)
			{
				// Regeneration is capped at MaxMP.
				if((long)(GlobalParam.nowMP + addMp) >= GlobalParam.MaxMP)
				{
					GlobalParam.nowMP = GlobalParam.MaxMP;
				}
				else
				{
					GlobalParam.nowMP += addMp;
				}
				
				PlayerPrefs.SetFloat("NowMP",GlobalParam.nowMP);
				PlayerPrefs.SetString("MPRechageTime",System.DateTime.Now.Ticks.ToString());
				setting.magicControoler.ShowMPBar();
			}
			
			// Taps counted since the last save are added to the long progress of gift mission 0,
			// and the counter is zeroed so nothing is added twice.
			long tapMissionProgress = long.Parse(PlayerPrefs.GetString("GiftMissonProgress0"));
			PlayerPrefs.SetString("GiftMissonProgress0",(tapMissionProgress + GlobalParam.tapCount).ToString());
			
			GlobalParam.tapCount =0;
			
			// The damage boost key is deleted once more than attackBurstTime whole minutes have
			// passed since it was stamped.
			if(PlayerPrefs.HasKey("DamageBurstTime"))
			{
				endTime = System.Convert.ToInt64(PlayerPrefs.GetString("DamageBurstTime"));
				diffTime =(System.DateTime.Now.Ticks - endTime)/System.TimeSpan.TicksPerSecond/60;
				if(diffTime > GlobalParam.attackBurstTime)
				{
					PlayerPrefs.DeleteKey("DamageBurstTime");
				}
			}
			
			// The auto-counter flag follows the stored stamp. It is true within autoCounterTime
			// minutes, and after that the key is deleted and the flag cleared.
			if(PlayerPrefs.HasKey("AutoACounterTime"))
			{
				endTime = System.Convert.ToInt64(PlayerPrefs.GetString("AutoACounterTime"));
				diffTime = (System.DateTime.Now.Ticks - endTime)/System.TimeSpan.TicksPerSecond/60;
				
				if(diffTime > GlobalParam.autoCounterTime)
				{
					PlayerPrefs.DeleteKey("AutoACounterTime");
					GlobalParam.autoCounterFlg = false;
				}
				else
				{
					GlobalParam.autoCounterFlg = true;
				}
			}
			
			// Restamped on every save, so offline gold is measured from the last save while the
			// app was running.
			PlayerPrefs.SetString("SleepBunasTime",System.DateTime.Now.Ticks.ToString());
			
			CheckTorejyaBoxBage();
			
		}
	}
	
	private void CheckTorejyaBoxBage()
	{
		if(PlayerPrefs.GetInt("HaveTorejyar") > 0)
		{
			torejyarBoxBage.gameObject.SetActive(true);
			torejyarBoxBage.text =PlayerPrefs.GetInt("HaveTorejyar").ToString();
		}
		else
		{
			torejyarBoxBage.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// On resume (pauseStatus false) after the opening is finished, the login and offline-gold
	/// checks run 0.1 s later.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) 
	{
		if(PlayerPrefs.HasKey("OpningEvenEndFlg")) 
		{
			if(!pauseStatus) 
			{ 
				Invoke("CallSleepBunasCheck",0.1f);
			}
		}
	}
	
	private void CallSleepBunasCheck()
	{
		CheckRoginBunas();
		CheckSleepBunas();
	}
	
	/// <summary>
	/// Shows the daily bonus once 1440 minutes (24 hours) have passed since the last claim, and
	/// preloads an interstitial ad for the claim.
	/// </summary>
	private void CheckRoginBunas()
	{
		long GetTime = System.Convert.ToInt64(PlayerPrefs.GetString("GetLoginBunasTime"));
		long diffTime = (System.DateTime.Now.Ticks - GetTime)/System.TimeSpan.TicksPerSecond/60;
		
		if(diffTime >= 1440)
		{
			loginBunasButton.SetActive(true);
			
			GoogleMobileAd.LoadInterstitialAd();
		}
		else
		{
			loginBunasButton.SetActive(false);
		}
	}
	
	public void LoginBunasWindowButton()
	{
		if(GlobalParam.openMenuButtonFlg == false)
		{
			loginBunasWindow.SetActive(true);
			GlobalParam.openMenuButtonFlg = true;
		}
	}
	
	/// <summary>
	/// Grants 2 treasure boxes and 25 park points and restarts the 24-hour clock. It then shows the
	/// interstitial loaded in CheckRoginBunas.
	/// </summary>
	public void LoginBunasGetButton()
	{
		setting.soundController.SoundPlay(0);
		
		loginBunasWindow.SetActive(false);
		loginBunasButton.SetActive(false);
		
		PlayerPrefs.SetInt("HaveTorejyar",PlayerPrefs.GetInt("HaveTorejyar") + 2);
		PlayerPrefs.SetInt("ParkPoint",PlayerPrefs.GetInt("ParkPoint") + 25);
		
		PlayerPrefs.SetString("GetLoginBunasTime",System.DateTime.Now.Ticks.ToString());
		
		GlobalParam.openMenuButtonFlg = false;
		
		GoogleMobileAd.ShowInterstitialAd();
	}
	
	private void CheckSleepBunas()
	{
		// Offline gold is available only once gift mission 8's progress reaches 9.
		if(PlayerPrefs.GetInt("GiftMissonProgress8") >= 9)
		{
			long GetTime = System.Convert.ToInt64(PlayerPrefs.GetString("SleepBunasTime"));
			long diffTime = (System.DateTime.Now.Ticks - GetTime)/System.TimeSpan.TicksPerSecond/60;
			// Elapsed minutes become 3-minute units, truncated.
			diffTime = diffTime/3;
			
			if(diffTime > 0)
			{
				// Units are capped at 6000. Units past limitSleepGold count one tenth each.
				// Example: 60 h = 3600 min = 1200 units, giving 720 + 480/10 = 768; the 6000 cap
				// gives at most 720 + 528 = 1248.
				if(diffTime > 6000)
				{
					diffTime = 6000;
				}
				
				if(diffTime > limitSleepGold)
				{
					diffTime = limitSleepGold + (diffTime - limitSleepGold)/10;
				}
				
				// Pet damage per 60 attack-time units, divided by base enemy HP, gives kills per
				// unit. The result is capped at one kill per pet attack. Example: PetAttackTime 2,
				// attack 50, HP 100 gives 1500 / 100 = 15, under the cap of 30.
				double petGetAtk = GetState.GetPetATK(PlayerPrefs.GetInt("PetLevel" + GlobalParam.petID))/GlobalParam.PetAttackTime *60;
				
				double enemyHP = EnemyDataBuilder.EnemyBaseHP();
				
				double defeatTime = (petGetAtk /enemyHP);
				
				if(defeatTime > 60/GlobalParam.PetAttackTime)
				{
					defeatTime = 60/GlobalParam.PetAttackTime;
				}
				
				double addGoldSleepBuna;
				
				// Gold equals kills per unit × units × the soul value of a base enemy.
				// abirtyBunas[29] then adds its percentage.
				addGoldSleepBuna = defeatTime * diffTime * GetState.GetDefaltGetSoul(EnemyDataBuilder.EnemyBaseHP(),0);
				addGoldSleepBuna += addGoldSleepBuna* GlobalParam.abirtyBunas[29]/100;
				
				// ShowSleepBunas writes "0" after a claim, so any unclaimed gold is added on top
				// of the new amount.
				if(PlayerPrefs.GetString("SleepBunasGold") != "0")
				{
					addGoldSleepBuna += double.Parse(PlayerPrefs.GetString("SleepBunasGold"));
				}
				
				// The total is stored and the clock restarted only when it exceeds 1. Otherwise
				// the timestamp stays, and the time keeps counting toward the next check.
				if(addGoldSleepBuna >1)
				{
					PlayerPrefs.SetString("SleepBunasGold",addGoldSleepBuna.ToString());
					SleepBunasButton.SetActive(true);
					
					PlayerPrefs.SetString("SleepBunasTime",System.DateTime.Now.Ticks.ToString());
				}
			}
			else
			{
				// Less than 3 minutes away: the button shows only if unclaimed gold above 1 is
				// still stored.
				if(double.Parse(PlayerPrefs.GetString("SleepBunasGold")) > 1)
				{
					SleepBunasButton.SetActive(true);
				}
				else
				{
					SleepBunasButton.SetActive(false);
				}
			}
		}
	}
	
	public void GetSleepBunas()
	{
		if(GlobalParam.openMenuButtonFlg == false)
		{
			SleepBunasButton.SetActive(false);
			setting.soundController.SoundPlay(0);
			
			// On the first collection the tutorial text is shown instead, and no gold is added on
			// this path.
			if(PlayerPrefs.GetInt("TrainingTyutorealFlg9") ==0)
			{
				setting.tyutorealControoler.CallShowText(9);
			}
			else
			{
				ShowSleepBunas();
			}
		}
	}
	
	/// <summary>
	/// Adds the pending gold, saves it, and resets the pending value to "0", which CheckSleepBunas
	/// treats as nothing left to claim.
	/// </summary>
	public void ShowSleepBunas()
	{
		double setGold = double.Parse(PlayerPrefs.GetString("SleepBunasGold"));
		
		string addText = string.Empty;
		if(GlobalParam.langage ==0)
		{
			addText = "获得 " + GlobalParam.NumChangeString(setting.Floor(setGold)) +" 金币";
		}
		else
		{
			addText = "获得 " + GlobalParam.NumChangeString(setting.Floor(setGold)) +" 金币";
		}
		
		setting.battleView.ShowGetInfomation(addText,0);
		GlobalParam.haveGold += setGold;
		PlayerPrefs.SetString("HaveGold",GlobalParam.haveGold.ToString());
		PlayerPrefs.SetString("SleepBunasGold","0");
	}
	
	public void AoutoAttackButton()
	{
		// Acts as a toggle with the same 0.1 s tap lock as the magic button. AutoFlg stores the
		// chosen state.
		if(GlobalParam.openMenuButtonFlg == false)
		{
			GlobalParam.openMenuButtonFlg = true;
			Invoke("OffOpenMenuFlg",0.1f);
			
			setting.soundController.SoundPlay(0);
			
			if(GlobalParam.autoAttack)
			{
				GlobalParam.autoAttack = false;
				StopCoroutine("AttackAttack");
				
				autoButton.GetComponentInChildren<UILabel>().color = setting.ButtonDisEnableColor;
				PlayerPrefs.SetInt("AutoFlg",0);
				if(GlobalParam.langage ==0)
				{
					setting.gameControoler.autoButton.GetComponentInChildren<UILabel>().text = "自动攻击\n关";
				}
				else
				{
					setting.gameControoler.autoButton.GetComponentInChildren<UILabel>().text = "自动攻击\n关";
				}
			}
			else
			{
				StartCoroutine("AttackAttack");
				autoButton.GetComponentInChildren<UILabel>().color = setting.ButtonEnableColor;
				GlobalParam.autoAttack = true;
				
				PlayerPrefs.SetInt("AutoFlg",1);
				
				if(GlobalParam.langage ==0)
				{
					setting.gameControoler.autoButton.GetComponentInChildren<UILabel>().text = "自动攻击\n开";
				}
				else
				{
					setting.gameControoler.autoButton.GetComponentInChildren<UILabel>().text = "自动攻击\n开";
				}
			}
		}
	}
	
	/// <summary>
	/// Starts the loop without touching GlobalParam.autoAttack or the button label.
	/// </summary>
	public void StartAutoAttackCrutin()
	{
		StartCoroutine("AttackAttack");
	}
	
	/// <summary>
	/// Attacks every 0.1 scaled seconds during normal or boss battle steps and idles otherwise.
	/// Under 2.5x boost it attacks 2.5 times as often in real time.
	/// </summary>
	IEnumerator AttackAttack()
	{
		while(true)
		{
			if(GlobalParam.nowStep == GlobalParam.STEP.BOSSBATTLE || GlobalParam.nowStep == GlobalParam.STEP.NORMALBATTLE)
			{
				setting.playerControoler.DoAttack();
				
			}
			
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	/// <summary>
	/// Toggles boost. Switching off stops the countdown and restarts the 20-second recharge delay.
	/// The pending Invoke is cancelled first so only one is scheduled.
	/// </summary>
	public void BurstButton()
	{
		if(GlobalParam.openMenuButtonFlg == false)
		{
			if(BurstFlg == true)
			{
				setting.soundController.SoundPlay(2);
				
				StopCoroutine("BurstCount");
				CancelInvoke("StartBurstRetyage");
				Invoke("StartBurstRetyage",20);
				
				GlobalParam.gameSpeed =1;
				Time.timeScale =GlobalParam.gameSpeed;
				
				BurstFlg = false;
				if(GlobalParam.langage ==0)
				{
					BurstButtonLabel.text = "加速\n" + ((int)GlobalParam.burstTime /60).ToString("D2") + ":" + ((int)GlobalParam.burstTime %60).ToString("D2");
				}
				else
				{
					BurstButtonLabel.text = "加速\n" + ((int)GlobalParam.burstTime /60).ToString("D2") + ":" + ((int)GlobalParam.burstTime %60).ToString("D2");
				}
				
				// Enemy attacks come back only when the EnemyAttackFlg pref is 0.
				if(PlayerPrefs.GetInt("EnemyAttackFlg") == 0)
				{
					GlobalParam.enemyAttackFlg = true;
				}
				
				burstButtonObj.GetComponent<UIButton>().defaultColor = setting.ButtonEnableColor;
			}
			else
			{
				setting.soundController.SoundPlay(39);
				
				// Switching on runs the game at 2.5x, stops recharging and any pending recharge
				// start, and turns enemy attacks off.
				GlobalParam.gameSpeed =2.5f;
				Time.timeScale =GlobalParam.gameSpeed;
				
				StartCoroutine("BurstCount");
				StopCoroutine("BurstRechageCount");
				CancelInvoke("StartBurstRetyage");
				
				BurstFlg = true;
				if(GlobalParam.langage ==0)
				{
					BurstButtonLabel.text = "加速开\n" + ((int)GlobalParam.burstTime /60).ToString("D2") + ":" + ((int)GlobalParam.burstTime %60).ToString("D2");
				}
				else
				{
					BurstButtonLabel.text = "加速开\n" + ((int)GlobalParam.burstTime /60).ToString("D2") + ":" + ((int)GlobalParam.burstTime %60).ToString("D2");
				}
				
				GlobalParam.enemyAttackFlg = false;
				
				burstButtonObj.GetComponent<UIButton>().defaultColor = setting.ButtonActiveColor;
			}
		}
	}
	
	/// <summary>
	/// Spends one second of boost per loop and saves the value and a fresh timestamp on every tick.
	/// That keeps CheckBurstButton's offline credit measured from the last spent second.
	/// </summary>
	IEnumerator BurstCount()
	{
		while(true)
		{
			GlobalParam.burstTime--;
			
			PlayerPrefs.SetFloat("BurstTime",GlobalParam.burstTime);
			PlayerPrefs.SetString("BurstRetyageTime",System.DateTime.Now.Ticks.ToString());
			
			// On empty it disables the button, drops to normal speed and schedules recharging 20 s
			// later, mirroring the switch-off path in BurstButton.
			if(GlobalParam.burstTime <= 0)
			{
				burstButtonObj.enabled = false;
				burstButtonObj.defaultColor = setting.ButtonDisEnableColor;
				burstButtonObj.GetComponentInChildren<UILabel>().color = setting.ButtonDisEnableColor;
				StopCoroutine("BurstCount");
				GlobalParam.gameSpeed =1;
				Time.timeScale =GlobalParam.gameSpeed;
				Invoke("StartBurstRetyage",20);
				
				BurstFlg = false;
				
				if(PlayerPrefs.GetInt("EnemyAttackFlg") == 0)
				{
					GlobalParam.enemyAttackFlg = true;
				}
				
				if(GlobalParam.langage ==0)
				{
					BurstButtonLabel.text = "Boost\n" + ((int)GlobalParam.burstTime /60).ToString("D2") + ":" + ((int)GlobalParam.burstTime %60).ToString("D2");
				}
				else
				{
					BurstButtonLabel.text = "Boost\n" + ((int)GlobalParam.burstTime /60).ToString("D2") + ":" + ((int)GlobalParam.burstTime %60).ToString("D2");
				}
				
				burstButtonObj.GetComponent<UIButton>().defaultColor = setting.ButtonDisEnableColor;
			}
			else
			{
				if(GlobalParam.langage ==0)
				{
					BurstButtonLabel.text = "Boost ON\n " + ((int)GlobalParam.burstTime /60).ToString("D2") + ":" + ((int)GlobalParam.burstTime %60).ToString("D2");
				}
				else
				{
					BurstButtonLabel.text = "Boost ON\n" + ((int)GlobalParam.burstTime /60).ToString("D2") + ":" + ((int)GlobalParam.burstTime %60).ToString("D2");
				}
			}
			
			// Scaled waits are stretched by gameSpeed. At 2.5x, WaitForSeconds(2.5) is one real
			// second. The menu sets timeScale to 1, so the wait becomes 1 there; the other
			// windows keep 2.5.
			float time = GlobalParam.gameSpeed;
			
			if(Time.timeScale == 1)
			{
				time =1;
			}
			
			yield return new WaitForSeconds(time);
		}
	}
	
	/// <summary>
	/// While boost is off, it adds one second of boost every 20 scaled seconds, capped at 300 plus
	/// abirtyBunas[36]. Example: a bonus of 60 caps the pool at 360, shown as 06:00.
	/// </summary>
	IEnumerator BurstRechageCount()
	{
		while(true)
		{	
			if(BurstFlg == false)
			{
				// The button is re-enabled when the pool is exactly 0, just before the first
				// second is added back.
				if(GlobalParam.burstTime == 0)
				{
					burstButtonObj.enabled = true;
					burstButtonObj.defaultColor = setting.ButtonEnableColor;
					burstButtonObj.GetComponentInChildren<UILabel>().color = setting.ButtonEnableColor;
				}
				GlobalParam.burstTime++;
				if(GlobalParam.burstTime >300 + GlobalParam.abirtyBunas[36])
				{
					GlobalParam.burstTime = 300 + GlobalParam.abirtyBunas[36];
				}
				
				PlayerPrefs.SetFloat("BurstTime",GlobalParam.burstTime);
				PlayerPrefs.SetString("BurstRetyageTime",System.DateTime.Now.Ticks.ToString());
				
				if(GlobalParam.langage ==0)
				{
					BurstButtonLabel.text = "ブースト\n残り " + ((int)GlobalParam.burstTime /60).ToString("D2") + ":" + ((int)GlobalParam.burstTime %60).ToString("D2");
				}
				else
				{
					BurstButtonLabel.text = "Boost\n" + ((int)GlobalParam.burstTime /60).ToString("D2") + ":" + ((int)GlobalParam.burstTime %60).ToString("D2");
				}
			}
			
			yield return new WaitForSeconds(20);
		}
	}
	
	/// <summary>
	/// Shows the fairy for 40 scaled seconds. The pending show is cancelled so that only the hide
	/// timer remains.
	/// </summary>
	private void ShowYouseiBunas()
	{
		setting.soundController.SoundPlay(41);
		
		youseiObj.SetActive(true);
		
		CancelInvoke("ShowYouseiBunas");
		Invoke("HideYouseiObj",40);
		
		youseiObj.GetComponent<TweenScale>().PlayForward();
	}
	
	/// <summary>
	/// Cancels the 40-second hide so that a tap and the timer do not both run it. It schedules the
	/// next appearance and deactivates the object after its 0.25 s reverse tween.
	/// </summary>
	private void HideYouseiObj()
	{
		CancelInvoke("HideYouseiObj");
		CallShowYouseiButton();
		
		Invoke("HideYouseiButton",0.25f);
		
		youseiObj.GetComponent<TweenScale>().PlayReverse();
	}
	
	public void CallShowYouseiButton ()
	{
		// The integer overload returns 75 to 139 inclusive, so the fairy returns after that many
		// scaled seconds.
		float nextCallTime = Random.Range(75,140);
		CancelInvoke("ShowYouseiBunas");
		Invoke("ShowYouseiBunas",nextCallTime);
	}
	
	private void HideYouseiButton()
	{
		youseiObj.SetActive(false);
	}
	
	public void OpenYouseiButton()
	{
		if(GlobalParam.openMenuButtonFlg == false)
		{
			// The ad chance in percent is 20 + 5 × misses. After 3 misses it is 35, so 35 of the
			// 100 values from Random.Range(0,100) succeed; from 16 misses on it always succeeds.
			int checkNum = 20 + ADMoviewViewCount*5;
			
			HideYouseiObj();
			
			if(Random.Range(0,100) < checkNum)
			{
				
				ADMoviewViewCount =0;
				
				setting.youseiWindow.youseiWindow.SetActive(true);
				
				setting.youseiWindow.ShowAdBunas(); 
				
				
				// The ad path holds openMenuButtonFlg until CloseYouseiButton releases it.
				GlobalParam.openMenuButtonFlg =true;
			}
			else
			{
				ADMoviewViewCount++;
				setting.youseiWindow.GetNormalBunas();
			}
		}
	}
	
	public void CloseYouseiButton()
	{
		// Refuses to close while the ad movie is showing.
		if(setting.youseiWindow.AdMovieShowFlg==false)
		{
			setting.youseiWindow.youseiWindow.SetActive(false);
			GlobalParam.openMenuButtonFlg = false;
		}
	}
	
	IEnumerator MissionCompChecker()
	{
		while(true)
		{
			CheckMissionBages();
			yield return new WaitForSeconds(8);
		}
	}
	
	
	/// <summary>
	/// For each gift mission below stage 5, the progress is compared with the threshold in column
	/// stage × 2; for example, stage 2 reads column 4. Column 10 = 1 marks progress stored as a
	/// long string, as Save does for mission 0; other missions use an int pref.
	/// </summary>
	private void CheckMissionBages()
	{
		missionBageCount =0;
		for(int i=0; i< MissionData.GiftMissionDatas.GetLength(0);i++)
		{
			int nowMissionStep = PlayerPrefs.GetInt("GiftMissonClear" + i);
			if(PlayerPrefs.GetInt("GiftMissonClear" + i) <5)
			{
				if(MissionData.GiftMissionDatas[i,10] ==1)
				{
					if(long.Parse(PlayerPrefs.GetString("GiftMissonProgress" + i)) >= MissionData.GiftMissionDatas[i,nowMissionStep *2])
					{
						missionBageCount++;
					}
				}
				else if(PlayerPrefs.GetInt("GiftMissonProgress" + i) >= MissionData.GiftMissionDatas[i,nowMissionStep *2])
				{
					missionBageCount++;
				}
			}
		}
		
		if(missionBageCount >0)
		{
			missionBage.gameObject.SetActive(true);
			missionBage.text = missionBageCount.ToString();
		}
		else
		{
			missionBage.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Counts unlearned skills, skipping index 2, whose column 0 requirement is at most unit level
	/// + 1 and whose cost the gold covers. Skill 0 costs 50, skill 8 costs 1000, and the others
	/// half of column 1 with integer division, so 301 gives 150.
	/// </summary>
	private void CheckUnlockSkills ()
	{
		GlobalParam.skillBage =0;
		for(int i =0; i<SkillData.SkillDatas.GetLength(0);i++)
		{
			if(!PlayerPrefs.HasKey("Abirty" + i) && i !=2)
			{
				if(SkillData.SkillDatas[i,0] <= PlayerPrefs.GetInt("unitLevel" + GlobalParam.playerDataIndex) +1)
				{
					int goldCost = 0;
					
					if(i==0)
					{
						goldCost=50;
					}
					else if(i ==8)
					{
						goldCost =1000;
					}
					else
					{
						goldCost = SkillData.SkillDatas[i,1]/2;
					}
					
					if(GlobalParam.haveGold >= goldCost)
					{
						GlobalParam.skillBage++;
					}
				}
			}
		}
		if(GlobalParam.skillBage >0)
		{
			setting.skillBage.gameObject.SetActive(true);
			setting.skillBage.text = GlobalParam.skillBage.ToString();
		}
		else
		{
			setting.skillBage.gameObject.SetActive(false);
		}
	}
	
	private void CheckUnlockWeaponAbirtys ()
	{
		GlobalParam.weaponBage =0;
		
		// If column 4 of the current weapon row is -1 or above level + 1, the upgrade costs column
		// 0 + column 1 × (level + 1). Example: 100 + 20 × 5 = 200 at level 4. Otherwise the gem
		// cost is column 7.
		if(ItemData.WeaponDatas[PlayerPrefs.GetInt("WeponNum"),4] > PlayerPrefs.GetInt("WeapnLevel" + GlobalParam.playerDataIndex) +1 || ItemData.WeaponDatas[PlayerPrefs.GetInt("WeponNum"),4]== -1)
		{
			int nextPoint = (int)(ItemData.WeaponDatas[PlayerPrefs.GetInt("WeponNum"),0] + ItemData.WeaponDatas[PlayerPrefs.GetInt("WeponNum"),1]* (PlayerPrefs.GetInt("WeapnLevel" + GlobalParam.playerDataIndex) +1)) ;
			
			if(GlobalParam.haveGem >= nextPoint)
			{
				GlobalParam.weaponBage++;
			}
		}
		else
		{
			int changeWeaponGem =(int)ItemData.WeaponDatas[PlayerPrefs.GetInt("WeponNum"),7];
			if(GlobalParam.haveGem >= changeWeaponGem)
			{
				GlobalParam.weaponBage++;
			}
		}

		// Scans the skill rows of the equipped weapon: column 6 gives the first row and column 5
		// the count.
		for(int i=(int)ItemData.WeaponDatas[PlayerPrefs.GetInt("QuipedArmer6_" + GlobalParam.playerDataIndex),6] ; i< (int)(ItemData.WeaponDatas[PlayerPrefs.GetInt("QuipedArmer6_" + GlobalParam.playerDataIndex),6]
						+ ItemData.WeaponDatas[PlayerPrefs.GetInt("QuipedArmer6_" + GlobalParam.playerDataIndex),5]);i++)
		{
			// A row counts when it is unlocked by weapon level or by column 7 being below
			// WeponNum, and the stored WeaponAbirty level differs from column 8.
			if((ItemData.WeaponSkillDatas[i,0] <= PlayerPrefs.GetInt("WeapnLevel" + GlobalParam.playerDataIndex) +1 || ItemData.WeaponSkillDatas[i,7] < PlayerPrefs.GetInt("WeponNum")) && ItemData.WeaponSkillDatas[i,8] != PlayerPrefs.GetInt("WeaponAbirty" + i))
			{
				int gemCost =0;
				// The first purchase costs column 1. After that the cost is column 1 + column 2 ×
				// the stored level; for example, 10 + 5 × 3 = 25.
				if(!PlayerPrefs.HasKey("WeaponAbirty" + i))
				{
					gemCost = (int)ItemData.WeaponSkillDatas[i,1];
				}
				else
				{
					gemCost = (int)(ItemData.WeaponSkillDatas[i,1] + ItemData.WeaponSkillDatas[i,2]* PlayerPrefs.GetInt("WeaponAbirty" + i));
				}
				
				if(GlobalParam.haveGem >= gemCost)
				{	
					GlobalParam.weaponBage++;
				}
			}
		}
		
		if(GlobalParam.weaponBage >0)
		{
			setting.weaponBage.gameObject.SetActive(true);
			setting.weaponBage.text = GlobalParam.weaponBage.ToString();
		}
		else
		{
			setting.weaponBage.gameObject.SetActive(false);
		}
	}
}
