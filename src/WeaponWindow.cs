/*
 * Builds and refreshes the weapon upgrade list. InstanceSkillList creates the skill plates on the
 * first call and only refreshes them afterwards. InstansePlate clears the grid except the level-up
 * plate and adds one WeaponListPlate per matching skill row of the equipped weapon. WeaponChange,
 * invoked by a plate after an evolve, replaces the weapon model, clears WindowOpenFlg2 and
 * rebuilds the list.
 */
using UnityEngine;

public class WeaponWindow : MonoBehaviour {

	public SettingManerger setting;
	//処理の為遅うて置いておく
	public WeaponListPlate[] weaponListPlate;
	public UILabel goldLabel;
	public GameObject generatePlate;
	public GameObject gridObj;
	/// <summary>
	/// False until the plates are built; WeaponChange resets it so the list is rebuilt for the new
	/// weapon.
	/// </summary>
	bool instanceFlg=false;
	public UILabel levelLabel;
	public UILabel weaponNemeLabel;

	//ウィンドウ表示時の初期化
	void ShowWindow () {
		//現在のレベルとお金の更新
		levelLabel.text = (PlayerPrefs.GetInt ("WeapnLevel"+GlobalParam.playerDataIndex)+1).ToString ();
		goldLabel.text = GlobalParam.NumChangeString (GlobalParam.haveGem);

		//現在の武器名の更新
		if (GlobalParam.langage == 0) {
			weaponNemeLabel.text = ItemData.WeaponNameJP [  PlayerPrefs.GetInt("QuipedArmer6_"+GlobalParam.playerDataIndex)];
		} else {
			weaponNemeLabel.text =  ItemData.WeaponNameEN [ PlayerPrefs.GetInt("QuipedArmer6_"+GlobalParam.playerDataIndex)];
		}
	}
	public void InstanceSkillList () {
		//リストが無ければ生成する
		if(!instanceFlg){
			InstansePlate ();
			instanceFlg=true;
			ShowWindow ();
		}else{
			//現在ある場合はリストの更新処理を行う。
			ReflashListPlate();
		}
	}
	
	//リスト生成
	public void InstansePlate(){
		DellListPlate ();
		// Skill rows start at column 6 and span column 5 entries of the equipped weapon's row;
		// only rows whose column 7 equals WeponNum get a plate. Example: column 6 = 12 and column
		// 5 = 4 give rows 12 to 15.
		for(int i =(int)ItemData.WeaponDatas[PlayerPrefs.GetInt ("QuipedArmer6_"+GlobalParam.playerDataIndex),6];i<ItemData.WeaponDatas[PlayerPrefs.GetInt ("QuipedArmer6_"+GlobalParam.playerDataIndex),6]+ItemData.WeaponDatas[PlayerPrefs.GetInt ("QuipedArmer6_"+GlobalParam.playerDataIndex),5];i++){
			if(ItemData.WeaponSkillDatas[i,7]==PlayerPrefs.GetInt ("WeponNum")){
				GameObject plate = Instantiate(generatePlate);
				plate.transform.parent = gridObj.transform;
				plate.transform.localScale = new Vector3(1f,1f,1f);
				plate.GetComponent<WeaponListPlate>().plateType = 1;
				plate.GetComponent<WeaponListPlate>().weaponWindow = this;
				plate.GetComponent<WeaponListPlate>().ID = i;
				plate.GetComponent<WeaponListPlate>().InstancePlate();
			}
		}
		gridObj.GetComponent<UIGrid> ().enabled = true;
	}


	void DellListPlate () {
		foreach(WeaponListPlate plate in gridObj.GetComponentsInChildren<WeaponListPlate>()) {
			//レベルアッププレートを除いてはリソース解放（レベルアッププレートはリスト配置を維持する）
			if(plate.gameObject.name == "WeaponLevelUPSkillPlate"){
				plate.InstancePlate ();
			}else{
				Destroy(plate.gameObject);
			}
		}
	}

	//既存のリストを更新
	public void ReflashListPlate (){
		foreach(WeaponListPlate plate in gridObj.GetComponentsInChildren<WeaponListPlate>()) {
			plate.InstancePlate ();
		}
		gridObj.GetComponent<UIGrid> ().enabled = true;
		ShowWindow ();
	}

	public void BuyCountButton () {
		// Cycles 1 → 10 → 100 → 1, leaving any other value unchanged. The saved choice is the
		// batch limit that NeedGold uses.
		switch (GlobalParam.weponLevelUpTime) {
		case 1:
			GlobalParam.weponLevelUpTime = 10;
			break;
		case 10:
			GlobalParam.weponLevelUpTime = 100;
			break;
		case 100:
			GlobalParam.weponLevelUpTime = 1;
			break;
		}
		InstanceSkillList ();
		PlayerPrefs.SetInt ("weponLevelUpTime", GlobalParam.weponLevelUpTime);
	}

	public void WeaponChange () {
		//武器の変更
		setting.gameControoler.weaponObj.SetActive(true);
		
		//武器を変更する。
		Destroy(setting.gameControoler.weaponObj);
		// The prefab is chosen by QuipedArmer6, which DoButton set to the new weapon number before
		// invoking this.
		GameObject prefab = Resources.Load("Weapon/Weapon@T"+PlayerPrefs.GetInt ("QuipedArmer6_"+GlobalParam.playerDataIndex)) as GameObject;
		setting.gameControoler.weaponObj = Instantiate(prefab);


		//２回目はOFF
		GlobalParam.WindowOpenFlg2=false;
		
		setting.playerControoler.GetComponent<AvaterBuilder> ().AverterShow ();
		instanceFlg = false;
		InstanceSkillList ();

		//少し遅れてグリッドを再配置
		Invoke ("GridTrue",0.1f);
	}

	void GridTrue () {
		gridObj.GetComponent<UIGrid> ().enabled = true;
	}
}
