/*
 * Controls the pet window: header labels, a rename keyboard, a buy-batch toggle and two tabs of
 * pet skill plates in a grid. InstanceSkillList builds the plates on its first call after a tab
 * change and otherwise only refreshes them. The tab buttons clear instanceFlg to force a rebuild
 * with the new filter. When useFlg is false the list shows skills without a PetAbirty key plus the
 * fixed level-up plate; when true it shows skills that have the key. It also resets the shared
 * counter that PetListPlate uses to stagger unlock popups.
 */
using UnityEngine;

public class PetWindow : MonoBehaviour {
	public SettingManerger setting;
	public UILabel goldLabel;
	public GameObject generatePlate;
	public GameObject gridObj;

	bool instanceFlg = false;

	public UILabel levelLabel;//Lvを表示
	public UILabel buyCountLabel;

	public UILabel petNemeLabel;
	
	public GameObject levelUpPlate;
	
	
	string unitName;//名前保存用
	string inputUnitName;
	TouchScreenKeyboard keyboard;

	public UILabel atkLabel;

	bool useFlg = false;

	public UIButton[] tabButton;
	
	// Update is called once per frame
	void Update () {
		// The keyboard is polled every frame. A finished entry of 1 to 16 characters renames and
		// saves the pet, and any other result is dropped when the keyboard is released.
		if (keyboard != null && keyboard.done) {
			if (keyboard.text != string.Empty && keyboard.text.Length <= 16) {
				unitName = keyboard.text;
				petNemeLabel.text = unitName;
				
				PlayerPrefs.SetString ("PetName" + GlobalParam.petID, unitName);//名前を保存
				inputUnitName = unitName;
				
			}
			keyboard = null;
		}
	}

	void ShowWindow ()
	{
		// Highlights the first tab; Tab2Button recolours the tabs after the rebuild that calls
		// this.
		tabButton[0].defaultColor = setting.ButtonEnableColor;
		tabButton[0].GetComponentInChildren<UILabel>().color =setting.ButtonEnableColor;
		tabButton[1].defaultColor = setting.ButtonDisEnableColor;
		tabButton[1].GetComponentInChildren<UILabel>().color =setting.ButtonDisEnableColor;

		// The purchase batch size is restored from PlayerPrefs before the plates price themselves
		// with it.
		GlobalParam.petLevelUpTime = PlayerPrefs.GetInt ("petLevelUpTime");

		if (GlobalParam.langage == 0) {
			buyCountLabel.text = "购买 x"+GlobalParam.petLevelUpTime;
		} else {
			buyCountLabel.text = "购买 x"+GlobalParam.petLevelUpTime;
		}

		levelLabel.text = (PlayerPrefs.GetInt ("PetLevel" + GlobalParam.petID)+1).ToString ();

		goldLabel.text = GlobalParam.NumChangeString (GlobalParam.haveGold);



		petNemeLabel.text = PlayerPrefs.GetString ("PetName" + GlobalParam.petID);//ペットの名前を読み込み

		atkLabel.text = GlobalParam.NumChangeString (GetState.GetPetATK(PlayerPrefs.GetInt ("PetLevel" + GlobalParam.petID)));
	}



	public void InstanceSkillList ()
	{

		if (!instanceFlg) {
			ShowWindow ();

			InstansePlate ();
			instanceFlg = true;
		} else {
			ReflashListPlate ();
		}
	}

	public void InstansePlate ()
	{//プレートを個数分生成
		// Restarting the counter lets popups queued by the new plates begin without delay.
		GlobalParam.upGreadLabelInstanceCount = 0;

		DellListPlate ();//すでにあるプレートを削除			
				
		for (int i = 0; i < PetData.PetSkillDatas.GetLength (0); i++) {
			// Keeps a skill row when the presence of its PetAbirty key matches the tab: present
			// for the second tab, absent for the first.
			if ((useFlg && PlayerPrefs.HasKey ("PetAbirty" + i)) || (!useFlg && !PlayerPrefs.HasKey ("PetAbirty" + i))) {
				GameObject plate = Instantiate (generatePlate);
				plate.transform.parent = gridObj.transform;										
				plate.transform.localScale = new Vector3 (1, 1, 1);

				// ID, plateType and petWindow must be set before InstancePlate, which reads all
				// three.
				plate.GetComponent<PetListPlate> ().ID = i;
			
				plate.GetComponent<PetListPlate> ().plateType = 1;
				plate.GetComponent<PetListPlate> ().petWindow = this;
				plate.GetComponent<PetListPlate> ().InstancePlate ();
			}
		
		}
			
		gridObj.GetComponent <UIGrid>().enabled = true;

	}
	/// <summary>
	/// リストのプレートを全て削除する
	/// </summary>
	void DellListPlate ()
	{
		PetListPlate[] listPlate = gridObj.GetComponentsInChildren<PetListPlate>();

		foreach (PetListPlate child in listPlate) {
			
			// The level-up plate stays in the grid, so it is only refreshed. Skill plates are
			// destroyed here and rebuilt by the caller.
			if (child.gameObject.name == "petLevelUPSkillPlate") {
				child.InstancePlate();
			} else {
				Destroy (child.gameObject);
			}
		}
		if (useFlg) {
			levelUpPlate.SetActive (false);
			
		} else {
			levelUpPlate.SetActive (true);
		}
		
	}
	
	public void SetResetGenerateCount ()
	{//生成カウントを戻す（重複生成防止）
		
		CancelInvoke ("ResetGeneratCount");
		
		// Each call cancels the pending reset, so only the last plate's schedule holds. With three
		// popups queued the counter is 3, and the reset runs 1.5 s later, after the last popup.
		Invoke ("ResetGeneratCount", GlobalParam.upGreadLabelInstanceCount * 0.5f);
	}
	
	void ResetGeneratCount ()
	{
		GlobalParam.upGreadLabelInstanceCount = 0;
	}

	public void ReflashListPlate ()
	{
		PetListPlate[] listPlate = gridObj.GetComponentsInChildren<PetListPlate>();
		foreach (PetListPlate child in listPlate) {
			
			child.RefleshFlg = true;
			child.InstancePlate ();
			
		}	
		ShowWindow ();
	}

	public void BuyCountButton ()
	{//レベル購入回数上昇
		
		setting.soundController.SoundPlay (0);
		
		// Cycles 1, 10, 100 and back to 1; any other value is left unchanged.
		switch (GlobalParam.petLevelUpTime) {
			
		case 1:		
			GlobalParam.petLevelUpTime = 10;
			break;
		case 10:			
			GlobalParam.petLevelUpTime = 100;
			break;
		case 100:		
			GlobalParam.petLevelUpTime = 1;//遷移
			break;
			
		}
			if (GlobalParam.langage == 0) {
				
				buyCountLabel.text = "购买 x"+GlobalParam.petLevelUpTime;
			
			} else {
				
				buyCountLabel.text = "购买 x"+GlobalParam.petLevelUpTime;				
			}
			PlayerPrefs.SetInt ("petLevelUpTime", GlobalParam.petLevelUpTime);	
			
			// Reprices the plates for the new batch size.
			InstanceSkillList ();
	}

	public void Tab1Button ()
	{
		

		setting.soundController.SoundPlay (0);
		
		useFlg = false;
		
		// Clearing instanceFlg makes InstanceSkillList rebuild the list instead of refreshing it.
		instanceFlg = false;
		
		InstanceSkillList ();
		gridObj.GetComponent <UIGrid>().enabled = true;
		
		
		tabButton[0].defaultColor = setting.ButtonEnableColor;
		tabButton[0].GetComponentInChildren<UILabel>().color =setting.ButtonEnableColor;
		tabButton[1].defaultColor = setting.ButtonDisEnableColor;
		tabButton[1].GetComponentInChildren<UILabel>().color =setting.ButtonDisEnableColor;
	}

	
	public void Tab2Button ()
	{

		setting.soundController.SoundPlay (0);
		
		useFlg = true;
		
		instanceFlg = false;
		
		InstanceSkillList ();
		
		gridObj.GetComponent <UIGrid>().enabled = true;
		
		tabButton[1].defaultColor = setting.ButtonEnableColor;
		tabButton[1].GetComponentInChildren<UILabel>().color =setting.ButtonEnableColor;
		tabButton[0].defaultColor = setting.ButtonDisEnableColor;
		tabButton[0].GetComponentInChildren<UILabel>().color =setting.ButtonDisEnableColor;
	}


	
	public void InputName ()
	{//ユニット名入力
		
		setting.soundController.SoundPlay (0);

			if (GlobalParam.langage == 0) {
					// Opens with the current name as the text and the saved name as the
					// placeholder, with autocorrect on and a single line. Update collects the
					// result.
					keyboard = TouchScreenKeyboard.Open (inputUnitName, TouchScreenKeyboardType.NamePhonePad, true, false, false, false, unitName);

		} else {
			
					keyboard = TouchScreenKeyboard.Open (inputUnitName, TouchScreenKeyboardType.ASCIICapable, true, false, false, false, unitName);
		}
		
		
	}
}
