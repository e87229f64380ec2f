/*
 * Runs a draw that spends one HaveTorejyar ticket and raises the base level of one armour
 * category. YesButton checks the saved ticket count, starts the flash effect and schedules
 * ShowItem one second later. ShowItem picks an item by weighted roll, rolls a level gain, writes
 * the new levels to PlayerPrefs, fills the result panel and hides this window. OKButton closes the
 * result panel and reopens this window with a fresh count. EffectFlg is the shared lock: YesButton
 * sets it, it blocks YesButton and NoButtonm, and OKButton clears it.
 */
using UnityEngine;

public class ItemGenerateWindow : MonoBehaviour {

	// 環境設定
	public SettingManerger	setting;

	/// <summary>
	/// Shows the saved ticket count with an "x" prefix; ShowWindow refreshes it.
	/// </summary>
	public UILabel		torejyarLabel;

	// エフェクトフラグ
	public bool		EffectFlg = false;

	public UISprite			itemIcon;
	public GameObject		itemGatyaPanel;

	public UILabel			itemNameLabel;
	public UILabel			koukaLabel;
	public UILabel			newLabel;

	public void ShowWindow()
	{
		torejyarLabel.text = "x"+PlayerPrefs.GetInt("HaveTorejyar");
	}

	public void YesButton()
	{
		// Blocks a second press while a draw or the alert window is still up.
		if (!EffectFlg) {
			if(PlayerPrefs.GetInt("HaveTorejyar")>0){
				// エフェクトフラグをオンにしておく
				EffectFlg = true;
				// フェードするエフェクトを起動する
				setting.flashEff.SetActive(true);
				setting.flashEff.GetComponent<TweenAlpha>().PlayForward();	

				// The call goes by method name string, so renaming ShowItem stops the result from
				// ever appearing.
				Invoke("ShowItem" ,1.0f);
				
				setting.soundController.SoundPlay(30);
				
			}else{
				// エフェクトフラグをオンにしておく
				EffectFlg = true;
				// With no tickets the alert opens and EffectFlg stays set; in this file only
				// OKButton clears it.
				setting.arratWindow.gameObject.SetActive(true);
				setting.arratWindow.ShowText(0);
			};
		}
	}

	public void NoButtonm()
	{
		if (!EffectFlg) {
			// ウインドウを閉じる
			setting.gameControoler.CloseItemGatyaWindow();		
		}
	}

	private void ShowItem()
	{
		// The ticket is spent when the result is shown, one second after the press.
		PlayerPrefs.SetInt("HaveTorejyar",PlayerPrefs.GetInt("HaveTorejyar")-1);
		
		// Counts this draw toward mission 3, whose progress MissionPlate reads back.
		PlayerPrefs.SetInt("GiftMissonProgress3",PlayerPrefs.GetInt("GiftMissonProgress3")+1);
		
		int hitNum = UnityEngine.Random.Range(0,1856);
		int sumPrbe = 0;
		int altachIndex = -1;
		
		// The weights are cumulative, so row i wins when hitNum is below the running sum through
		// row i. For example, with weights 1000 and 856 a hitNum of 1200 picks row 1.
		for (int index = 0; index < ItemData.ArmarApperParDatas.GetLength (0); index++) {
			
			sumPrbe += ItemData.ArmarApperParDatas[index];
			
			if(hitNum < sumPrbe){
				
				altachIndex = index;
				
				break;
				
			}
		}
		
		itemGatyaPanel.SetActive(true);
		itemIcon.gameObject.SetActive(true);
		
		// The sprite number is column 0 plus (column 1 − 2) × 8, so 3 and 4 give "armar_19".
		itemIcon.spriteName = "armar_"+(ItemData.ArmarDatas[altachIndex,0]+(ItemData.ArmarDatas[altachIndex,1]-2)*8);
		
		// The base level is kept per column-1 category, so every draw in that category builds on
		// the same value.
		int baseLevel = PlayerPrefs.GetInt("armar_BaseLevel_"+ItemData.ArmarDatas[altachIndex,1]);
		
		int levelRoll = UnityEngine.Random.Range(0,10000);
		
		if(levelRoll < 9400){
			// 94%で1upさせる
			baseLevel ++;
		}else if(levelRoll < 9825){
			// 4.25で2upさせる
			baseLevel +=2;
		}else if(levelRoll < 9950){
			// 1.25で3upさせる
			baseLevel +=3;
		}else{
			// 0.5%で4upさせる
			baseLevel +=4;
		}
		
		PlayerPrefs.SetInt("armar_BaseLevel_"+ItemData.ArmarDatas[altachIndex,1],baseLevel);
		
		koukaLabel.text = string.Empty;
		
		if(GlobalParam.langage==0){
			itemNameLabel.text = ItemData.ArmarnNameJP[altachIndex]+" Lv."+(baseLevel+1);
		}else{
			itemNameLabel.text = ItemData.ArmarnNameEN[altachIndex]+" Lv."+(baseLevel+1);
		}
		
		for (int index = 0; index < 4; index++) {
	
			if(ItemData.ArmarDatas[altachIndex,index*3+2]!=-1){
				float calc = 0;
				
				// Column index*3+2 holds the effect id (-1 marks an empty slot), +3 holds a base
				// value and +4 a growth value. A growth of 0 means the value is simply base ×
				// level.
				if(ItemData.ArmarDatas[altachIndex,index*3+4]==0){
					calc = ItemData.ArmarDatas[altachIndex,index*3+3] * baseLevel;
				}else{
					if(index==0){
						// For example, base 10, growth 3 and level 2 give (6 + 1.3 × 1) / 2 × 2 +
						// 10 = 17.3, cut to 17. Later slots use 0.1 and growth/10 instead.
						calc = (int)(ItemData.ArmarDatas[altachIndex,index*3+3] + ((2*ItemData.ArmarDatas[altachIndex,index*3+4] + (0.3f + ItemData.ArmarDatas[altachIndex,index*3+4] /3f)*(baseLevel-1))/2)*baseLevel);
					}else{
						calc = (int)(ItemData.ArmarDatas[altachIndex,index*3+3] + ((2*ItemData.ArmarDatas[altachIndex,index*3+4] + (0.1f + ItemData.ArmarDatas[altachIndex,index*3+4] /10f)*(baseLevel-1))/2)*baseLevel);
					}
				}

				// Adds a floored percentage bonus chosen by category; a bonus of 50 turns 17 into
				// 25.
				calc += Mathf.Floor(calc*GlobalParam.abirtyBunas[14+ItemData.ArmarDatas[altachIndex,1]]/100);

				koukaLabel.text += AbirtyText.BuildAbirtyText(ItemData.ArmarDatas[altachIndex,index*3+2],calc)+"\n";
			}
		}
	
		// NEW appears only when this item had no saved level, so the check must run before the
		// level is saved below.
		if(PlayerPrefs.HasKey("ArmarLevel"+altachIndex)){
			newLabel.gameObject.SetActive(false);
		}else{
			newLabel.gameObject.SetActive(true);
			newLabel.text = "NEW";
		}
		
		// The item's own level is set to the category's new base level, not raised from its own
		// old value.
		PlayerPrefs.SetInt("ArmarLevel"+altachIndex, baseLevel);
		
		// Hides the draw window while the result panel is up; OKButton reverses both steps.
		this.gameObject.SetActive(false);
	}
		
	public void OKButton()
	{
		// エフェクトフラグをオフにしておく
		EffectFlg = false;

		itemGatyaPanel.SetActive(false);
		itemIcon.gameObject.SetActive(false);
		
		this.gameObject.SetActive(true);
		ShowWindow();
		setting.soundController.SoundPlay(0);
	}
}
