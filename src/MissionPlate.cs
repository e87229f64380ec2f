/*
 * Shows one reward mission's current tier and pays out its reward. A mission has five tiers. Row
 * ID of GiftMissionDatas holds each tier's target at column tier×2 and its ParkPoint reward at
 * tier×2+1, and column 10 marks missions whose progress is stored as a string. InstancePlate
 * compares progress with the current target to set the button. GetGiftButton pays the reward,
 * advances the tier and has the window controller refresh every plate. The ParkPoint total it
 * raises is the currency that ParkPlate spends.
 */
using UnityEngine;

public class MissionPlate : MonoBehaviour {
	
	/// <summary>
	/// This is the row of GiftMissionDatas and the suffix of the GiftMissonClear and
	/// GiftMissonProgress keys; the window controller sets it.
	/// </summary>
	public	int		ID;
	
	public	UILabel		missionText;
	public	UILabel		missionProgrresText;
	public	UILabel		missionGiftText;
	public	UILabel		missionButtonText;
	
	public	UISprite	icon;
	public	UIButton	button;
	
	public	MissiontWindowControoler	missiontWindowControoler;
	
	public void InstancePlate()
	{
		
		// This is the number of tiers already claimed.
		int clearNum = PlayerPrefs.GetInt("GiftMissonClear"+ID);
		
		long Missionprogress = 0;
		
		// Progress stored as a string is parsed as a long, so counts above the int range fit.
		if(MissionData.GiftMissionDatas[ID,10] == 1){
			
			// Mission 0 adds the in-memory GlobalParam.tapCount on top of the saved value.
			string savedProgress = PlayerPrefs.GetString("GiftMissonProgress"+ID);
			
			// 攻撃回数はカウントが別
			if(ID == 0){
				// タップの回数をゲットする
				Missionprogress = long.Parse(savedProgress) + GlobalParam.tapCount;
			}else{
				Missionprogress = long.Parse(savedProgress);
			}
		
		}else{
			Missionprogress = PlayerPrefs.GetInt("GiftMissonProgress"+ID);
		}
		
		// The clamp keeps clearNum*2+1 within columns 0–9; after five claims the texts keep
		// showing tier 4's target.
		if(clearNum > 4){
			clearNum = 4;
		}
		
		// This reads the unclamped count, so 5 or more means every tier has been claimed.
		if(PlayerPrefs.GetInt("GiftMissonClear"+ID)>=5){
			button.enabled = false;	
			button.defaultColor = missiontWindowControoler.setting.ButtonDisEnableColor;
			missionGiftText.text = "-";
			
			if(GlobalParam.langage==0){
				missionButtonText.text = "已掌握";
			}else{
				missionButtonText.text = "已掌握";
			}
			
		}else{
			
			// For example, clearNum 2 compares progress with column 4 and offers column 5's
			// reward.
			if(Missionprogress >= MissionData.GiftMissionDatas[ID,clearNum*2]){
				button.enabled = true;	
				button.defaultColor = missiontWindowControoler.setting.ButtonEnableColor;
			}else{
				button.enabled = false;	
				button.defaultColor = missiontWindowControoler.setting.ButtonDisEnableColor;
				
			}
			missionGiftText.text = "x"+ MissionData.GiftMissionDatas[ID,clearNum*2+1];
			
			if(GlobalParam.langage==0){
				missionButtonText.text = "回收";
			}else{
				missionButtonText.text = "回收";
			}
		}
		
		missionText.text = missionTextBuild(clearNum);
		
		
		// Progress can exceed the target and is shown as is, for example 130/100.
		missionProgrresText.text = Missionprogress+"/"+MissionData.GiftMissionDatas[ID,clearNum*2];
	}	
	
	/// <summary>
	/// There is no progress check here; the only gate is the enabled state that InstancePlate gave
	/// the button.
	/// </summary>
	public void GetGiftButton()
	{
		
		// プレイヤーのセーブデータ保存
		PlayerPrefs.SetInt("ParkPoint",PlayerPrefs.GetInt("ParkPoint")+MissionData.GiftMissionDatas[ID,PlayerPrefs.GetInt("GiftMissonClear"+ID)*2+1]);
		
		// The reward is read before the count is raised; swapping these two steps would pay the
		// next tier's reward.
		PlayerPrefs.SetInt("GiftMissonClear"+ID,PlayerPrefs.GetInt("GiftMissonClear"+ID)+1);
	
		// This refreshes every plate and the point label, so this plate moves to its next tier.
		missiontWindowControoler.InstanceSkillList();
		
		missiontWindowControoler.setting.soundController.SoundPlay(38);
		
	}
	
	/// <summary>
	/// Returns the goal text for tier clearNum, with the wording picked by ID; an ID outside 0–11
	/// gives an empty string.
	/// </summary>
	private string missionTextBuild(int clearNum)
	{
		string text = string.Empty;
		
		if(GlobalParam.langage==0){
			switch (ID) {
				
			case 0:// 攻撃回数
				text = "完成 "+MissionData.GiftMissionDatas[ID,clearNum*2]+" 普通攻击";
				break;
			case 1:// 討伐数
				text = "杀死 "+MissionData.GiftMissionDatas[ID,clearNum*2]+" 怪物";
				break;
			case 2:// 狩猟数
				text = "杀死 "+MissionData.GiftMissionDatas[ID,clearNum*2]+" Boss怪物";
				break;
			case 3:// 宝箱開封数
				text = "开启宝箱 "+MissionData.GiftMissionDatas[ID,clearNum*2]+" 次";
				break;
			case 4:// プレイヤー総合レベル
				text = "玩家总等级 "+MissionData.GiftMissionDatas[ID,clearNum*2];
				break;
			case 5:// ドゥラゴン総合レベル
				text = "迷你龙总等级达到 "+MissionData.GiftMissionDatas[ID,clearNum*2];
				break;
			case 6:// アーマー総合レベル
				text = "武器总等级 "+MissionData.GiftMissionDatas[ID,clearNum*2]+"提高";
				break;
			case 7:// 特典ガチャ
				text = "获得 "+MissionData.GiftMissionDatas[ID,clearNum*2]+" 特殊奖励";
				break;
			case 8:// 到達率
				text = "抵达地图 "+MissionData.GiftMissionDatas[ID,clearNum*2];
				break;
			case 9:// 転生回数
				text = "声望 "+MissionData.GiftMissionDatas[ID,clearNum*2]+" 倍";
				break;
			case 10:// 躲藏次數
				text = "躲避攻击 "+MissionData.GiftMissionDatas[ID,clearNum*2]+" 次";
				break;
			case 11:// 反撃回数
				text = "完成 "+MissionData.GiftMissionDatas[ID,clearNum*2]+" 反击";
				break;
			default:
				break;
			}
		}else{
			switch (ID) {
				
			case 0:// 攻撃回数
				text = "完成 "+MissionData.GiftMissionDatas[ID,clearNum*2]+" 普通攻击";
				break;
			case 1:// 討伐数
				text = "杀死 "+MissionData.GiftMissionDatas[ID,clearNum*2]+" 怪物";
				break;
			case 2:// 狩猟数
				text = "杀死 "+MissionData.GiftMissionDatas[ID,clearNum*2]+" Boss怪物";
				break;
			case 3:// 宝箱開封数
				text = "开启宝箱 "+MissionData.GiftMissionDatas[ID,clearNum*2]+" 次";
				break;
			case 4:// プレイヤー総合レベル
				text = "玩家总等级 "+MissionData.GiftMissionDatas[ID,clearNum*2];
				break;
			case 5:// ドゥラゴン総合レベル
				text = "迷你龙总等级达到 "+MissionData.GiftMissionDatas[ID,clearNum*2];
				break;
			case 6:// アーマー総合レベル
				text = "武器总等级 "+MissionData.GiftMissionDatas[ID,clearNum*2]+"提高";
				break;
			case 7:// 特典ガチャ
				text = "获得 "+MissionData.GiftMissionDatas[ID,clearNum*2]+" 特殊奖励";
				break;
			case 8:// 到達率
				text = "抵达地图 "+MissionData.GiftMissionDatas[ID,clearNum*2];
				break;
			case 9:// 転生回数
				text = "声望 "+MissionData.GiftMissionDatas[ID,clearNum*2]+" 倍";
				break;
			case 10:// 躲藏次數
				text = "躲避攻击 "+MissionData.GiftMissionDatas[ID,clearNum*2]+" 次";
				break;
			case 11:// 反撃回数
				text = "完成 "+MissionData.GiftMissionDatas[ID,clearNum*2]+" 反击";
				break;
			default:
				break;
			}
		}
		return text;
	}
}
