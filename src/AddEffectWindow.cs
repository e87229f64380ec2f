/*
 * Fills addEffectText with one line for each non-zero ability bonus, skips the IDs listed in
 * checkID, and puts newlines only between entries.
 */
using UnityEngine;

public class AddEffectWindow : MonoBehaviour {

		public UILabel addEffectText;
	bool hitFlg;	//スキルレベルや石など追加効果の場合で１つしか追加効果がなかった場合。改行しないように
		/// <summary>
		/// An ID in this list is never shown in this window, even when its value is non-zero.
		/// </summary>
		int[] checkID={10,24,28,29,31,32,33,34,35,36,39,40,41};
	public void ShowWindow(){
		hitFlg=false;
		addEffectText.text=string.Empty;
		for(int i=0;i<GlobalParam.abirtyBunas.Length;i++){
			if(GlobalParam.abirtyBunas[i]!=0 && !CheckHideFlg(i)){
				if(hitFlg){
					addEffectText.text+="\n";
				}else{
					hitFlg=true;
				}
				
				addEffectText.text+=AbirtyText.BuildAbirtyText(i,GlobalParam.abirtyBunas[i]);
			}
		}
	}
	

	bool CheckHideFlg(int id){
		bool check=false;
		for(int i=0;i<checkID.Length;i++){
			if(id==checkID[i]){
				check=true;
				break;
			}
		}
		return check;
	}


	
}
