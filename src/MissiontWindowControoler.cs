/*
 * Builds and refreshes the list of MissionPlate entries under gridObj and shows the saved
 * ParkPoint total. The first InstanceSkillList call creates plateNum plates with IDs 0 to
 * plateNum−1. Later calls only re-run InstancePlate on the plates that already exist.
 */
using UnityEngine;

public class MissiontWindowControoler : MonoBehaviour {
	
	// 環境設定
	public SettingManerger	setting;
	
	public UILabel 		goldLabel;
	
	// 生成するプレート
	public	GameObject	generatePlate;
	public	GameObject	gridObj;
	
	// プレートのインスタンスフラグ
	private	bool	instanceFlg = false;
	
	/// <summary>
	/// This is how many plates the first build makes; each index is also a mission row.
	/// </summary>
	public	int		plateNum;

	
	private void ShowWindow()
	{	
		goldLabel.text = PlayerPrefs.GetInt("ParkPoint").ToString();
		
	}
	
	public void InstanceSkillList()
	{
		// プレートのインスタンス
		if(!instanceFlg){
			InstansePlate();
			instanceFlg = true;
		}else{
			// プレートのリセット
			ReflashListPlate();
		}
		
		// 各種数値の表示
		ShowWindow();
	}

	// プレートのインスタンスメソッド
	private void InstansePlate()
	{
		// 一度全て破棄して生成しなおす
		DellListPlate();
		
		for (int index = 0; index < plateNum; index++) {
			
			
			GameObject plate = Instantiate (generatePlate);
			plate.transform.parent = gridObj.transform;
			plate.transform.localScale = new Vector3(1,1,1);
			plate.GetComponent<MissionPlate>().ID = index;
			// The back reference must be set before InstancePlate runs, because InstancePlate
			// reads setting through it.
			plate.GetComponent<MissionPlate>().missiontWindowControoler = this;
			
			plate.GetComponent<MissionPlate>().InstancePlate();
		}
		
		gridObj.GetComponent<UIGrid>().enabled = true;
		
	}
	
	// プレートの破棄
	private void DellListPlate()
	{
		MissionPlate[] plates = gridObj.GetComponentsInChildren<MissionPlate>();
		
		foreach (MissionPlate plate in plates) {
			// The plate named StartMissionPlate is kept and refreshed; every other plate is
			// destroyed.
			if(plate.gameObject.name == "StartMissionPlate")	
			{
				plate.InstancePlate();
				
			}else{
				Destroy(plate.gameObject);	
			}
		}
	}
	
	// プレートのリセット
	public void ReflashListPlate()
	{
		MissionPlate[]  plates = gridObj.GetComponentsInChildren<MissionPlate>();
		
		foreach (MissionPlate plate in plates) {
			plate.InstancePlate();
		}
	}
}
