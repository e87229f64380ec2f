/*
 * Shows a popup message picked by a numeric type, with a sound cue. On close it resets the flags
 * or objects tied to that type. ShowText must run first, because CloseWindow branches on the type
 * that ShowText stores.
 */
using UnityEngine;

public class ArratWindow : MonoBehaviour {

	public UILabel text;
	public SettingManerger setting;

	/// <summary>
	/// Set by ShowText so that CloseWindow knows which cleanup to run; type 2 needs none.
	/// </summary>
	private int type;

	public ItemGenerateWindow itemGenerateWindow;

	public void ShowText(int messageType) {
		type = messageType;
		setting.soundController.SoundPlay(3);
		switch (type) {
			case 0:
					if(GlobalParam.langage==0){
						text.text="你没有宝箱";
					}
					else{
						text.text="你没有宝箱";
					}
					
					break;
			case 1:
					if(GlobalParam.langage==0){
						text.text="升级武器需要掌握所有武器能力。";
					}else{
						text.text="升级武器需要掌握所有武器能力。";
					}
					
					break;

			case 2:
					if(GlobalParam.langage==0){
						text.text="无法载入视频，请在连接良好的区域重试。";
					}else{
						text.text="无法载入视频，请在连接良好的区域重试。";
					}
				
					break;
		}
	}
	public void CloseWindow() {
		setting.soundController.SoundPlay(0);
		switch (type) {
		case 0:
				itemGenerateWindow.EffectFlg=false;
			break;
		
		case 1:
			setting.gameControoler.weaponObj.SetActive(true);
					GlobalParam.WindowOpenFlg2=false;
			break;
			
		}
		gameObject.SetActive(false);
	}
}
