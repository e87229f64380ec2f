// ミニドラゴンの能力データ
public static class PetData {

	// 0解放Lv,1価格,2効果ID,3効果値 (Lvが届くと解放)
	public static float[,] PetSkillDatas = new float[,]{
		{5,		0,	26,	10},
		{10,	0,	30,	100},
		{15,	0,	0,	10},
		{25,	0,	37,	100},
		{35,	0,	29,	50},
		{50,	0,	5,	1000},
		{75,	0,	26,	25},
		{100,	0,	27,	50},
		{125,	0,	23,	5},
		{150,	0,	1,	10},
		{200,	0,	4,	10},
		{250,	0,	11,	20},
	};

	/// <summary>
	/// Entry i names row i of PetSkillDatas, and both hold twelve entries.
	/// </summary>
	public static string[] PetSkillNameJP = {"龙之牙","龙之眼","龙之加护","龙之怒","龙之巢","龙之财宝","利牙","超级火焰","龙之契约","龙之魔力","龙之心","龙之力"};
	/// <summary>
	/// This is the same array object, so both languages show these names.
	/// </summary>
	public static string[] PetSkillNameEN = PetSkillNameJP;
}
