/*
 * Builds and refreshes the same kind of build-once list as the mission window, but with ParkPlate
 * entries. Both windows show the ParkPoint total, which missions raise and park purchases spend.
 * The first InstanceSkillList call creates plateNum plates with IDs 0 to plateNum−1. ParkPlate
 * calls InstanceSkillList after each purchase so every button is re-checked against the new total.
 */
using UnityEngine;

public class ParkWindowControoler : MonoBehaviour {
	
	// 環境設定
	public SettingManerger	setting;
	
	public UILabel 		goldLabel;
	
	// 生成するプレート
	public	GameObject	generatePlate;
	public	GameObject	gridObj;
	
	// プレートのインスタンスフラグ
	private	bool	instanceFlg = false;
	
	/// <summary>
	/// Each index becomes a row of ParkPlate's cost table, which has five rows.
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
			plate.GetComponent<ParkPlate>().ID = index;
			// This must be set before InstancePlate runs, because InstancePlate reads setting
			// through this reference.
			plate.GetComponent<ParkPlate>().parkWindowControoler = this;
			
			plate.GetComponent<ParkPlate>().InstancePlate();
		}
		
		gridObj.GetComponent<UIGrid>().enabled = true;
		
	}
	
	// プレートの破棄
	private void DellListPlate()
	{
		ParkPlate[] plates = gridObj.GetComponentsInChildren<ParkPlate>();
		
		foreach (ParkPlate plate in plates) {
			
			// A child named StartMissionPlate is kept and refreshed, and the rest are destroyed.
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
		ParkPlate[]  plates = gridObj.GetComponentsInChildren<ParkPlate>();
		
		foreach (ParkPlate plate in plates) {
			plate.InstancePlate();
		}
	}
}
