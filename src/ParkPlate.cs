/*
 * Represents one purchasable boost in the park list, paid with ParkPoint. InstancePlate enables
 * the button when the point total covers the cost. Boost 4 also needs a tutorial flag, and timed
 * boosts 2 and 3 show an in-use state. GetGiftButton takes the GlobalParam.WindowOpenFlg3 lock and
 * runs DoPark, which plays the flash and sound, applies the boost, deducts the cost and refreshes
 * the list. HideFlashEff runs two seconds later, hides the flash and releases the lock.
 */
using UnityEngine;

public class ParkPlate : MonoBehaviour {
	
	/// <summary>
	/// This is the ParkData row and the boost applied; it also selects the "Park_" icon.
	/// </summary>
	public	int		ID;
	
	public	UILabel		ParkText;
	public	UILabel		ParkNeedPointText;
	public	UILabel		parkButtonText;
	
	public	UISprite	icon;
	public	UIButton	button;
	
	public	ParkWindowControoler	parkWindowControoler;
	
	public	UILabel		parkNameLabel;

	public	int[,]		rf;
		
	// パーク情報
	// コスト,データの引数
	// 0コスト,1ゴールド,2MP魔力,3ダメージ叫ぶ　4盾くるくる　
	private int[,]		ParkData = new int[,]{
		
		{ 100   ,0},	//0コスト,1ゴールド,
		{ 100   ,0},	//0コスト,2MP魔力, 
		{ 100   ,0},	//0コスト,3ダメージ叫ぶ,
		{ 100   ,0},	//0コスト,4盾くるくる,
		{ 100   ,0},	//0コスト,5加速をためる
		
	};
		
	public void InstancePlate()
	{
		// 対応するクエストの状態をセットする
		if(ID == 4){
			// Boost 4 also needs TrainingTyutorealFlg8 to be non-zero.
			if(ParkData[ID,0] <= PlayerPrefs.GetInt("ParkPoint") && PlayerPrefs.GetInt("TrainingTyutorealFlg8")!=0){
				button.enabled = true;	
				button.defaultColor = parkWindowControoler.setting.ButtonEnableColor;
				
			}else{
				button.enabled = false;	
				button.defaultColor = parkWindowControoler.setting.ButtonDisEnableColor;
			}
		}else{	
			if(ParkData[ID,0] <= PlayerPrefs.GetInt("ParkPoint")){
				button.enabled = true;	
				button.defaultColor = parkWindowControoler.setting.ButtonEnableColor;
				
			}else{
				button.enabled = false;	
				button.defaultColor = parkWindowControoler.setting.ButtonDisEnableColor;
			}
		}
		
		// This runs after the cost check, so an active timed boost stays disabled even when
		// affordable, labelled 使用中 (in use) instead of 使用 (use).
		if(ID == 2 && PlayerPrefs.HasKey("DamageBurstTime")){
			button.enabled = false;	
			button.defaultColor = parkWindowControoler.setting.ButtonDisEnableColor;
				if(GlobalParam.langage==0){
				parkButtonText.text =  "使用中";
			}else{
				parkButtonText.text =  "使用中";
			}
		}else if(ID == 3 && PlayerPrefs.HasKey("AutoACounterTime")){
			button.enabled = false;	
			button.defaultColor = parkWindowControoler.setting.ButtonDisEnableColor;
			if(GlobalParam.langage==0){
				parkButtonText.text =  "使用中";
			}else{
				parkButtonText.text =  "使用中";
			}
		}else{
				if(GlobalParam.langage==0){
				parkButtonText.text =  "使用";
			}else{
				parkButtonText.text =  "使用";
			}
		}
		
		ParkNeedPointText.text = ParkData[ID,0].ToString();
		icon.spriteName = "Park_"+ID;
		
		parkNameLabel.text = ParkNameTextBuild();
		
		ParkText.text = ParkTextBuild();
		
	}
	
	public void GetGiftButton()
	{
		// The cost is checked again here. The lock stays set until HideFlashEff runs, so taps on
		// any park plate during the two-second flash are ignored.
		if(!GlobalParam.WindowOpenFlg3 && ParkData[ID,0]<=PlayerPrefs.GetInt("ParkPoint")){
			
			// 排他チェック用フラグをオンにしておく
			GlobalParam.WindowOpenFlg3 = true;
		
			DoPark();
		}
	}
	
	private string ParkNameTextBuild()
	{
		string text = string.Empty;
		
		if(GlobalParam.langage==0){
			switch (ID) {
				
			case 0:
				text = "为了金币";
				break;
			case 1:
				text = "魔力药剂";
				break;
			case 2:
				text = "力量药剂";
				break;
			case 3:
				text = "反击大师";
				break;
			case 4:
				text = "加速冲击";
				break;
			default:
				break;
			}
		}else{
			switch (ID) {
				
			case 0:
				text = "为了金币";
				break;
			case 1:
				text = "魔力药剂";
				break;
			case 2:
				text = "力量药剂";
				break;
			case 3:
				text = "反击大师";
				break;
			case 4:
				text = "加速冲击";
				break;
			default:
				break;
			}
		}
		return text;
	}
	
	private string ParkTextBuild()
	{
		string text = string.Empty;
		
		if(GlobalParam.langage==0){
			switch (ID) {
			case 0:// 金銀財宝から
				// The gold amount is computed when the text is built; DoPark computes it again
				// when the boost is used.
				text = "得到 [ffee88]"+GlobalParam.NumChangeString(GetGold())+"[-] 金币";
				break;
			case 1:// 神器効果
				text = "填满魔力值";
				break;
			case 2:// 神器効果
				text = "一小时内所有攻击造成 [ffee88]x1.2[-] 伤害";
				break;
			case 3:// 神器効果
				text = "10分钟内自动反击";
				break;
			case 4:// 神器効果
				text = "填满加速时间";
				break;
			default:
				break;
			}
		}else{
			switch (ID) {
				
			case 0:// 金銀財宝から
				text = "得到 [ffee88]"+GlobalParam.NumChangeString(GetGold())+"[-] 金币";
				break;
			case 1:// 神器効果
				text = "填满魔力值";
				break;
			case 2:// 神器効果
				text = "一小时内所有攻击造成 [ffee88]x1.2[-] 伤害";
				break;
			case 3:// 神器効果
				text = "10分钟内自动反击";
				break;
			case 4:// 神器効果
				text = "填满加速时间";
				break;
			default:
				break;
			}
		}
		return text;
	}
	
	private void DoPark()
	{
		
		// 使用後のエフェクト
		parkWindowControoler.setting.flashEff.SetActive(true);
		// The tween is reset before playing so the fade restarts even if an earlier flash is still
		// running.
		parkWindowControoler.setting.flashEff.GetComponent<TweenAlpha>().ResetToBeginning();
		parkWindowControoler.setting.flashEff.GetComponent<TweenAlpha>().PlayForward();
		// Cancelling a pending hide means only the latest two-second timer ends the flash and
		// releases the lock.
		CancelInvoke( "HideFlashEff" );
		// The call goes by method name string, so renaming HideFlashEff would leave the lock set.
		Invoke("HideFlashEff",2.0f);
		
		parkWindowControoler.setting.soundController.SoundPlay(37);
		
		switch (ID) {
		case 0:// 金銀財宝から
			GlobalParam.haveGold += GetGold();
			// Gold is kept as a double and saved as a string.
			PlayerPrefs.SetString("HaveGold", GlobalParam.haveGold.ToString());
			break;
		case 1:// MP神器
			// MP is saved and set in memory, then the bar is redrawn.
			PlayerPrefs.SetFloat("NowMP",GlobalParam.MaxMP);
			
			GlobalParam.nowMP = GlobalParam.MaxMP;
			parkWindowControoler.setting.magicControoler.ShowMPBar();
			break;
		// The mere presence of the saved tick key marks boost 2 as active for InstancePlate;
		// AutoACounterTime does the same for boost 3.
		case 2:// ダメージアップ神器
			// 現在時刻をステートに保存しておく
			PlayerPrefs.SetString("DamageBurstTime", System.DateTime.Now.Ticks.ToString());
			break;
			
		case 3:// 自動カウンター神器
			// 現在時刻をステートに保存しておく
			PlayerPrefs.SetString("AutoACounterTime", System.DateTime.Now.Ticks.ToString());
			break;
			
		case 4:// 加速時間強回復
			// The refill is 300 plus the abirtyBunas[36] bonus. The recovery start time is reset
			// as well, and an empty pool's button is turned back on, as BurstRechageCount does.
			if(GlobalParam.burstTime <= 0){
				UIButton burstButton = parkWindowControoler.setting.gameControoler.burstButtonObj;
				burstButton.enabled = true;
				burstButton.defaultColor = parkWindowControoler.setting.ButtonEnableColor;
				burstButton.GetComponentInChildren<UILabel>().color = parkWindowControoler.setting.ButtonEnableColor;
			}
			GlobalParam.burstTime = 300 + GlobalParam.abirtyBunas[36];
			PlayerPrefs.SetFloat("BurstTime", GlobalParam.burstTime);
			
			// 回復開始タイムの更新
			PlayerPrefs.SetString("BurstRetyageTime",System.DateTime.Now.Ticks.ToString());
			
			break;
			
		default:
			break;
		}
		
		// The cost is deducted after the effect, and then the list refresh re-checks every button
		// against the new total.
		PlayerPrefs.SetInt("ParkPoint", PlayerPrefs.GetInt("ParkPoint")-ParkData[ID,0]);
		
		parkWindowControoler.InstanceSkillList();
		
	}
	
	
	/// <summary>
	/// Scheduled by DoPark; it hides the flash and releases the lock that GetGiftButton took.
	/// </summary>
	private void HideFlashEff()
	{
		parkWindowControoler.setting.flashEff.SetActive(false);
		GlobalParam.WindowOpenFlg3 = false;
	}
	
	/// <summary>
	/// The gold reward is 100 times GetDefaltGetSoul for the current enemy base HP.
	/// </summary>
	private double GetGold() 
	{
		return GetState.GetDefaltGetSoul(EnemyDataBuilder.EnemyBaseHP(),0) * 100;
	}
}
