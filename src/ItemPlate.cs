/*
 * Fills one armour list entry and equips that item on demand. InstancePlate reads the equipped id
 * for the item's column-1 category and current player slot, then the item's saved level and its
 * four effect slots, and sets the button, icon and texts. QuipArmar saves this item as equipped
 * and asks the detail window to rebuild that category's plates, the avatar and the player stats.
 */
using UnityEngine;

public class ItemPlate : MonoBehaviour {
	
	public	UISprite	icon;
	public	UILabel		itemName;
	public	UILabel		itemText;
	public	UILabel		buttonLabel;
	public	UIButton	button;
	public  SettingManerger	 setting;
	public	UnitDetealWindow	 unitDetealWindow;
	
	public	int		itemID;
	
	
	public void InstancePlate()
	{
		// One item is equipped per category per player slot; the plate whose id matches gets a
		// disabled button labelled 已装备 (equipped).
		if(PlayerPrefs.GetInt("QuipedArmer"+ItemData.ArmarDatas[itemID,1]+"_"+GlobalParam.playerDataIndex) == itemID){
			if(GlobalParam.langage==0){
				buttonLabel.text = "已装备";
			}else{
				buttonLabel.text = "已装备";
			}
			button.enabled = false;
			button.defaultColor = setting.ButtonDisEnableColor;
		}else{
			if(GlobalParam.langage==0){
				buttonLabel.text = "装备";
			}else{
				buttonLabel.text = "装备";
			}
			button.enabled = true;	
			button.defaultColor = setting.ButtonEnableColor;
		}
		
		// Uses the same sprite rule as the draw window: column 0 + (column 1 − 2) × 8.
		icon.spriteName = "armar_"+(ItemData.ArmarDatas[itemID,0]+(ItemData.ArmarDatas[itemID,1]-2)*8);
	
		itemText.text = string.Empty;

		int effectCount =0;

		for (int index = 0; index < 4; index++) {
			
			if(ItemData.ArmarDatas[itemID,index*3+2]!=-1){
				
				// The newline goes only between effects, so the text has no trailing break.
				if(effectCount!=0){
					itemText.text += "\n";
				}
				
				float calc = 0;
				
				if(ItemData.ArmarDatas[itemID,index*3+4]==0){
					// A missing level key reads as 0, which makes linear effects 0 and the label
					// show Lv.1.
					calc = ItemData.ArmarDatas[itemID,index*3+3] * PlayerPrefs.GetInt("ArmarLevel"+itemID);
				}else{
					if(index==0){
						calc = (int)(ItemData.ArmarDatas[itemID,index*3+3] + ((2*ItemData.ArmarDatas[itemID,index*3+4] + (0.3f + ItemData.ArmarDatas[itemID,index*3+4] /3f)*(PlayerPrefs.GetInt("ArmarLevel"+itemID)-1))/2)*PlayerPrefs.GetInt("ArmarLevel"+itemID));
					}else{
						calc = (int)(ItemData.ArmarDatas[itemID,index*3+3] + ((2*ItemData.ArmarDatas[itemID,index*3+4] + (0.1f + ItemData.ArmarDatas[itemID,index*3+4] /10f)*(PlayerPrefs.GetInt("ArmarLevel"+itemID)-1))/2)*PlayerPrefs.GetInt("ArmarLevel"+itemID));
					}
				}
				
				calc += Mathf.Floor(calc*GlobalParam.abirtyBunas[14+ItemData.ArmarDatas[itemID,1]]/100);
				
				itemText.text += AbirtyText.BuildAbirtyText(ItemData.ArmarDatas[itemID,index*3+2],calc);
				
				effectCount++;
			}
		}
		
		if(GlobalParam.langage==0){
			itemName.text = ItemData.ArmarnNameJP[itemID];
		}else{
			itemName.text = ItemData.ArmarnNameEN[itemID];
		}
		
		// The saved level is zero-based, so the display adds 1.
		itemName.text += " Lv."+(PlayerPrefs.GetInt("ArmarLevel"+itemID)+1);
	}
	
	public void QuipArmar()
	{	
		
		// This is saved before GeneratePlate so the rebuilt plates read the new equipped id, and
		// the previously equipped plate gets its button back.
		PlayerPrefs.SetInt("QuipedArmer"+ItemData.ArmarDatas[itemID,1]+"_"+GlobalParam.playerDataIndex,itemID);
		
		unitDetealWindow.itemWindowControoler.GeneratePlate(ItemData.ArmarDatas[itemID,1]);

		setting.playerControoler.GetComponent<AvaterBuilder>().AverterShow();
		unitDetealWindow.setting.soundController.SoundPlay(1);
		setting.playerControoler.GetPlayerState();
		unitDetealWindow.ShowUnitDetealWindow();
	}
}
