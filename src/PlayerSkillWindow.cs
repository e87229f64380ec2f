/*
 * Refreshes every child skill icon and opens the detail window for one of them. It sets
 * WindowOpenFlg2 so no second window opens until that one closes.
 */
using UnityEngine;

public class PlayerSkillWindow : MonoBehaviour {
	public SettingManerger setting;
	public GameObject skillDetealWindow;
	public void ShowPlayerSkillWindow ()
	{
		PlayerSkillIcon[] icons = GetComponentsInChildren<PlayerSkillIcon>();

		foreach (PlayerSkillIcon child in icons) {
			// Icons receive setting before ShowIcon reads its colours.
			child.setting = setting;
			child.ShowIcon();
		}
	}

	public void SkillOpenButton (int id)
	{
		if (!GlobalParam.WindowOpenFlg2) {
						setting.soundController.SoundPlay (0);
		GlobalParam.WindowOpenFlg2 = true;
		skillDetealWindow.SetActive(true);
		skillDetealWindow.GetComponent<PlayerSkillDetealWindow>().ShowWindow(id);
		}
	}




}
