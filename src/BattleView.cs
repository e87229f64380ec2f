/*
 * Drives the battle screen's overlays: stage-start and retreat banners with the two scene-change
 * door panels, the boss banner, the boss progress and time bars, hit effects with their sounds,
 * floating damage numbers, counter ratings and news pop-ups. Each public Show method starts tweens
 * and schedules its own hide step by name with Invoke, and those callbacks chain further timers
 * (HidText then HidText2, HidBossText then ObjHide). The SettingManerger found in Start is the
 * shared hub for enemies, the player, the pool and sound. Until Start has run it is null, so
 * effect calls made before then fail.
 */
using UnityEngine;


public class BattleView : MonoBehaviour 
{
	/// <summary>
	/// Hub found by the Setting tag in Start; the effect, pool, sound and enemy lookups below all
	/// go through it.
	/// </summary>
	private SettingManerger setting;
	public GameObject GameText;
	public GameObject GameTextWindow;
	/// <summary>
	/// Door panels played as a pair: forward tweens in ShowGameText type 0, reverse tweens in
	/// ShowDoor.
	/// </summary>
	public GameObject[] seanChangeEff;
	

	public UILabel bossApperLabel;
	public TweenScale bossApperWindow;
	public UISlider bossApeerBar;
	public UILabel  bossApperBarLabel;
	public UISlider bossBattleTimeBar;
	public UILabel bossBattleTimeBarLabel;
	private float[,] BigEffPos = new float[,] {
		{1.4f, 0.9f,0},
		{1.4f,-0.85f,0},
		{-1.4f,0.9f,0},
		{-1.4f,-0.85f,0},
	};
		
	public GameObject HealText;
	public GameObject DamageText;
	public Color CriticalDamageColor;
	public Color normalDamageColor;
	/// <summary>
	/// Base font size of the damage text, read from the first pooled object and then reused; 0
	/// means not read yet. Critical hits draw at 1.4 times it, so 50 becomes 70.
	/// </summary>
	private int textScal;
	public UILabel counterText;
	public Color[] counterColor;
	
	public GameObject[] getInfomationObj;
	public Color[] newsColor;

	public float[,] ph;

	/// <summary>
	/// Holds nulls until the first ShowGetInfomation replaces it with the TweenPosition components
	/// of getInfomationObj[0]. Index 0 plays on show and index 1 in PlayTween, so that object needs
	/// at least two of them.
	/// </summary>
	TweenPosition[] tw = new TweenPosition[2];
	// Use this for initialization
	void Start () 
	{
		setting = GameObject.FindWithTag("Setting").GetComponent<SettingManerger>();
	}

	/// <summary>
	/// type selects the overlay: 0 is stage start with doors and stage number, 1 the boss banner, 2
	/// reopens the doors after a second, 3 the retreat banner. Other values do nothing.
	/// </summary>
	public void ShowGameText(int type)
	{
		switch(type)
		{
		case 0:
			GameText.SetActive(true);			
			GameText.GetComponent<TweenAlpha>().PlayForward();
				
			GameTextWindow.SetActive(true);
			GameTextWindow.GetComponent<TweenScale>().ResetToBeginning();
			GameTextWindow.GetComponent<TweenScale>().Play();
			GameTextWindow.GetComponent<TweenAlpha>().PlayForward();	

			seanChangeEff[0].SetActive(true);
			seanChangeEff[0].GetComponent<TweenPosition>().PlayForward();
				
				
			seanChangeEff[1].SetActive(true);
			seanChangeEff[1].GetComponent<TweenPosition>().PlayForward();
				
			// The stage number shown is one-based, so a StartMissionID of 0 displays 1.
			GameText.GetComponentInChildren<UILabel>().text = "地图 " +(GlobalParam.StartMissionID+1);
				
			// Both timers fire at 2 s. HidText then fades the text and deactivates it one second
			// later.
			Invoke("HideDoor",2.0f);
			Invoke("HidText",2.0f);
			
			// ドアが閉まる時にゲーム内広告表示
			if(GlobalParam.StartMissionID % GlobalParam.bossHPKeisuuBetweenStage == 0 && GlobalParam.StartMissionID > 10){
				// Reached only on stages that are a multiple of bossHPKeisuuBetweenStage and above
				// 10. With a spacing of 5, stage index 15 qualifies. The ad also needs
				// StartMissionID to exceed the stored GiftMissonProgress8 value and an
				// interstitial to be ready.
				if(GlobalParam.StartMissionID > PlayerPrefs.GetInt("GiftMissonProgress8")){
					if(GoogleMobileAd.IsInterstitialReady){
						GoogleMobileAd.ShowInterstitialAd();
					}
				}
			} else if(GlobalParam.StartMissionID >= 70 && PlayerPrefs.GetInt("ReviewWindow") == 0)	{
				// On other stages from index 70 on, the review window opens. The ReviewWindow flag
				// written right after keeps it from opening again.
				setting.gameControoler.OpenReviewWindow();
				PlayerPrefs.SetInt("ReviewWindow", 1);
			}

			break;
		case 1:
			bossApperLabel.gameObject.SetActive(true);
			bossApperLabel.gameObject.GetComponent<TweenScale>().PlayForward();
			
			// The banner shrinks back after 1 s, and ObjHide deactivates it 0.2 s after that.
			Invoke("HidBossText",1.0f);
			
			bossApperWindow.gameObject.SetActive(true);
			bossApperWindow.PlayForward();
			
			bossApperLabel.text = "BOSS\nBATTLE";
			
			
			break;
		case 2:
			// The doors reopen after 1 s through the reverse tweens in ShowDoor.
			Invoke("ShowDoor",1.0f);
			break;
		case 3:
			GameText.SetActive(true);			
			GameText.GetComponent<TweenAlpha>().PlayForward();
			
			Invoke("HidText",2.0f);
			
			if(GlobalParam.langage == 0)
			{
				GameText.GetComponentInChildren<UILabel>().text = "撤退";
			}
			else
			{
				GameText.GetComponentInChildren<UILabel>().text = "撤退";
			}
			break;
		}
	}

	void HidBossText(){

		bossApperLabel.gameObject.GetComponent<TweenScale>().PlayReverse();
		
		bossApperWindow.PlayReverse();
		
		// Drops any other pending HidBossText calls before ObjHide is scheduled.
		CancelInvoke("HidBossText");
		Invoke("ObjHide",0.2f);
	}
	
	void ObjHide()
	{
		CancelInvoke("ObjHide");
				
		bossApperLabel.gameObject.SetActive(false);
				
		bossApperWindow.gameObject.SetActive(false);
	}
	/// <summary>
	/// Only deactivates the panels. ShowDoor later reactivates them and plays their tweens in
	/// reverse.
	/// </summary>
	void HideDoor()
	{

		seanChangeEff[0].SetActive(false);
		seanChangeEff[1].SetActive(false);
	}
	
	/// <summary>
	/// Starts the fade-out. Deactivation waits 1 s in HidText2 so the reverse alpha tweens can run
	/// first.
	/// </summary>
	void HidText()
	{
		GameText.GetComponent<TweenAlpha>().PlayReverse();
		GameTextWindow.GetComponent<TweenAlpha>().PlayReverse();
		CancelInvoke("HidText");
		
		Invoke("HidText2",1.0f);
	}
	void HidText2()
	{
		GameText.SetActive(false);
		GameTextWindow.SetActive(false);
	}
	void ShowDoor()
	{
		seanChangeEff[0].SetActive(true);
		seanChangeEff[0].GetComponent<TweenPosition>().PlayReverse();
		
		seanChangeEff[1].SetActive(true);
		seanChangeEff[1].GetComponent<TweenPosition>().PlayReverse();
	}
	
	
	public void ShowBossApperBar()
	{
		
		// Fill is the share of clear points still remaining. clearpoint 30 of clearMaxpoint 120
		// gives 0.75, and the label reads 75% because the int cast truncates. A clearMaxpoint of 0
		// gives a non-finite rate. The current clearpoint is saved to BossApperBar on each call.
		float remainRate = 1.0f - ((float)GlobalParam.clearpoint / (float)GlobalParam.clearMaxpoint);
		bossApeerBar.value = remainRate;
		PlayerPrefs.SetInt("BossApperBar",GlobalParam.clearpoint);

		if(GlobalParam.langage == 0)
		{
			bossApperBarLabel.text = "压制 "+(int)(remainRate * 100)+"%";
		}
		else
		{
			bossApperBarLabel.text = "压制 "+(int)(remainRate * 100)+"%";
		}
	}
	public void ShowBossBattleTimeBar()
	{
		// Fill is bossBattleTime divided by bossBattleMaxTime. The label prints the time to two
		// decimals and adds a unit suffix only when langage is 0.
		bossBattleTimeBar.value = GlobalParam.bossBattleTime / GlobalParam.bossBattleMaxTime;
		if(GlobalParam.langage == 0)
		{
			bossBattleTimeBarLabel.text = ""+GlobalParam.bossBattleTime.ToString("F2")+"秒";		
		}
		else
		{
			bossBattleTimeBarLabel.text = GlobalParam.bossBattleTime.ToString("F2");	
		}
	}
	
	/// <summary>
	/// effectID picks the hit effect at the enemy's center: 0 is the slash, and 1 and 2 are other
	/// pooled effects, each with its own sound. -1 skips everything. Any other ID skips the effect
	/// but can still spawn the gold effect at the world origin, because _pos stays zero.
	/// </summary>
	public void ShowEffect(int targetDataIndex,int effectID,int subParam,bool criticalFlg)
	{
		Vector3 _pos = Vector3.zero;

		if(effectID != -1)
		{
			if(effectID == 0)
			{
				_pos = setting.enemyControoler[targetDataIndex].centerPos;
				// slashEffCount is used as a row index into both rotation tables, so
				// it must stay below their row count.
				int cnt = setting.playerControoler.slashEffCount;
				Quaternion q0 = Quaternion.Euler(new Vector3(setting.playerControoler.slashEffRotate0[cnt,0],setting.playerControoler.slashEffRotate0[cnt,1],setting.playerControoler.slashEffRotate0[cnt,2]));
				Quaternion q1 = Quaternion.Euler(new Vector3(setting.playerControoler.slashEffRotate1[cnt,0],setting.playerControoler.slashEffRotate1[cnt,1],setting.playerControoler.slashEffRotate1[cnt,2]));
				
				GameObject obj ;
				// playerSex 0 uses the slashEffRotate0 row and any other value the slashEffRotate1
				// row, both at index slashEffCount.
				if(GlobalParam.playerSex == 0)
				{
					obj= setting.Pool.InstangeObj2(_pos, q0);
				}
				else
				{
					obj= setting.Pool.InstangeObj2(_pos, q1);
				}
				
				// GetComponents reads only the pooled object's root, so particle systems on its
				// children are not restarted here.
				ParticleSystem[] ps = obj.GetComponents<ParticleSystem>();
				for (int ii =0; ii<ps.Length; ii++)
				{
					ps[ii].Play();
				}
				// Critical hits play sound 19. Otherwise subParam 1 picks 11 and any other value
				// picks 35.
				if(criticalFlg){
					setting.soundController.SoundPlay(19);
				}else{
					if(subParam == 1)
						setting.soundController.SoundPlay(11);		
					else
						setting.soundController.SoundPlay(35);		
				}
			}
			else if(effectID == 1)
			{
				_pos = setting.enemyControoler[targetDataIndex].centerPos;
				int cnt = setting.playerControoler.slashEffCount;
				Quaternion q1 = Quaternion.Euler(new Vector3(setting.playerControoler.slashEffRotate1[cnt,0],setting.playerControoler.slashEffRotate1[cnt,1],setting.playerControoler.slashEffRotate1[cnt,2]));
				
				GameObject obj ;
				
				obj= setting.Pool.InstangeObj4(_pos, q1);
				
				ParticleSystem[] ps = obj.GetComponents<ParticleSystem>();
				for (int ii =0; ii<ps.Length; ii++)
				{
					ps[ii].Play();
				}
				setting.soundController.SoundPlay(17);	
			}
			else if(effectID == 2)
			{
				_pos = setting.enemyControoler[targetDataIndex].centerPos;
				int cnt = setting.playerControoler.slashEffCount;
				Quaternion q1 = Quaternion.Euler(new Vector3(setting.playerControoler.slashEffRotate1[cnt,0],setting.playerControoler.slashEffRotate1[cnt,1],setting.playerControoler.slashEffRotate1[cnt,2]));
				
				GameObject obj ;
				
				obj= setting.Pool.InstangeObj6(_pos, q1);
				
				ParticleSystem[] ps = obj.GetComponents<ParticleSystem>();
				for (int ii =0; ii<ps.Length; ii++)
				{
					ps[ii].Play();
				}
				setting.soundController.SoundPlay(31);				
			}
			// Gold drop for hits other than effect 1 when subParam is at most 1. Its value is the
			// base soul for the enemy base HP times AttackGoldBunas, and its particle system is
			// capped at one particle.
			if(GlobalParam.AttackGoldBunas > 0 && subParam <= 1 &&effectID != 1){
				
				GameObject obj = setting.Pool.InstangeObj3(_pos, setting.Pool.instanceObj3.transform.rotation);
				obj.GetComponent<ParticleSystem>().maxParticles = 1;

				double score= GetState.GetDefaltGetSoul(EnemyDataBuilder.EnemyBaseHP(), 0)* GlobalParam.AttackGoldBunas;
				obj.GetComponent<GetGold>().gertGold =score;

			}

		}
	}

	/// <summary>
	/// Null enemy slots are skipped. With lowEffectFlg set, the floating number is left out while
	/// the hit effect and sound still play.
	/// </summary>
	public void ShowDamageEffect(int targetDataIndex,int effectNum,double damage,int subEffectID,bool criticalFlg)
	{
		if(setting.enemyControoler[targetDataIndex] != null)
		{
			ShowEffect(targetDataIndex,effectNum,subEffectID,criticalFlg);			
			if(!GlobalParam.lowEffectFlg)
			{
				InstanceTextObj(targetDataIndex,damage,false,criticalFlg);
			}
		}
		
	}
	void InstanceTextObj(int targetDataIndex,double damage,bool deadAttack,bool criticalFlg)
	{
		
		// A targetDataIndex of -1 shows no number.
		if(targetDataIndex != -1)
		{
			Vector3 targetPos = setting.enemyControoler[targetDataIndex]._tramsForm.position;
			GameObject obj= setting.Pool.InstangeObj1( targetPos , DamageText.transform.rotation);
			if(textScal == 0)
			{
				textScal = obj.GetComponent<TextMesh>().fontSize;
			}
			
			// DamageText returns itself through setting.Pool when its timer fires, so setting must
			// be assigned before StartMove.
			obj.GetComponent<DamageText>().setting = setting;
			
			obj.GetComponent<DamageText>().StartMove();
			obj.GetComponent<TextMesh>().text = GlobalParam.NumChangeString(damage);	
			if(criticalFlg)
			{
				obj.GetComponent<TextMesh>().color = CriticalDamageColor;
				obj.GetComponent<TextMesh>().fontSize = (int)(textScal*1.4f);
			}
			else
			{
				obj.GetComponent<TextMesh>().color = normalDamageColor;
				obj.GetComponent<TextMesh>().fontSize = textScal;
			}
		}
	}

	/// <summary>
	/// type 0 to 3 picks the label, the size and the gradient pair counterColor[2*type] and
	/// [2*type+1], so counterColor needs eight entries; other types keep the previous text.
	/// Rescheduling HideCounterText restarts the 1.5 s display on a repeat.
	/// </summary>
	public void ShowCounterText(int type){
		counterText.gameObject.SetActive(true);
		counterText.GetComponent<TweenScale>().ResetToBeginning();
		counterText.GetComponent<TweenScale>().PlayForward();
		CancelInvoke("HideCounterText");
		Invoke("HideCounterText",1.5f);

		switch(type){
			case 0:
				counterText.fontSize = 46;
				counterText.text = "TOO FAST";
				counterText.gradientTop = counterColor[0];
				counterText.gradientBottom = counterColor[1];
				break;

			case 1:
				counterText.fontSize = 66;
				counterText.text = "SUCCESS";
				counterText.gradientTop = counterColor[2];
				counterText.gradientBottom = counterColor[3];
				break;

			case 2:
				counterText.fontSize = 86;
				counterText.text = "PERFECT";
				counterText.gradientTop = counterColor[4];
				counterText.gradientBottom = counterColor[5];
				break;

			case 3:
				counterText.fontSize = 66;
				counterText.text = "AUTO COUNTER";
				counterText.gradientTop = counterColor[6];
				counterText.gradientBottom = counterColor[7];
				break;
		}
	}
	
	void HideCounterText(){
		counterText.gameObject.SetActive(false);
	}

	public void ShowGetInfomation(string text,int type){

		getInfomationObj[0].GetComponent<UILabel>().text = text;
		getInfomationObj[0].SetActive(true);
		// On the first call tw still holds nulls, so the components are fetched. Later calls
		// rewind index 0 before replaying it.
		if(tw[0] == null){
			tw = getInfomationObj[0].GetComponents<TweenPosition>();
		} else {
			tw[0].ResetToBeginning();
		}
		tw[0].PlayForward();

		getInfomationObj[1].SetActive(true);
		getInfomationObj[1].GetComponent<TweenScale>().PlayForward();
		// type indexes newsColor for the badge color.
		getInfomationObj[1].GetComponent<UISprite>().color = newsColor[type];

		// Slide-out starts at 1.5 s and the objects are hidden at 2.0 s, so the reverse tweens get
		// half a second. The timers of an earlier message are dropped first.
		CancelInvoke("PlayTween");
		CancelInvoke("HideGetInfomation");
		Invoke("PlayTween",1.5f);
		Invoke("HideGetInfomation",2.0f);

	}

	void PlayTween(){
		// Rewound before playing so every message runs the second tween from its start.
		tw[1].ResetToBeginning();
		tw[1].PlayForward();
		getInfomationObj[1].GetComponent<TweenScale>().PlayReverse();
	}

	void HideGetInfomation(){
		getInfomationObj[0].SetActive(false);
		getInfomationObj[1].SetActive(false);
	}
}
