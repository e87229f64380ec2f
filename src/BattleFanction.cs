/*
 * Rolls a critical hit out of 10000: the chance is 100 plus the pet or player bonus, capped at
 * 8000, so a bonus of 400 gives 5%.
 */
using UnityEngine;

public class BattleFanction : MonoBehaviour {

	//距離による攻撃減少の基層値
	private static float longRangeDamagePar = 0.5f;


	public static void Instance () {
	
	}

	public static bool CheckCritical(bool petFlg){
			bool flg=false;
			int attackPar=100;
			if(petFlg){
				attackPar+=GlobalParam.abirtyBunas[30];
			}else{
				attackPar+=GlobalParam.abirtyBunas[13];
				
			}

		if(attackPar>8000){
			attackPar=8000;
		}

			int rand=Random.Range(0,10000);

			if(rand<attackPar){
					flg=true;
			}
			return flg;
	}


}
