/*
 * Shows a yes/no confirmation dialog for a numbered event and runs that event's action on the
 * chosen button. ShowJugeButton must run first: it stores the event number that YesButton and
 * NoButton switch on. For event 0, yes calls preStageWindow.DoPreStage and no clears
 * GlobalParam.WindowOpenFlg3.
 */
using UnityEngine;

public class JugeButtonController : MonoBehaviour {
	
	public UILabel yesButtonLabel;
	public UILabel noButtonLabel;
	public UILabel textWindow;
	int nowEvent;
	int param1;
	int param2;
	
	public GameObject adMob;
	public GameObject adButton;
	
	public PreStageWindow preStageWindow;
	
	bool NoHideJugeFlg;
	
	public ArratWindow arrartWindow;

	public void ShowJugeButton(int eventNum ,int _param1 ,int _param2){
		
		string text = string.Empty;
		param1 = _param1;
		param2 = _param2;
		nowEvent = eventNum;
		
		yesButtonLabel.text = "是";
		noButtonLabel.text = "否";
		
		switch (nowEvent) {
		case 0:
			if (GlobalParam.langage == 0) {
				text = "你确定要声望？";
			}else{
				text = "你确定要声望？";
			}
			break;
		}
		
		textWindow.text = text;
	}
	
	public void YesButton () {
		// The flag is reset at the start of each handler, so the dialog hides afterwards unless
		// the event's own code sets it again.
		NoHideJugeFlg = false;
		switch (nowEvent) {
		case 0:
			preStageWindow.DoPreStage();
			break;
		}
		if(!NoHideJugeFlg)
			gameObject.SetActive(false);
	}
	
	public void NoButton () {
		preStageWindow.setting.soundController.SoundPlay(2);
		NoHideJugeFlg = false;
		switch (nowEvent) {
		case 0:
			GlobalParam.WindowOpenFlg3 = false;
			break;
		}
		if(!NoHideJugeFlg)
			gameObject.SetActive(false);
	}


}
