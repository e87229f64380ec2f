// モンスターのデータ
public static class MonsterData {

	// 0プレハブ番号(setting.enemyObj),1大きさ%
	public static int[,] MonstarDBData = new int[,]{
		{0,100},{1,100},{2,100},{3,100},{4,100},{5,100},
		{0,130},{1,120},{2,80},{3,120},{4,90},{5,130},
	};

	// 0元のプレハブ番号,1大きさ% (ボスはsetting.bossEnemyObj)
	public static int[,] BossMonstarDBData = new int[,]{
		{0,160},{1,170},{2,180},{3,160},{4,200},{5,180},
	};
}
