/*
 * Builds one plate in the grid for each owned armour piece of the chosen slot, and closes the
 * window. GeneratePlate first removes the plates already there. It then gives each new plate its
 * row index, the shared setting and the detail window before calling InstancePlate. Last, it
 * enables UIGrid so the new plates get laid out.
 */
using UnityEngine;

// 英雄ウィンドウの防具リスト
public class ItemWindowControoler : MonoBehaviour {

	public SettingManerger setting;
	public UnitDetealWindow unitDetealWindow;
	public GameObject generatePlate;
	public GameObject gridObj;

	//指定部位の所持防具を並べる
	public void GeneratePlate(int slot){
		ItemPlate[] plates = gridObj.GetComponentsInChildren<ItemPlate>();
		foreach(ItemPlate plate in plates){
			Destroy(plate.gameObject);
		}
		// Row i of ArmarDatas is the armour ID handed to the plate, and column 1 of that row holds
		// its slot.
		for(int i = 0; i < ItemData.ArmarDatas.GetLength(0); i++){
			// ArmarLevelのキーがあれば所持している
			if(ItemData.ArmarDatas[i,1] == slot && PlayerPrefs.HasKey("ArmarLevel"+i)){
				GameObject plate = Instantiate(generatePlate);
				plate.transform.parent = gridObj.transform;
				plate.transform.localScale = new Vector3(1,1,1);
				ItemPlate itemPlate = plate.GetComponent<ItemPlate>();
				itemPlate.itemID = i;
				itemPlate.setting = setting;
				itemPlate.unitDetealWindow = unitDetealWindow;
				itemPlate.InstancePlate();
			}
		}
		gridObj.GetComponent<UIGrid>().enabled = true;
	}

	public void CloseWindow(){
		setting.soundController.SoundPlay(2);
		GlobalParam.WindowOpenFlg2 = false;
		gameObject.SetActive(false);
	}
}
