/*
 * Holds the enemy data of the current map. InstanceEnemyData must run first: it picks the area row
 * from StartMissionID and saves column 3 as the boss ID. EnemyChoice then picks one of the row's
 * first three columns at random, and EnemyBaseHP needs setting to be assigned.
 */
using UnityEngine;

// 地図ごとの敵データ
public static class EnemyDataBuilder {

	public static SettingManerger setting;//BattleControoler.Awakeで登録
	static int area;

	// 地図(StartMissionID)のエリアを決め、ボスを保存する
	public static void InstanceEnemyData(){
		// With 5 area rows, StartMissionID 7 uses area 2, so areas repeat every 5 maps.
		area = GlobalParam.StartMissionID % MissionData.AreaDatas.GetLength(0);
		PlayerPrefs.SetInt("BossEnemyID", MissionData.AreaDatas[area, 3]);
	}

	// {MonstarDBDataの行, setting.enemyObjの番号}
	public static int[] EnemyChoice(){
		int row = MissionData.AreaDatas[area, Random.Range(0, 3)];
		return new int[]{row, MonsterData.MonstarDBData[row, 0]};
	}

	// 今の地図の敵のHP。enemyHPBurstStartStageから伸びが速くなり、ボス戦中はbossHPKeisuuBetweenStage倍
	public static double EnemyBaseHP(){
		int stage = GlobalParam.StartMissionID;
		double hp = 30 * (stage + 1) * setting.Pow(1.07, stage);
		if(stage > GlobalParam.enemyHPBurstStartStage){
			hp *= setting.Pow(1.1, stage - GlobalParam.enemyHPBurstStartStage);
		}
		if(GlobalParam.bossFlg){
			hp *= GlobalParam.bossHPKeisuuBetweenStage;
		}
		return setting.Floor(hp);
	}
}
