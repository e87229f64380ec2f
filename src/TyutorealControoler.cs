/*
 * Runs tutorial popups keyed by an integer ID. CallShowText(id) saves the current step, switches
 * the next step to the tutorial step, raises the global window flags and opens the text window at
 * the first table row tagged with that ID. NextButton and BackButton then move row by row, and
 * stepping onto a row with another ID, or off either end of the table, calls CloseTyutorealList.
 * That method counts the view in PlayerPrefs, restores the saved step, clears the flags, turns on
 * whichever hand marker or button belongs to the ID, and hides the window.
 */
using UnityEngine;

public class TyutorealControoler : MonoBehaviour {
	public UILabel TextLabel;
	public GameObject textWindow;
	public SettingManerger setting;
	public GameObject[] tyutorealHand;
	/// <summary>
	/// Step active when a popup opened, written back on close so play resumes where it was.
	/// </summary>
	GlobalParam.STEP tmpStep;
	/// <summary>
	/// Gate for Next and Back; it turns on 0.2 s after a popup opens.
	/// </summary>
	bool clickActive;

	/// <summary>
	/// ID of the popup now running and index of the table row now shown.
	/// </summary>
	int nowID;
	int nowTextNum;

	//チュートリアルテキストデータ
	string[,] TyutorealTextJP = new string[,]{
		//{"テキスト","タイプID(表示タイミング)"}
		{"タップで攻撃","0"},
		{"赤い光は[ffcc00]ノーマルアタック[-]を\nしてくる合図です","2"},
		{"[ffcc00]ブロック(右か左にスワイプ)[-]で\n防ぐことができます","2"},
		{"赤い光が消える瞬間に\nブロックをすると\n[ffcc00]カウンターアタック[-]が発動します","2"},
		{"青い光は[ffcc00]ヘビィアタック[-]を\nしてくる合図です","3"},
		{"[ffcc00]回避(下にスワイプ)[-]で\nかわすことができます","3"},
		{"青い光が消える瞬間に\n回避すると\n[ffcc00]カウンターアタック[-]が発動します","3"},
		{"魔石は\n武器の強化に使用します","4"},
		{"ミニドラゴンが\n[ffcc00]あなたの仲間[-]になりました","5"},
		{"ミニドラゴンは\nゴールドを使って\n強化することができます","5"},
		{"[ffcc00]オートアタックボタン[-]が\n解除されました","6"},
		{"オートアタックは\n画面をタップしなくても\n自動で攻撃してくれます","6"},
		{"転生後しばらくは\n[ffcc00]攻撃力が大幅に増加[-]します","8"},
		{"また、[ffcc00]ブーストボタン[-]が\n使えるようになりました","8"},
		{"ブーストすると\nゲームの進行速度が\n速くなります","8"},
		{"ブースト中は\n敵が攻撃してこなくなります","8"},
		{"ブーストできる時間は\n時間経過で回復します","8"},
		{"ゲームを遊んでいない時も\nミニドラゴンが\nモンスターと戦い続けています","9"},
		{"ミニドラゴンが\n倒したモンスターの数だけ\nゴールドを獲得することができます","9"},
		{"ゲームをしていない時でも\nたくさんのゴールドを稼ぎたければミニドラゴンを強くすると\n良いでしょう","9"},
	};
	//チュートリアルテキストデータ
	string[,] TyutorealTextEN = new string[,]{
		//{"テキスト","タイプID(表示タイミング)"}
		{"点击进行攻击","0"},
		{"红光表示普通攻击来袭","2"},
		{"向左或向右猛击可以格挡攻击","2"},
		{"如果你在最佳时机格挡，红光会消失，并且会施展反击","2"},
		{"蓝光表示重攻击来袭","3"},
		{"重击来袭时你可以向下猛击来闪避","3"},
		{"如果你在最佳时机闪避，蓝光会消失，并且会施展反击 ","3"},
		{"魔法石可以用来升级武器","4"},
		{"迷你龙加入了你的队伍","5"},
		{"迷你龙可以用金子来升级","5"},
		{"自动攻击键已经解锁","6"},
		{"在自动攻击模式中，系统会自动向屏幕中的敌人发动攻击","6"},
		{"在你重生后的一小段时间里，你的攻击力会被大大提升","8"},
		{"你还可以用加速键","8"},
		{"加速键可以使游戏加速","8"},
		{"在你加速时敌人无法攻击你","8"},
		{"加速按钮会随时间的退役缓慢恢复","8"},
		{"在你游戏离线时，迷你龙也会帮你杀怪","9"},
		{"迷你龙击杀的每个敌人都会帮你赚得金币","9"},
		{"如果你希望你不玩游戏的时候也能赚金币，你需要强化你的迷你龙","9"},
	};

	//指定チュートリアルを表示
	public void CallShowText(int id){
		clickActive = false;
		nowID = id;
		// IDs 1 and 7 open no text and only switch on hand markers. ID 8 raises the flags without
		// saving the step.
		switch(nowID){
		case(0):
			tmpStep = GlobalParam.nowStep;
			GlobalParam.nextStep = GlobalParam.STEP.TURTREAL;
			GlobalParam.openMenuButtonFlg = true;
			GlobalParam.WindowOpenFlg = true;
			GlobalParam.WindowOpenFlg2 = true;
			GlobalParam.WindowOpenFlg3 = true;
			InstanceText();
			break;
		case(1):
			tyutorealHand[1].SetActive(true);
			tyutorealHand[2].SetActive(true);
			tyutorealHand[3].SetActive(true);
			break;
		case(2):
			tmpStep = GlobalParam.nowStep;
			GlobalParam.nextStep = GlobalParam.STEP.TURTREAL;
			GlobalParam.openMenuButtonFlg = true;
			GlobalParam.WindowOpenFlg = true;
			GlobalParam.WindowOpenFlg2 = true;
			GlobalParam.WindowOpenFlg3 = true;
			InstanceText();
			break;
		case(3):
			tmpStep = GlobalParam.nowStep;
			GlobalParam.nextStep = GlobalParam.STEP.TURTREAL;
			GlobalParam.openMenuButtonFlg = true;
			GlobalParam.WindowOpenFlg = true;
			GlobalParam.WindowOpenFlg2 = true;
			GlobalParam.WindowOpenFlg3 = true;
			InstanceText();
			break;
		case(4):
			tmpStep = GlobalParam.nowStep;
			GlobalParam.nextStep = GlobalParam.STEP.TURTREAL;
			GlobalParam.openMenuButtonFlg = true;
			GlobalParam.WindowOpenFlg = true;
			GlobalParam.WindowOpenFlg2 = true;
			GlobalParam.WindowOpenFlg3 = true;
			InstanceText();
			break;
		case(5):
			tmpStep = GlobalParam.nowStep;
			GlobalParam.nextStep = GlobalParam.STEP.TURTREAL;
			GlobalParam.openMenuButtonFlg = true;
			GlobalParam.WindowOpenFlg = true;
			GlobalParam.WindowOpenFlg2 = true;
			GlobalParam.WindowOpenFlg3 = true;
			InstanceText();
			break;
		case(6):
			tmpStep = GlobalParam.nowStep;
			GlobalParam.nextStep = GlobalParam.STEP.TURTREAL;
			GlobalParam.openMenuButtonFlg = true;
			GlobalParam.WindowOpenFlg = true;
			GlobalParam.WindowOpenFlg2 = true;
			GlobalParam.WindowOpenFlg3 = true;
			InstanceText();
			break;
		case(7):
			tyutorealHand[8].SetActive(true);
			// With no popup to close, ID 7 counts its view here; YouseiWindow reads this key as
			// nonzero once the tutorial has been seen.
			PlayerPrefs.SetInt("TrainingTyutorealFlg"+nowID,PlayerPrefs.GetInt("TrainingTyutorealFlg"+nowID)+1);
			break;
		case(8):
			GlobalParam.openMenuButtonFlg = true;
			GlobalParam.WindowOpenFlg = true;
			GlobalParam.WindowOpenFlg2 = true;
			GlobalParam.WindowOpenFlg3 = true;
			//ポップを表示する;
			InstanceText();
			break;
		case(9):
			tmpStep = GlobalParam.nowStep;
			GlobalParam.nextStep = GlobalParam.STEP.TURTREAL;
			GlobalParam.openMenuButtonFlg = true;
			GlobalParam.WindowOpenFlg = true;
			GlobalParam.WindowOpenFlg2 = true;
			GlobalParam.WindowOpenFlg3 = true;
			//ポップを表示する;
			InstanceText();
			break;
		default:
			//ポップを表示する;
			InstanceText();
			break;

		}//switch
	}


	//チュートリアルを終了
	public void CloseTyutorealList(){
		setting.soundController.SoundPlay(0);

		// One counter per ID, raised on every close, so a nonzero value means that tutorial has
		// been shown.
		PlayerPrefs.SetInt("TrainingTyutorealFlg"+nowID,PlayerPrefs.GetInt("TrainingTyutorealFlg"+nowID)+1);
		switch(nowID){
		case(0):
			GlobalParam.nowStep = tmpStep;
			// openMenuButtonFlg is cleared by Off 0.1 s later, and only if the menu window is not
			// open at close time.
			if(!setting.gameControoler.menuWindow.activeSelf){
				Invoke("Off",0.1f);
			}
			GlobalParam.WindowOpenFlg = false;
			GlobalParam.WindowOpenFlg2 = false;
			GlobalParam.WindowOpenFlg3 = false;
			tyutorealHand[0].SetActive(true);
			break;
		case(2):
			GlobalParam.nowStep = tmpStep;
			if(!setting.gameControoler.menuWindow.activeSelf){
				Invoke("Off",0.1f);
			}
			GlobalParam.WindowOpenFlg = false;
			GlobalParam.WindowOpenFlg2 = false;
			GlobalParam.WindowOpenFlg3 = false;
			GlobalParam.counterTyutorealFlg = true;
			setting.tyutorealControoler.tyutorealHand[4].SetActive(true);
			break;
		case(3):
			GlobalParam.nowStep = tmpStep;
			if(!setting.gameControoler.menuWindow.activeSelf){
				Invoke("Off",0.1f);
			}
			GlobalParam.WindowOpenFlg = false;
			GlobalParam.WindowOpenFlg2 = false;
			GlobalParam.WindowOpenFlg3 = false;
			GlobalParam.counterTyutorealFlg = true;
			setting.tyutorealControoler.tyutorealHand[5].SetActive(true);
			break;
		case(4):
			GlobalParam.nowStep = tmpStep;
			if(!setting.gameControoler.menuWindow.activeSelf){
				Invoke("Off",0.1f);
			}
			GlobalParam.WindowOpenFlg = false;
			GlobalParam.WindowOpenFlg2 = false;
			GlobalParam.WindowOpenFlg3 = false;
			tyutorealHand[1].SetActive(true);
			tyutorealHand[6].SetActive(true);
			tyutorealHand[7].SetActive(true);
			setting.gameControoler.menuButton[1].enabled = true;
			setting.gameControoler.menuButton[1].defaultColor = setting.ButtonEnableColor;
			break;
		case(5):
			GlobalParam.nowStep = tmpStep;
			if(!setting.gameControoler.menuWindow.activeSelf){
				Invoke("Off",0.1f);
			}
			GlobalParam.WindowOpenFlg = false;
			GlobalParam.WindowOpenFlg2 = false;
			GlobalParam.WindowOpenFlg3 = false;
			setting.gameControoler.menuButton[2].enabled = true;
			setting.gameControoler.menuButton[2].defaultColor = setting.ButtonEnableColor;
			break;
		case(6):
			GlobalParam.nowStep = tmpStep;
			if(!setting.gameControoler.menuWindow.activeSelf){
				Invoke("Off",0.1f);
			}
			GlobalParam.WindowOpenFlg = false;
			GlobalParam.WindowOpenFlg2 = false;
			GlobalParam.WindowOpenFlg3 = false;
			setting.autoButton.SetActive(true);
			break;
		// ID 8 leaves nowStep alone, matching CallShowText, which saved no step for it.
		case(8):
			if(!setting.gameControoler.menuWindow.activeSelf){
				Invoke("Off",0.1f);
			}
			GlobalParam.WindowOpenFlg = false;
			GlobalParam.WindowOpenFlg2 = false;
			GlobalParam.WindowOpenFlg3 = false;
			break;
		case(9):
			GlobalParam.nowStep = tmpStep;
			if(!setting.gameControoler.menuWindow.activeSelf){
				Invoke("Off",0.1f);
			}
			GlobalParam.WindowOpenFlg = false;
			GlobalParam.WindowOpenFlg2 = false;
			GlobalParam.WindowOpenFlg3 = false;
			setting.gameControoler.ShowSleepBunas();
			break;
		}

		textWindow.SetActive(false);
	}//CloseTyutorealList

	void Off(){
		GlobalParam.openMenuButtonFlg = false;
	}

	void ClickActiveFlgOn(){
		clickActive = true;
	}

	//指定IDのテキストを表示する
	void InstanceText(){
		textWindow.SetActive(true);
		// Linear search for the first row with nowID; for example ID 5 first appears at row 8, so
		// the popup opens there.
		for(int i = 0;i < TyutorealTextJP.GetLength(0);i++){
			if(int.Parse(TyutorealTextJP[i,1]) == nowID){
				clickActive = false;
				// clickActive is dropped and then restored 0.2 s later, so taps arriving just as
				// the window opens do not skip text.
				Invoke("ClickActiveFlgOn",0.2f);
				ShowText(i);

				break;
			}
		}

	}

	/// <summary>
	/// Any index that leaves the table or lands on another ID closes the popup. For example Back
	/// from row 1 (ID 2) reaches row 0 (ID 0) and closes, and Back from row 0 asks for -1, which is
	/// out of range and also closes.
	/// </summary>
	void ShowText(int textNum){
		nowTextNum = textNum;
		if(textNum >= 0 && textNum < TyutorealTextJP.GetLength(0)){
			if(int.Parse(TyutorealTextJP[textNum,1]) != nowID){
				CloseTyutorealList();
			}else{
				// Language 0 uses the first table and every other value the second, at the same
				// row.
				if(GlobalParam.langage == 0){
					TextLabel.text = TyutorealTextJP[textNum,0];
				}else{
					TextLabel.text = TyutorealTextEN[textNum,0];
				}

			}
		}else{
			CloseTyutorealList();
		}
	}

	//チュートリアルテキストを表示するときのボタンが押されたとき
	public void NextButton(){
		// Example: ID 3 covers rows 4 to 6, so Next from row 6 reaches row 7 (ID 4) and closes.
		// Presses in the first 0.2 s after a popup opens are ignored.
		if(clickActive){
			ShowText(nowTextNum+1);
			setting.soundController.SoundPlay(0);
		}
	}

	public void BackButton(){
		//一つ前のテキストを表示
		if(clickActive){
			ShowText(nowTextNum-1);
			setting.soundController.SoundPlay(0);
		}
	}


	public void TyutorealTextFinish(){

	}

}
