/*
 * Drives the whole game through the host and checks what it shows and saves. Each test starts
 * through Play.FirstStart or Play.Player, then alternates input (Game.Tap, Click, Swipe, Type)
 * with Play.Wait. It reads back three kinds of state: labels of active scene objects, values in
 * PlayerPrefs, and the enemy slots of SettingManerger. The helpers look everything up again on
 * each call, so they keep working after a scene load or Game.Boot. The tests share static state
 * such as PlayerPrefs, GlobalParam and Time.timeScale, which is why parallel test runs are
 * switched off for the assembly.
 */
using System;
using System.Linq;
using System.Threading;
using Host;
using UnityEngine;
using Xunit;

// Opening, character creation, tap battle, boss, block/dodge/counter, auto attack and boost, played through the host.
public class BattleJobTests {
	/// <summary>
	/// Looked up again on every use, so after a scene load it refers to the new scene's manager;
	/// FifthStageBossReloadsTheDungeon relies on this with Assert.NotSame.
	/// </summary>
	static SettingManerger Set => Game.Find<SettingManerger>();
	/// <summary>
	/// A plain substring test on the screen text, so a short needle such as " red" matches any line
	/// that contains it.
	/// </summary>
	static bool Sees(string text) => Play.Screen().Contains(text);
	/// <summary>
	/// Takes the first active object with that name that carries a UILabel; a hidden or missing
	/// label gives null, which tests assert to show that something is off screen.
	/// </summary>
	static string Label(string name) => Engine.SceneObjects().Where(g => g.activeInHierarchy && g.name == name).Select(g => g.GetComponent<UILabel>()).FirstOrDefault(l => l != null)?.text;
	/// <summary>
	/// Every tap is followed by gap seconds of Play.Wait, so Taps(5) takes 1.75 s by default.
	/// </summary>
	static void Taps(int n, float gap = 0.35f) { for (int i = 0; i < n; i++) { Game.Tap(); Play.Wait(gap); } }
	/// <summary>
	/// Gives -1 when slot i is empty, for example right after a boss is beaten.
	/// </summary>
	static double HP(int i = 0) => Set.enemyControoler[i] == null ? -1 : Set.enemyControoler[i].HP;
	static int Kills => PlayerPrefs.GetInt("GiftMissonProgress1");
	/// <summary>
	/// The kill check comes first and short-circuits, so MaxHP is read only when no new kill was
	/// saved.
	/// </summary>
	static bool Hurt(int kills) => Kills > kills || HP() < Set.enemyControoler[0].MaxHP;	// a beaten enemy leaves slot 0 empty until the next one
	static bool Down => Game.Find<PlayerControoler>().avatar.GetCurrentAnimatorStateInfo(0).IsName("Down");
	// waits for an enemy to wind up a blow; the swipe that meets it (left blocks red, down dodges blue)
	static string Blow()
	{
		// Polls in 1/30 s steps for at most 400 steps, about 13.3 s, and stops as soon as either
		// flag is set.
		for (int i = 0; i < 400 && !GlobalParam.paryAttackFlg && !GlobalParam.voidAttackFlg; i++) Play.Wait(1 / 30f);
		Assert.True(Sees(" red") || Sees(" blue"));
		// If both flags were set, the parry flag wins and the swipe is left.
		return GlobalParam.paryAttackFlg ? "left" : "down";
	}

	[Fact]
	public void Opening()
	{
		Play.FirstStart();
		Assert.Equal("Opning", Engine.SceneName);
		Play.Wait(2.3f);
		foreach (var line in new[] { "漫游战士", "来到这个地牢", "把这个地牢打穿", "唯一的信念" })
		{
			Assert.Contains(line, Label("TextLabel"));
			Game.Tap();
			Game.Tap();	// a second tap while the next line fades in is ignored
			Play.Wait(2.3f);
		}
		// After the fourth line the scene is still Opning; only a further 2.5 s leads to
		// UnitBuildSean.
		Assert.Equal("Opning", Engine.SceneName);
		Play.Wait(2.5f);
		Assert.Equal("UnitBuildSean", Engine.SceneName);
		// Each test ends by requiring Play.Errors to come back as an empty string.
		Assert.Equal("", Play.Errors());
	}

	[Fact]
	public void CharacterCreation()
	{
		Play.FirstStart();
		// Same path as Opening: 2.3 s, then four taps each followed by 2.3 s, then 2.5 s, which
		// reaches the creation screen.
		Play.Wait(2.3f);
		for (int i = 0; i < 4; i++) { Game.Tap(); Play.Wait(2.3f); }
		Play.Wait(2.5f);
		Assert.Equal("漫游者", Label("nameLabel"));
		// Both an empty name and a 17-character name are typed, and the next assertion shows that
		// neither replaces the default name.
		foreach (var bad in new[] { "", "12345678901234567" }) { Game.Click("InputName"); Game.Type(bad); }
		Assert.Equal("漫游者", Label("nameLabel"));
		Game.Click("InputName"); Game.Type("Hero");
		// Game.Click must return true for every button, so a missing button fails here rather than
		// later as a wrong label.
		foreach (var b in new[] { "SexChange", "FaceNextButton", "FaceNextButton", "HeirBackButton", "HeirColorNextButton", "CameraChange" }) Assert.True(Game.Click(b));
		Assert.Equal("Hero", Label("nameLabel"));
		Assert.Equal("Face-2", Label("faceLabel"));
		Assert.Equal("Hair-4", Label("heirLabel"));
		Assert.Equal("Hair Color-1", Label("heirColorLabel"));
		Game.Click("OKButton");
		Assert.True(Sees("button YesButton on"));
		Game.Click("FaceNextButton");	// the window blocks the choices
		Assert.Equal("Face-2", Label("faceLabel"));
		Game.Click("NoButton");
		Assert.False(Sees("YesButton"));
		// OK only opens the confirmation window; nothing is saved until Yes, as the HasKey checks
		// on both sides show.
		Assert.False(PlayerPrefs.HasKey("OpningEvenEndFlg"));
		Game.Click("OKButton");
		Game.Click("YesButton");
		Assert.True(PlayerPrefs.HasKey("OpningEvenEndFlg"));
		Play.Wait(2.2f);
		Assert.Equal("Dungeon", Engine.SceneName);
		Assert.Equal("地图 1", Label("stageLabel"));
		// One tuple comparison checks six saved values at once; HaveGold is stored as the string
		// "0", not as an int.
		Assert.Equal(("Hero", 1, 2, 4, 1, "0"), (PlayerPrefs.GetString("UnitName0"), PlayerPrefs.GetInt("playerSex0"), PlayerPrefs.GetInt("QuipedArmer0_0"),
			PlayerPrefs.GetInt("QuipedArmer1_0"), PlayerPrefs.GetInt("HeirColor0"), PlayerPrefs.GetString("HaveGold")));
		Assert.Equal("", Play.Errors());
	}

	[Fact]
	public void TapBattle()
	{
		Play.Player(true, ("EnemyAttackFlg", 1), ("MasterAbrtyiNum13", -120));	// no criticals (armour row 8 adds 20)
		Play.Wait(1.5f);
		Assert.Equal("点击进行攻击", Label("TextLabel"));	// tutorial 0
		Game.Tap(); Play.Wait(0.5f);
		Assert.Equal(30, HP());	// taps wait for the tutorial
		Game.Click("NextButton");
		Assert.False(Sees("点击进行攻击"));
		Play.Wait(0.2f);
		Game.Tap(); Play.Wait(0.35f);
		// With criticals ruled out, one tap removes exactly ATK, so the HP lost from 30 must equal
		// it; the popup shows the same amount in NumChangeString form.
		double hit = 30 - HP(), atk = Game.Find<PlayerControoler>().ATK;
		Assert.Equal(atk, hit);
		Assert.True(Sees("text DamageText(Clone): " + GlobalParam.NumChangeString(hit)));
		Assert.Equal("压制 0%", Label("bossApperBarLabel"));
		// The cap of 30 taps makes a stuck enemy fail the assertions instead of hanging the test.
		for (int i = 0; i < 30 && Kills == 0; i++) Taps(1);
		Play.Wait(0.5f);
		Assert.Equal(1, Kills);
		// After one kill the label reads 10% while the stored bar is 90, which is 100 minus the
		// stored value.
		Assert.Equal("压制 10%", Label("bossApperBarLabel"));
		Assert.Equal(90, PlayerPrefs.GetInt("BossApperBar"));
		// Gold for a 30 HP enemy; the boss test passes 150 and 1. The save holds the plain
		// ToString form, while the label uses NumChangeString.
		double gold = GetState.GetDefaltGetSoul(30, 0);
		Assert.Equal(gold.ToString(), PlayerPrefs.GetString("HaveGold"));
		Assert.Equal(GlobalParam.NumChangeString(gold), Label("getGoldLabel"));
		Assert.Equal(30, HP());	// the next enemy
		// The tap count lies partly in the save and partly in GlobalParam.tapCount; after 3 s the
		// save alone must hold their sum.
		long taps = long.Parse(PlayerPrefs.GetString("GiftMissonProgress0")) + GlobalParam.tapCount;
		Assert.True(taps >= 2);
		Play.Wait(3);
		Assert.Equal(taps, long.Parse(PlayerPrefs.GetString("GiftMissonProgress0")));	// taps counted by the save
		Assert.Equal("", Play.Errors());
	}

	[Fact]
	public void Boss()
	{
		Play.Player(false, ("PreClearMissonID", 0), ("EnemyAttackFlg", 1), ("PlayerSkill1", 1));	// bar full; bonus 24 +5 s
		Play.Wait(1);
		Assert.Null(Label("bossApperBarLabel"));
		Assert.True(Game.Click("bossButtoleButton"));
		Play.Wait(0.5f);
		Assert.Equal("BOSS\nBATTLE", Label("bossApperLabel"));
		Assert.Null(Label("stageLabel"));
		Assert.False(Sees("OpenMenuWindow"));
		Play.Wait(2);
		// The trailing newline makes this match only a full 150/150, not for example 150/1500.
		Assert.True(Sees("enemy 0 Boss(Clone) HP 150/150\n"));
		// Seconds left: 30 plus the 5 s bonus, less about 2 s already waited, which gives 33 to
		// 35.
		float left = float.Parse(Label("bossBattleTimeBarLabel"));
		Assert.InRange(left, 33, 35);
		// A beaten boss empties slot 0, so HP() returns -1 and the loop ends.
		for (int i = 0; i < 20 && HP() > 0; i++) Taps(1);
		Assert.Equal(-1, HP());
		Assert.Equal(1, PlayerPrefs.GetInt("GiftMissonProgress2"));
		Play.Wait(0.6f);
		Assert.Equal(GlobalParam.NumChangeString(GetState.GetDefaltGetSoul(150, 1)), Label("getGoldLabel"));
		// 0 after this boss, whereas BossEscapeAndTimeOut keeps -1 when the time runs out.
		Assert.Equal(0, PlayerPrefs.GetInt("ClearDansion"));
		Play.Wait(2);
		Assert.Equal("地图 2", Label("stageLabel"));
		Assert.Equal("压制 0%", Label("bossApperBarLabel"));
		Assert.False(Sees("bossButtoleButton"));
		Assert.True(Sees("OpenMenuWindow"));
		Play.Wait(0.5f);
		// The map 2 enemy has 60 × 1.07 = 64.2 HP, floored to 64, and has not been hit yet.
		Assert.Equal(Math.Floor(60 * 1.07), HP());
		Assert.Equal("", Play.Errors());
	}

	[Fact]
	public void BlockDodgeCounter()
	{
		Play.Player(false, ("Abirty8", 1));	// the counter chain
		Play.Wait(1);
		string dir = Blow();
		// The delay is real time slept on the test thread, not Play.Wait; in these tests 20 ms
		// gives TOO FAST, 320 ms SUCCESS and 420 ms PERFECT.
		Thread.Sleep(320);	// swiped as the sign fades: a counter
		Game.Swipe(dir);
		Assert.Equal("SUCCESS", Label("counterText"));
		Play.Wait(1.2f);
		Assert.False(Down);
		Assert.Equal("1", Label("counterChainLabel"));
		Assert.Equal(1, PlayerPrefs.GetInt("GiftMissonProgress11"));
		Assert.Equal(1, Kills);	// the counter beat the enemy
		Blow();
		Play.Wait(1);	// no swipe: the blow lands
		Assert.True(Down);
		Assert.Null(Label("counterChainLabel"));
		double hp = HP();
		// A tap 0.5 s into being down does nothing; after 0.8 s more, the next tap deals damage
		// again.
		Game.Tap(); Play.Wait(0.5f);
		Assert.Equal(hp, HP());
		Play.Wait(0.8f);
		Game.Tap(); Play.Wait(0.5f);
		Assert.True(HP() < hp);
		Assert.Equal("", Play.Errors());
	}

	[Fact]
	public void AutoAttack()
	{
		Play.Player(false, ("ClearDansion", 0), ("TrainingTyutorealFlg6", 0), ("EnemyAttackFlg", 1));
		Play.Wait(1.5f);
		// The auto attack button stays hidden while tutorial 6 is open; two NextButton clicks
		// close the tutorial.
		Assert.False(Sees("AoutoAttackButton"));
		Assert.Equal("自动攻击键已经解锁", Label("TextLabel"));	// tutorial 6
		Game.Click("NextButton"); Game.Click("NextButton");
		Play.Wait(0.2f);
		Assert.True(Game.Click("AoutoAttackButton"));
		Assert.Equal("自动攻击\n开", Label("autoButtonLabel"));
		Assert.Equal(1, PlayerPrefs.GetInt("AutoFlg"));
		Play.Wait(0.6f);
		Assert.True(Hurt(0));
		// Kills is noted before the restart so that Hurt counts only damage dealt after it.
		int k = Kills;
		Game.Boot(Environment.GetEnvironmentVariable("TAPBATTLE_PREFS"));	// a new start remembers it
		Play.Wait(2);
		Assert.Equal("自动攻击\nON", Label("autoButtonLabel"));
		Assert.True(Hurt(k));
		Game.Click("AoutoAttackButton");
		Assert.Equal("自动攻击\n关", Label("autoButtonLabel"));
		Assert.Equal(0, PlayerPrefs.GetInt("AutoFlg"));
		// With auto attack off, a 1 s settle and then 1 s more must leave the enemy's HP
		// unchanged.
		Play.Wait(1);
		double hp = HP();
		Play.Wait(1);
		Assert.Equal(hp, HP());
		Assert.Equal("", Play.Errors());
	}

	[Fact]
	public void Boost()
	{
		Play.Player(false, ("GiftMissonProgress9", 1), ("TrainingTyutorealFlg8", 0), ("BurstTime", 4f));	// after a rebirth
		Play.Wait(0.2f);
		Assert.Equal("加速\n00:04", Label("BurstButtonLabel"));
		Assert.Contains("重生", Label("TextLabel"));	// tutorial 8
		Game.Click("BurstButton");
		Assert.Equal(1, Time.timeScale);	// not while the tutorial is open
		Play.Wait(0.2f);
		for (int i = 0; i < 5; i++) Game.Click("NextButton");
		Play.Wait(0.2f);
		Assert.False(Sees("TextLabel"));
		Game.Click("BurstButton");
		Assert.Equal(2.5f, Time.timeScale);
		Assert.Equal("加速开\n00:03", Label("BurstButtonLabel"));
		// 85 waits of 1/30 s add up to about 2.83 s, and no red or blue sign may show at any of
		// those steps.
		for (int i = 0; i < 85; i++) { Play.Wait(1 / 30f); Assert.False(Sees(" red") || Sees(" blue")); }	// 7 s of game: no blows
		Assert.Equal("Boost ON\n00:01", Label("BurstButtonLabel"));
		Play.Wait(0.3f);
		// 0.3 s later the boost is spent: normal speed, 00:00, a switched-off button and a saved
		// BurstTime of 0.
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("Boost\n00:00", Label("BurstButtonLabel"));
		Assert.True(Sees("button BurstButton off"));
		Assert.Equal(0, PlayerPrefs.GetFloat("BurstTime"));
		Play.Wait(20);	// a second back per 20 s
		Assert.Equal("Boost\n00:01", Label("BurstButtonLabel"));
		Assert.True(Sees("button BurstButton on"));
		PlayerPrefs.SetString("BurstRetyageTime", "0");	// long away: full, up to 300 s
		Game.Boot(Environment.GetEnvironmentVariable("TAPBATTLE_PREFS"));
		Play.Wait(0.2f);
		Assert.Equal("加速\n05:00", Label("BurstButtonLabel"));
		Assert.Equal("", Play.Errors());
	}

	[Fact]
	public void BoostGoesOnAcrossTheFifthStageReload()
	{
		Play.Player(false, ("GiftMissonProgress9", 1), ("BurstTime", 60f));
		Play.Wait(0.2f);
		Game.Click("BurstButton");
		// The flag is off while the boost runs, and it must stay off after the reload.
		Assert.False(GlobalParam.enemyAttackFlg);
		Application.LoadLevel("Dungeon");	// as BattleControoler does after every 5th stage
		Play.Wait(0.2f);
		Assert.Equal(2.5f, Time.timeScale);
		Assert.StartsWith("加速开", Label("BurstButtonLabel"));
		Assert.False(GlobalParam.enemyAttackFlg);	// the enemies still hold their blows
		Assert.Equal("", Play.Errors());
	}

	[Fact]
	public void BoostDrainsOnceASecondUnderAWindowAndRefillsOnceAfterARestart()
	{
		Play.Player(false, ("GiftMissonProgress9", 1), ("BurstTime", 60f));
		Play.Wait(0.2f);
		Game.Click("BurstButton");
		Game.Click("OpenSettingWindow");	// the time scale stays 2.5
		float left = PlayerPrefs.GetFloat("BurstTime");
		Play.Wait(4);
		// 4 s of waiting must drain 3 to 5 s of boost, so the open window neither stops the drain
		// nor speeds it up.
		Assert.InRange(left - PlayerPrefs.GetFloat("BurstTime"), 3, 5);
		Game.Click("CloseSettingWindow");
		Game.Click("BurstButton");
		Play.Wait(5);
		Game.Click("BurstButton");	// on again before the 20 s recharge wait ends, and on past it
		Play.Wait(10);
		Game.Click("BurstButton");
		// The fourth click turns the boost off again, so from here on only the recharge changes
		// BurstTime.
		left = PlayerPrefs.GetFloat("BurstTime");
		Play.Wait(50);	// one second back at 20 s and at 40 s
		Assert.Equal(left + 2, PlayerPrefs.GetFloat("BurstTime"));
		Assert.Equal("", Play.Errors());
	}

	// --- the rules of EnemyControoler, GetGold and BattleControoler ---
	static void Kill() { int k = Kills; for (int i = 0; i < 40 && Kills == k; i++) Taps(1); }

	[Fact]
	public void EnemyDefeatPaysAndOpensTheBoss()
	{
		Play.Player(false, ("BossApperBar", 10), ("EnemyAttackFlg", 1), ("TrainingTyutorealFlg1", 0), ("TorejyarDropTime", "0"), ("Abirty1", 1), ("PlayerSkill5", 2));
		Play.Wait(1.2f);
		Kill();
		Assert.Equal(0, GlobalParam.haveGold);	// the gold lands a moment later
		Play.Wait(0.5f);
		Assert.Equal(GetState.GetDefaltGetSoul(30, 0).ToString(), PlayerPrefs.GetString("HaveGold"));
		Assert.Equal(2, PlayerPrefs.GetInt("TrainingTyutorealFlg1"));	// enough for a level-up: tutorial 1's hands
		Assert.True(Set.tyutorealControoler.tyutorealHand[1].activeSelf);
		Assert.Equal(1, PlayerPrefs.GetFloat("NowMP"));	// bonus 32: 100/100 MP a kill
		Assert.Equal("获得 1 个宝箱", Label("getInfomationObj0"));	// the 3-hourly box
		Assert.NotNull(Engine.SceneObjects().FirstOrDefault(g => g.name == "TorejyarBox(Clone)"));
		Assert.False(GlobalParam.torejyarDropFlg);
		Assert.Equal(0, PlayerPrefs.GetInt("PreClearMissonID"));	// the bar ran out: the boss opens
		Assert.True(Sees("button bossButtoleButton on"));
		Assert.Null(Label("bossApperBarLabel"));
		Play.Wait(1.5f);
		Kill();
		Assert.Equal(0, PlayerPrefs.GetInt("BossApperBar"));
		Assert.Equal(2, Kills);
		Assert.Equal("", Play.Errors());
	}

	[Fact]
	public void BossEscapeAndTimeOut()
	{
		Play.Player(false, ("PreClearMissonID", 0), ("EnemyAttackFlg", 1));
		Play.Wait(2.5f);
		Game.Click("bossButtoleButton");
		Play.Wait(2.5f);
		Assert.True(Sees("enemy 0 Boss(Clone)"));
		// Clicking during the boss battle ends it at once: back on map 1, no GameText, and the
		// button still on.
		Game.Click("bossButtoleButton");	// escape
		Play.Wait(0.1f);
		Assert.Equal("地图 1", Label("stageLabel"));
		Assert.Null(Label("GameText"));
		Assert.True(Sees("button bossButtoleButton on"));
		Play.Wait(1.5f);
		Assert.True(Sees("enemy 0 Enemy"));
		Game.Click("bossButtoleButton");
		// 33 s covers the 30 s limit with a margin; the retreat text appears and the boss is
		// removed.
		Play.Wait(33);	// 30 s run out
		Assert.Equal("撤退", Label("GameText"));
		Assert.False(Sees("Boss(Clone)"));
		Play.Wait(1.5f);
		Assert.Equal("地图 1", Label("stageLabel"));
		Assert.True(Sees("button bossButtoleButton on"));
		Assert.Equal(-1, PlayerPrefs.GetInt("ClearDansion"));
		Assert.Equal("", Play.Errors());
	}

	[Fact]
	public void FifthStageBossReloadsTheDungeon()
	{
		// In these tests the map number is always ClearDansion plus 2: -1 gives map 1, 0 gives map
		// 2 and 3 gives map 5.
		Play.Player(false, ("ClearDansion", 3), ("PreClearMissonID", 4), ("EnemyAttackFlg", 1), ("PrestageBunasNum", 1));	// rebirth floor: a hit takes a quarter
		Play.Wait(1);
		var first = Set;
		Assert.Equal("地图 5", Label("stageLabel"));
		Assert.Contains(Engine.SceneObjects(), g => g.name == "prestagePowerEff(Clone)");
		Game.Click("bossButtoleButton");
		Play.Wait(2.5f);
		// At a quarter per hit, four taps beat the boss and the fifth is spare.
		Taps(5);
		// Beating the boss uses up the bonus, removes its effect and saves 4 as both ClearDansion
		// and GiftMissonProgress8.
		Assert.Equal(0, PlayerPrefs.GetInt("PrestageBunasNum"));
		Assert.DoesNotContain(Engine.SceneObjects(), g => g.name == "prestagePowerEff(Clone)");
		Assert.Equal(4, PlayerPrefs.GetInt("ClearDansion"));
		Assert.Equal(4, PlayerPrefs.GetInt("GiftMissonProgress8"));
		Play.Wait(2.5f);
		Assert.NotSame(first, Set);	// a new scene
		Assert.Equal("地图 6", Label("stageLabel"));
		Assert.True(Sees("enemy 1 "));	// two at once from stage 5 on
		Assert.False(Sees("enemy 2 "));
		// 49 means map 51 by the same plus 2; Game.Boot restarts from the edited save.
		PlayerPrefs.SetInt("ClearDansion", 49);
		Game.Boot(Environment.GetEnvironmentVariable("TAPBATTLE_PREFS"));
		Play.Wait(1);
		Assert.True(Sees("enemy 2 "));	// three from stage 50 on
		Assert.Equal("", Play.Errors());
	}

	[Fact]
	public void WhirlwindAndLightning()
	{
		Play.Player(false, ("ClearDansion", 60), ("Abirty0", 1), ("Abirty6", 1), ("EnemyAttackFlg", 1));	// 3 enemies that outlast 40 taps
		Play.Wait(1.5f);
		GlobalParam.abirtyBunas[13] = -100;	// no criticals
		// f turns the percent bonus at index 15 into a factor: a bonus of 20 would give 1.2.
		double atk = Game.Find<PlayerControoler>().ATK, max = Set.enemyControoler[0].MaxHP, f = 1 + GlobalParam.abirtyBunas[15] / 100.0;
		// Column 3 of a skill row is read as a percent of ATK: a value of 300 would give 3 × ATK ×
		// f.
		double w = atk * SkillData.SkillDatas[0, 3] / 100 * f, j = atk * SkillData.SkillDatas[6, 3] / 100 * f;
		Taps(14, 0.9f);
		Assert.Equal(14 * atk, max - HP(), 6);
		// The 15th tap deals the whirlwind instead of a plain hit, so the total is 14 plain hits
		// plus w.
		Taps(1, 1.5f);	// the 15th: the whirlwind
		Assert.Equal(14 * atk + w, max - HP(), 6);
		Taps(24, 0.9f);
		Taps(1, 1.5f);	// the 40th: the lightning
		// Of 40 taps, the 15th and 30th (whirlwinds) and the 40th (lightning) replace plain hits,
		// which gives 37 × atk + 2w + j for each of the three enemies.
		for (int i = 0; i < 3; i++) Assert.Equal(37 * atk + 2 * w + j, max - HP(i), 6);
		Assert.Equal("", Play.Errors());
	}

	[Fact]
	public void TooFastPerfectAndAutoCounters()
	{
		Play.Player(false, ("PlayerSkill3", 1), ("PlayerSkill2", 1));	// bonus 34 (perfect), bonus 35: one auto counter
		Play.Wait(1);
		string dir = Blow();
		Thread.Sleep(20);
		Game.Swipe(dir);	// blocked, too early to counter
		Assert.Equal("TOO FAST", Label("counterText"));
		Play.Wait(1);
		Assert.False(Down);
		// Blocked but not countered: the player stays up and the enemy keeps all 30 HP.
		Assert.Equal(30, HP());
		dir = Blow();
		Thread.Sleep(420);
		Game.Swipe(dir);
		Assert.Equal("PERFECT", Label("counterText"));
		Assert.Equal(1, PlayerPrefs.GetInt("GiftMissonProgress11"));
		Play.Wait(1);
		Blow();
		Play.Wait(0.6f);	// not swiped: countered by itself
		Assert.Equal("AUTO COUNTER", Label("counterText"));
		Assert.False(Down);
		// The single auto counter is used up, so the next unswiped blow knocks the player down.
		Assert.Equal(0, GlobalParam.AutoCounterNum);
		Play.Wait(1);
		Blow();
		Play.Wait(0.6f);
		Assert.True(Down);
		Play.Wait(1.5f);
		PlayerPrefs.SetString("AutoACounterTime", DateTime.Now.Ticks.ToString());	// the perk: ten minutes of auto counters
		Play.Wait(3);
		Blow();
		Play.Wait(0.6f);
		Assert.False(Down);
		// The timed auto counter saves the player without using AutoCounterNum, which stays at 0.
		Assert.Equal(0, GlobalParam.AutoCounterNum);
		Assert.Equal("", Play.Errors());
	}

	[Fact]
	public void CounterTutorials()
	{
		Play.Player(false, ("TrainingTyutorealFlg2", 0), ("TrainingTyutorealFlg3", 0), ("counterTyutoreal1", 2), ("counterTyutoreal2", 0));
		// Polls up to 200 × 1/30 s, about 6.7 s, for the first tutorial text.
		for (int i = 0; i < 200 && Label("TextLabel") == null; i++) Play.Wait(1 / 30f);
		Assert.Equal("红光表示普通攻击来袭", Label("TextLabel"));
		Play.Wait(0.2f);
		for (int i = 0; i < 3; i++) Game.Click("NextButton");
		Assert.Null(Label("TextLabel"));
		Assert.True(Set.tyutorealControoler.tyutorealHand[4].activeSelf);
		string dir = Blow();
		Assert.Equal("left", dir);
		Assert.Equal(0, Time.timeScale);	// the game waits for the swipe
		// A full second later the red sign is still there, because game time is stopped.
		Play.Wait(1);
		Assert.True(Sees(" red"));
		Thread.Sleep(300);
		Game.Swipe(dir);
		Assert.Equal("SUCCESS", Label("counterText"));
		// The successful swipe restarts time, moves counterTyutoreal1 from 2 to 3 and hides hand
		// 4.
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(3, PlayerPrefs.GetInt("counterTyutoreal1"));
		Assert.False(Set.tyutorealControoler.tyutorealHand[4].activeSelf);
		// Polls up to 600 waits of 0.1 s, about 60 s, letting blows land until the heavy-blow text
		// appears.
		for (int i = 0; i < 600 && Label("TextLabel") == null; i++) Play.Wait(0.1f);	// blows land until the first heavy one
		Assert.Equal("蓝光表示重攻击来袭", Label("TextLabel"));
		Assert.Equal("", Play.Errors());
	}
}
