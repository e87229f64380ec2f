/*
 * Computes player, pet and gold values from saved data and writes the first save. SetAbirtyBunas
 * rebuilds GlobalParam.abirtyBunas and MaxMP from weapon skills, super skills, pet abilities and
 * equipped armor, and the attack and gold formulas read those totals. It therefore runs inside
 * GetPlayerStatsu when the Dungeon loads, and inside GetUnitParam when that is asked to.
 * GameDataInstance writes the keys the loaders expect.
 */
using UnityEngine;

// プレイヤー・ミニドラゴン・ゴールドの数値と初回セーブ
public static class GetState {

	// Dungeon開始時の読み込み
	public static void GetPlayerStatsu(){
		// HaveGold is stored as a string and parsed here, so it must hold a number;
		// GameDataInstance writes it as "0".
		GlobalParam.haveGold = double.Parse(PlayerPrefs.GetString("HaveGold"));
		GlobalParam.haveGem = PlayerPrefs.GetInt("HaveGem");
		GlobalParam.nowMP = PlayerPrefs.GetFloat("NowMP");
		GlobalParam.weponLevelUpTime = PlayerPrefs.GetInt("weponLevelUpTime");
		SetAbirtyBunas();
	}

	// 攻撃力 = レベルの攻撃力 x 武器の攻撃力% (WeaponListPlateと同じ式、効果22で上昇)
	public static double GetUnitParam(bool bunasFlg, int level){
		if(bunasFlg){
			SetAbirtyBunas();
		}
		double atk = GetPlayerATK(level, true);
		int w = PlayerPrefs.GetInt("WeponNum");
		int wl = PlayerPrefs.GetInt("WeapnLevel" + GlobalParam.playerDataIndex);
		// The per-level step grows with the weapon index: weapons 0 and 1 give 5, and weapon 3
		// gives 15.
		float tikaram = Mathf.Max(5, 5 + (w - 1) * 5);
		// Adds column 2 to the sum of wl terms that start at column 3 and rise by tikaram each,
		// computed as (first + last) / 2 × wl; for example, column 3 = 10, tikaram 5 and wl 3 add
		// (10 + 20) / 2 × 3 = 45.
		double power = ItemData.WeaponDatas[w, 2] + (ItemData.WeaponDatas[w, 3] + ItemData.WeaponDatas[w, 3] + tikaram * (wl - 1)) / 2f * wl;
		power += power * GlobalParam.abirtyBunas[22] / 100d;
		// power is a percentage, so a power of 50 makes attack 1.5 times the level value.
		return atk + atk * power / 100d;
	}

	// レベルアップの費用がLvの3乗なので攻撃力もLvの多項式で伸ばす (指数では費用を追い越す)
	public static double GetPlayerATK(int level, bool bunasFlg){
		// Level 0 gives 10, level 5 gives 40 and level 10 gives 90.
		double atk = System.Math.Floor(10 * System.Math.Pow(1 + level / 5d, 2));
		if(bunasFlg){
			atk *= (1 + GlobalParam.abirtyBunas[0] / 100d) * (1 + GlobalParam.abirtyBunas[11] / 100d);
		}
		return atk;
	}

	public static double GetPetATK(int level){
		// Twice the player's base curve, so level 5 gives 80, raised by bonus 26 as a percentage.
		double atk = System.Math.Floor(20 * System.Math.Pow(1 + level / 5d, 2));
		return atk + atk * GlobalParam.abirtyBunas[26] / 100d;
	}

	// 敵を倒した時のゴールド。hp 0は今の地図の敵。係数は地図と共に増えenemyDropGoldMaxKeisuuで止まる
	public static double GetDefaltGetSoul(double hp, int type){
		if(hp == 0){
			hp = EnemyDataBuilder.EnemyBaseHP();
		}
		// For example, hp 300 on map 5, with a cap above 5, gives 300 × 15 / 300 = 15 gold. The
		// bonuses below are in hundredths of a percent, using 6 for normal enemies and 7 for
		// bosses.
		double gold = hp * (10 + System.Math.Min(GlobalParam.StartMissionID, GlobalParam.enemyDropGoldMaxKeisuu)) / 300d;
		gold += gold * (GlobalParam.abirtyBunas[5] + GlobalParam.abirtyBunas[type == 0 ? 6 : 7]) / 10000d;
		return gold;
	}

	// 所持している効果を効果ID毎に合計し、最大MPも求める
	static void SetAbirtyBunas(){
		int[] ab = GlobalParam.abirtyBunas;
		// Cleared so every call sums from zero instead of adding onto the last totals.
		System.Array.Clear(ab, 0, ab.Length);
		// 武器スキル: 以前の武器の累計 + 今の武器で習得したスキル (WeaponListPlate.SkillTextBuildの値)
		for(int i = 0; i < ab.Length; i++){
			ab[i] += PlayerPrefs.GetInt("MasterAbrtyiNum" + i);
		}
		for(int i = 0; i < ItemData.WeaponSkillDatas.GetLength(0); i++){
			// Only skills of the equipped weapon that have a saved level count.
			if(ItemData.WeaponSkillDatas[i, 7] == PlayerPrefs.GetInt("WeponNum") && PlayerPrefs.HasKey("WeaponAbirty" + i)){
				int id = (int)ItemData.WeaponSkillDatas[i, 3];
				int lv = PlayerPrefs.GetInt("WeaponAbirty" + i);
				// When the effect has a MasterAbrtyiNum entry, the skill adds column 5 per level;
				// otherwise it adds column 4 plus column 5 for each level after the first.
				if(PlayerPrefs.HasKey("MasterAbrtyiNum" + id)){
					ab[id] += (int)(ItemData.WeaponSkillDatas[i, 5] * lv);
				}else{
					ab[id] += (int)(ItemData.WeaponSkillDatas[i, 4] + ItemData.WeaponSkillDatas[i, 5] * (lv - 1));
				}
			}
		}
		// スーパースキル (PlayerSkillDetealWindowの値)
		for(int i = 0; i < SkillData.PlayerSuperSkillDatas.GetLength(0); i++){
			if(PlayerPrefs.HasKey("PlayerSkill" + i)){
				int lv = PlayerPrefs.GetInt("PlayerSkill" + i);
				int power = SkillData.PlayerSuperSkillDatas[i, 5] * lv;
				if(SkillData.PlayerSuperSkillDatas[i, 6] != 0){
					power = SkillData.PlayerSuperSkillDatas[i, 5] + (int)GlobalParam.getAvarageNum(SkillData.PlayerSuperSkillDatas[i, 5], SkillData.PlayerSuperSkillDatas[i, 6], lv);
				}
				ab[SkillData.PlayerSuperSkillDatas[i, 4]] += power;
			}
		}
		// ミニドラゴンの解放済み能力
		for(int i = 0; i < PetData.PetSkillDatas.GetLength(0); i++){
			if(PlayerPrefs.HasKey("PetAbirty" + i)){
				ab[(int)PetData.PetSkillDatas[i, 2]] += (int)PetData.PetSkillDatas[i, 3];
			}
		}
		// 装備中の防具 (ItemPlateの値、効果16-19は上で合計済み)
		for(int slot = 2; slot < 6; slot++){
			int id = PlayerPrefs.GetInt("QuipedArmer" + slot + "_" + GlobalParam.playerDataIndex);
			int lv = PlayerPrefs.GetInt("ArmarLevel" + id);
			for(int index = 0; index < 4; index++){
				// Each armor row holds four triples starting at column 2: effect ID, base and
				// step, where an ID of -1 marks an empty triple.
				int type = ItemData.ArmarDatas[id, index * 3 + 2];
				if(type != -1){
					int b = ItemData.ArmarDatas[id, index * 3 + 3];
					int s = ItemData.ArmarDatas[id, index * 3 + 4];
					float calc = b * lv;
					if(s != 0){
						// For example, triple 0 with base 10 and step 3 at level 2 gives k = 1.3
						// and calc = (int)(10 + (6 + 1.3) / 2 × 2) = 17.
						float k = index == 0 ? 0.3f + s / 3f : 0.1f + s / 10f;
						calc = (int)(b + ((2 * s + k * (lv - 1)) / 2) * lv);
					}
					// Applies effects 16 to 19 as a per-slot percentage, which is why the earlier
					// loops must already have summed them.
					calc += Mathf.Floor(calc * ab[14 + slot] / 100);
					ab[type] += (int)calc;
				}
			}
		}
		// 最大MP: 魔法スキルのLv x 消費MPの1.2倍 (SkillListPlateと同じ)、効果3で上昇
		GlobalParam.MaxMP = 0;
		for(int i = 0; i < SkillData.MagicDatas.GetLength(0); i++){
			int id = SkillData.MagicDatas[i, 0];
			GlobalParam.MaxMP += PlayerPrefs.GetInt("Abirty" + id) * (int)(SkillData.MagicDatas[id - 1, 1] * 1.2f);
		}
		// For example, a MaxMP of 100 with bonus 3 at 20 becomes 120.
		GlobalParam.MaxMP += GlobalParam.MaxMP * ab[3] / 100f;
	}

	// キャラクター作成の確定時に一度だけ書く初回セーブ
	public static void GameDataInstance(){
		// All four timers start from now, stored as tick strings.
		string now = System.DateTime.Now.Ticks.ToString();
		PlayerPrefs.SetString("TorejyarDropTime", now);
		PlayerPrefs.SetString("BurstRetyageTime", now);
		PlayerPrefs.SetString("MPRechageTime", now);
		PlayerPrefs.SetString("SleepBunasTime", now);
		// 初日のログインボーナスはすぐ受け取れる
		PlayerPrefs.SetString("GetLoginBunasTime", "0");
		PlayerPrefs.SetString("HaveGold", "0");
		PlayerPrefs.SetString("SleepBunasGold", "0");
		for(int i = 0; i < MissionData.GiftMissionDatas.GetLength(0); i++){
			if(MissionData.GiftMissionDatas[i, 10] == 1){
				PlayerPrefs.SetString("GiftMissonProgress" + i, "0");
			}
		}
		PlayerPrefs.SetInt("BossApperBar", GlobalParam.clearMaxpoint);
		// 最初は地図1 (StartMissionID 0)、ボスはまだ
		PlayerPrefs.SetInt("ClearDansion", -1);
		PlayerPrefs.SetInt("PreClearMissonID", -1);
		PlayerPrefs.SetInt("playerLevelUpTime", 1);
		PlayerPrefs.SetInt("petLevelUpTime", 1);
		PlayerPrefs.SetInt("weponLevelUpTime", 1);
		// 初期装備: 各部位の0番の防具 (Lv.1) と武器0
		for(int slot = 2; slot < 6; slot++){
			// Equips armor IDs 0, 8, 16 and 24 in slots 2 to 5.
			PlayerPrefs.SetInt("QuipedArmer" + slot + "_" + GlobalParam.playerDataIndex, (slot - 2) * 8);
			PlayerPrefs.SetInt("ArmarLevel" + (slot - 2) * 8, 0);
		}
		PlayerPrefs.SetInt("QuipedArmer6_" + GlobalParam.playerDataIndex, 0);
		PlayerPrefs.SetInt("WeponNum", 0);
		PlayerPrefs.SetString("PetName" + GlobalParam.petID, "迷你龙");
	}
}
