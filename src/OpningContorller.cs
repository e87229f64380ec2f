/*
 * Plays the opening text sequence. After one second, the first entry whose tag matches nowID fades
 * in. A tap (DoClick) fades it out and shows the next entry a second later. The sequence ends when
 * the index runs past the table or reaches a row with another tag; the feed object then appears
 * and the UnitBuildSean scene loads two seconds later. clickActive allows one advance per shown
 * entry and is re-armed 1.25 s after each fade-in starts.
 */
using UnityEngine;

public class OpningContorller : MonoBehaviour {
		public UILabel TextLabel;
	int nowID = 0;//初期設定

		private int nowTextNum;

		private bool clickActive = false;

	public AudioSource audio;

	public GameObject feed;

		//表示したいテキスト
	string[,] TyutorealTextJP = new string[,] 
	{{"3DM汉化/手游交流群\n\n100000000\n\n你是无名的\n\n漫游战士","0"},
	 {"3DM汉化/手游交流群\n\n100000000\n\n你仅凭一把大剑\n\n来到这个地牢","0"},
	 {"3DM汉化/手游交流群\n\n100000000\n\n我会比任何人都要快\n\n把这个地牢打穿","0"},
	 {"3DM汉化/手游交流群\n\n100000000\n\n这就你脑中\n\n唯一的信念…","0"}
	};
	string[,] TyutorealTextEN = new string[,] 
	{{"3DM汉化/手游交流群\n\n100000000\n\n你是无名的\n\n漫游战士","0"},
	 {"3DM汉化/手游交流群\n\n100000000\n\n你仅凭一把大剑\n\n来到这个地牢","0"},
	 {"3DM汉化/手游交流群\n\n100000000\n\n我会比任何人都要快\n\n把这个地牢打穿","0"},
	 {"3DM汉化/手游交流群\n\n100000000\n\n这就你脑中\n\n唯一的信念…","0"}
	};

	void Start () {
		Invoke ("InstanceText",1f);
		Invoke ("ClickActiveFlgOn",1f);
	}

	void Update () {
	}

		void Off(){
				GlobalParam.openMenuButtonFlg=false;
		}

		void ClickActiveFlgOn(){
				CancelInvoke("ClickActiveFlgOn");
				clickActive=true;
		}

		void InstanceText(){
			for(int i=0;i<TyutorealTextJP.GetLength(0);i++){
						if(int.Parse (TyutorealTextJP[i,1])==nowID){
						clickActive=false;
						// Start's flag-on of the same moment would enable taps before the fade-in.
						CancelInvoke("ClickActiveFlgOn");
						TextLabel.gameObject.SetActive(true);
						ShowText();
						break;
				}
			}
		}

		void ShowText()
		{

		if(nowTextNum<TyutorealTextJP.GetLength(0)){

			//終了判定
				if(int.Parse(TyutorealTextJP[nowTextNum,1])!=nowID){
						EndOpning();
						return;
				}else{
						TextLabel.GetComponent<TweenAlpha>().PlayForward();
						Invoke("ClickActiveFlgOn",1.25f);
					if(GlobalParam.langage==0){
						//テキストを入れる
							TextLabel.text=TyutorealTextJP[nowTextNum,0];
					}else{
							TextLabel.text=TyutorealTextEN[nowTextNum,0];
					}
				}

		}else{
				EndOpning();
		}

		}

		public void DoClick(){
			if(clickActive){
					nowTextNum++;
					Invoke("ShowText",1f);
					TextLabel.GetComponent<TweenAlpha>().PlayReverse();
					// Cleared at once so that repeated taps during the fade cannot skip entries.
					clickActive=false;
			}
		}

		void EndOpning(){
				feed.SetActive(true);
				Invoke("ChangeSean",2f);
		}

		void ChangeSean(){
				Application.LoadLevel("UnitBuildSean");
		}



}
