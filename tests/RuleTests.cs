using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Rules the jobs rest on that need no scene.
public class RuleTests : IDisposable {
	readonly string prefs = System.IO.Path.GetTempFileName();
	int[] ab = GlobalParam.abirtyBunas;

	public RuleTests(){
		Environment.SetEnvironmentVariable("TAPBATTLE_PREFS", prefs);
		PlayerPrefs.Reload();
		Array.Clear(ab, 0, ab.Length);
		GlobalParam.StartMissionID = 0;
		GlobalParam.bossFlg = false;
		GlobalParam.MaxMP = 0;
	}
	public void Dispose(){ System.IO.File.Delete(prefs); }
	static void P(string key, int v){ PlayerPrefs.SetInt(key, v); }
	// armour rows per slot 2..5 and their stored levels
	static void Gear(params int[] rowLv){
		for(int s = 0; s < 4; s++){ P("QuipedArmer" + (s + 2) + "_0", rowLv[s * 2]); P("ArmarLevel" + rowLv[s * 2], rowLv[s * 2 + 1]); }
	}

	[Fact]
	public void AttackAndGoldFormulas(){
		Assert.Equal(10, GetState.GetPlayerATK(0, false));
		Assert.Equal(90, GetState.GetPlayerATK(10, false));
		ab[0] = 50;
		Assert.Equal(135, GetState.GetPlayerATK(10, true), 6);
		Assert.Equal(90, GetState.GetPlayerATK(10, false));
		ab[0] = 0; ab[11] = 20;
		Assert.Equal(108, GetState.GetPlayerATK(10, true), 6);

		// weapon 1 at stored level 3: WeaponListPlate shows 1200 + (10+10+5*2)/2*3 = 1245%, bonus 22 (20) -> 1494%
		Gear(0, 0, 8, 0, 16, 0, 24, 0);	// ab[0] = 5 from armour 0
		P("WeponNum", 1); P("WeapnLevel0", 3); P("MasterAbrtyiNum22", 20); P("Abirty1", 1);
		Assert.Equal(94.5 * 15.94, GetState.GetUnitParam(true, 10), 6);
		Assert.Equal(12f, GlobalParam.MaxMP);
		P("MasterAbrtyiNum22", 70); P("Abirty1", 2); GlobalParam.MaxMP = -1;
		Assert.Equal(94.5 * 15.94, GetState.GetUnitParam(false, 10), 6);
		Assert.Equal(20, ab[22]);
		Assert.Equal(-1f, GlobalParam.MaxMP);
		Assert.Equal(94.5 * (1 + 1245 * 1.7 / 100), GetState.GetUnitParam(true, 10), 6);
		Assert.Equal(24f, GlobalParam.MaxMP);

		Array.Clear(ab, 0, ab.Length);
		Assert.Equal(180, GetState.GetPetATK(10));
		ab[26] = 50;
		Assert.Equal(270, GetState.GetPetATK(10));

		// gold: hp x (10 + stage) / 300, bonus 5 + 6 (normal) or 7 (boss) in hundredths of a percent
		Assert.Equal(100, GetState.GetDefaltGetSoul(3000, 0), 6);
		ab[5] = 1000; ab[6] = 500; ab[7] = 2000;
		Assert.Equal(115, GetState.GetDefaltGetSoul(3000, 0), 6);
		Assert.Equal(130, GetState.GetDefaltGetSoul(3000, 1), 6);
		int cap = GlobalParam.enemyDropGoldMaxKeisuu;
		GlobalParam.StartMissionID = cap - 1;
		double below = GetState.GetDefaltGetSoul(3000, 0);
		GlobalParam.StartMissionID = cap;
		double atCap = GetState.GetDefaltGetSoul(3000, 0);
		GlobalParam.StartMissionID = cap + 50;
		Assert.True(below < atCap);
		Assert.Equal(atCap, GetState.GetDefaltGetSoul(3000, 0));

		EnemyDataBuilder.setting = new GameObject().AddComponent<SettingManerger>();
		GlobalParam.StartMissionID = 3;
		double hp = EnemyDataBuilder.EnemyBaseHP();
		Assert.True(hp > 0);
		Assert.Equal(GetState.GetDefaltGetSoul(hp, 1), GetState.GetDefaltGetSoul(0, 1));
	}

	[Fact]
	public void BonusesAndMaxMPSumOwnedGear(){
		// armour: row 6 Lv3 (slot 2, raised by bonus 16), row 8 Lv0 (slot 3, by 17), row 16 Lv0, row 27 Lv1
		Gear(6, 3, 8, 0, 16, 0, 27, 1);
		// weapon 6; pools left by weapons 0 (type 38) and 5 (type 16); weapon 0's old skill must not count
		P("WeponNum", 6); P("MasterAbrtyiNum38", 30); P("MasterAbrtyiNum16", 30); P("WeaponAbirty0", 5);
		P("WeaponAbirty18", 2); P("WeaponAbirty19", 2); P("WeaponAbirty20", 1);
		P("PlayerSkill0", 3); P("PlayerSkill1", 2); P("PlayerSkill10", 4);
		P("PetAbirty0", 1); P("PetAbirty5", 1); P("PetAbirty6", 1);
		P("Abirty1", 3); P("Abirty3", 2);
		GetState.GetUnitParam(true, 0);

		var e = new int[42];
		e[0] = 70 + 21;		// ItemPlate: (int)(22 + (24 + 4.3*2)/2*3) = 70, +floor(70*30%)
		e[11] = 11 + 3;		// (int)(5 + (4 + 0.3*2)/2*3) = 11
		e[20] = 28 + 8;		// (int)(15 + (8 + 0.5*2)/2*3) = 28
		e[25] = 3;			// step 0: 1 x Lv3, +floor(0.9)
		e[13] = 20 + 3;		// row 8 at Lv0 = base 20, bonus 17 = 15
		e[5] = 200 + 1000;	// row 16 base 200 (bonus 18 = 0) + pet ability 5
		e[14] = 25 + 8; e[15] = 15 + 6; e[27] = 10 + 5;	// row 27 at Lv1
		e[38] = 30 + 25 * 2;	// SkillTextBuild with a pool: pool + step x Lv
		e[16] = 30;
		e[17] = 10 + 5;		// no pool: first + step x (Lv-1)
		e[3] = 20;
		e[39] = 1 * 3; e[24] = 5 * 2;	// PlayerSkillDetealWindow: linear power x Lv
		e[36] = 30 + 120;	// 30 + getAvarageNum(30, 10, 4)
		e[26] = 10 + 25;	// PetListPlate: column 3
		Assert.Equal(e, ab);
		// (3 x 12 + 2 x 24) raised by bonus 3 (20%)
		Assert.Equal(84 * 1.2f, GlobalParam.MaxMP, 3);
	}

	[Fact]
	public void ArmourTables(){
		int sum = 0;
		foreach(int w in ItemData.ArmarApperParDatas) sum += w;
		Assert.Equal(1856, sum);
		Assert.Equal(32, ItemData.ArmarApperParDatas.Length);
		Assert.Equal(32, ItemData.ArmarDatas.GetLength(0));
		for(int r = 0; r < 32; r++) Assert.Equal(r, ItemData.ArmarDatas[r, 0] + (ItemData.ArmarDatas[r, 1] - 2) * 8);
	}

	[Fact]
	public void BigNumbers(){
		Assert.Equal("9999", BigNumberUtil.ToBigNumber("9999"));
		Assert.Equal("1234", GlobalParam.NumChangeString(1234.9));
		Assert.Equal("10.00K", GlobalParam.NumChangeString(10000));
		Assert.Equal("123.45K", GlobalParam.NumChangeString(123456));
		Assert.Equal("1.23M", GlobalParam.NumChangeString(1234000));
		Assert.Equal("45.60B", GlobalParam.NumChangeString(45.6e9));
		Assert.Equal("999.00T", GlobalParam.NumChangeString(999e12));
		string a = GlobalParam.NumChangeString(1e15), b = GlobalParam.NumChangeString(1e18);
		Assert.Matches(@"^1\.00[a-z]{2}$", a);
		Assert.Matches(@"^1\.00[a-z]{2}$", b);
		Assert.NotEqual(a, b);
		Assert.Matches(@"^1\.00[a-z]{2}$", GlobalParam.NumChangeString(1e300));
	}

	[Fact]
	public void CompSortsEffectsByTimeNullsLast(){
		var list = new List<EffectData>{ null, new EffectData{m_fTimeSec = 3}, new EffectData{m_fTimeSec = 1}, null, new EffectData{m_fTimeSec = 2} };
		var c = new Comp();
		list.Sort(c);
		Assert.Equal(new float[]{1, 2, 3}, new[]{list[0].m_fTimeSec, list[1].m_fTimeSec, list[2].m_fTimeSec});
		Assert.Null(list[3]);
		Assert.Null(list[4]);
		Assert.True(c.Compare(null, list[0]) > 0);
		Assert.True(c.Compare(list[0], null) < 0);
		Assert.Equal(0, c.Compare(null, null));
		Assert.Equal(0, c.Compare(list[1], new EffectData{m_fTimeSec = 2}));
	}

	[Fact]
	public void FirstSaveLetsAFirstStartRun(){
		GetState.GameDataInstance();
		// read with Convert.ToInt64 (GameContorooler)
		foreach(string k in new[]{"TorejyarDropTime", "BurstRetyageTime", "MPRechageTime", "GetLoginBunasTime", "SleepBunasTime"})
			Convert.ToInt64(PlayerPrefs.GetString(k));
		// long.Parse: mission progress (MissionPlate, GameContorooler, BattleControoler, the plates)
		foreach(string k in new[]{"GiftMissonProgress0", "GiftMissonProgress4", "GiftMissonProgress5", "GiftMissonProgress6"})
			long.Parse(PlayerPrefs.GetString(k));
		double.Parse(PlayerPrefs.GetString("SleepBunasGold"));
		double.Parse(PlayerPrefs.GetString("HaveGold"));
		foreach(string k in new[]{"playerLevelUpTime", "petLevelUpTime", "weponLevelUpTime"})
			Assert.Equal(1, PlayerPrefs.GetInt(k));
		Assert.Equal(GlobalParam.clearMaxpoint, PlayerPrefs.GetInt("BossApperBar"));
		GetState.GetPlayerStatsu();
		Assert.Equal(0, GlobalParam.haveGold);
	}
}
