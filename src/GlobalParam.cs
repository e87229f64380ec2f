/*
 * Holds game-wide state as public static fields that other scripts read and write. It also holds
 * tuning constants, the STEP values tracked in nowStep and nextStep, and two numeric helpers. None
 * of these members needs an instance of the class.
 */
using UnityEngine;

public class GlobalParam : MonoBehaviour {
	
	public static Vector3[] targetObjPos;
	
	public static int enemyAttackStarttime;
	
	public static bool paryAttackFlg;
	
	public static bool voidAttackFlg;
	
	public static int playerATKUPLimit=600;
	public static int enemyHPBurstStartStage=115;
	public static int enemyDropGoldMaxKeisuu=150;
	public static int bossHPKeisuuBetweenStage=5;
	
	
	
	public static string leaderboardID = "LEADERBOARD_ID_PLACEHOLDER_1";	//累計レベル
	public static string leaderboardID2 = "LEADERBOARD_ID_PLACEHOLDER_2";	//クリアステージ表
	public static int clearpoint;
	public static int clearMaxpoint=100;
	public static bool bossFlg;
	public static float bossBattleMaxTime=30;
	public static float bossBattleTime;
	public static int maxEnemyNum=4;
	public static bool WindowOpenFlg;
	public static bool WindowOpenFlg2;
	public static bool WindowOpenFlg3;
	public static bool openMenuButtonFlg;
	
	public static int playerLevelUpTime=1;
	public static int weponLevelUpTime=1;
	public static int petLevelUpTime=1;
	public static int haveGem;
	public static int playerSex=0;
	public static int playerDataIndex;
	
	
	public static double haveGold;
	
	
	public static bool restartFlg;
	public static int enemyMaxAttackNum=1;
	public static int enemyAttackNum=0;
	
	public static int petID=0;
	public static float PetAttackTime=2;
	

	public static float nowMP;
	public static float MaxMP;
	/// <summary>
	/// This holds five float slots.
	/// </summary>
	public static float[] magicRetyageTime=new float[5];
	
	public static float buffTime;
	public static float AttackGoldBunas;
	public static float goldUpTime;
	public static float PetBustBunas;
	public static float PetBustBunasTime;
	
	public static bool prestageFlg;
	
	public static int preStageLevel=450;
	public static int tapCount;
	
	public static bool enemyAttackFlg;
	public static bool escapeFlg;
	
	
	public static int upGreadLabelInstanceCount;
	
	public static int attackBurstTime=60;
	public static float burstTime;
	
	public static bool autoAttack;
	public static bool autoCounterFlg;
	public static int autoCounterTime=10;
	public static int counterChain=0;
	
	public static bool torejyarDropFlg;
	public static bool counterTyutorealFlg;
	public static float gameSpeed=1;
	
	/// <summary>
	/// NONE is -1, so the named steps count from TITLE = 0, and NUM equals the count of steps
	/// before it, which is 9.
	/// </summary>
	public enum STEP{
		NONE = -1,
		TITLE,
		GAMESTANDBY,
		GAME,
		GAMEOVER,
		GAMECLEAR,
		NORMALBATTLE,
		BOSSBATTLESANBUY,
		BOSSBATTLE,
		TURTREAL,
		NUM,
	}
	
	public static int AutoCounterNum;
	public static int AutoCounterRetyageTime;
	public static bool singInFlg;
	public static bool farstAdLoadFlg;
	public static int StartMissionID;
	public static bool lowEffectFlg;
	public static int gemDropRetyageCount=0;
	public static int skillBage;
	public static int weaponBage;
	public static STEP nowStep;
	public static STEP nextStep;
	public static int langage;
	public static bool audioFlg;
	/// <summary>
	/// Indexed by ability ID, its 42 slots match IDs 0 to 41 handled by AbirtyText.BuildAbirtyText,
	/// and AddEffectWindow walks its full length. A zero entry keeps that bonus out of the list.
	/// </summary>
	public static int[] abirtyBunas=new int[42];
	
	
	public static float getAvarageNum(float min,float addNum,int level){	//初期値、レベル当たりの増加値、レベル
		// Trace: min 10, addNum 2 and level 3 give (10 + 2*2) / 2 * 3 = 21.
		float avarage=(min+addNum*(level-1))/2*level;
		// Level 1 returns 0 whatever min and addNum are.
		if(level==1){avarage = 0;}
		
		return avarage;
	}
	
	public static string NumChangeString(double tmpGetGold){
		// Flooring before formatting with "0" stops a fraction such as 1234.7 from being rounded
		// up to 1235.
		tmpGetGold=System.Math.Floor(tmpGetGold);
		//テキストの桁上げ処理
		string retGoldText=BigNumberUtil.ToBigNumber(tmpGetGold.ToString ("0"));
		
		return retGoldText;
	}
	
	
}
