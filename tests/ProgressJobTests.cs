/*
 * Drives the whole game through the Host test layer and checks rebirth, the fairy, the daily login
 * bonus, offline gold, settings, the review prompt, periodic saving and the menu's slide and
 * rolling counters. Each test seeds saved PlayerPrefs keys through Start, waits on the game clock,
 * clicks buttons by name and then reads both the on-screen labels and the stored keys. Label
 * lookups go through Obj, which sees only objects active in the hierarchy, so a null label means a
 * window is closed or was never shown. Game.Boot with PrefsPath restarts from the saved prefs, and
 * Resume makes the game run its return-to-app checks after a test has changed stored times. Every
 * test ends by asserting that the game logged no errors.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

// Rebirth, fairy, login bonus, offline gold, settings, review, save and continue, menu and counters.
public class ProgressJobTests
{
	/// <summary>
	/// Converts a number of minutes into a tick count that far before now, as a string, because the
	/// game keeps its times as string ticks; Ago(100) is now minus 100 x 60 x 10,000,000 ticks.
	/// </summary>
	static string Ago(double min) { return (DateTime.Now.Ticks - (long)(min * TimeSpan.TicksPerMinute)).ToString(); }
	// a saved player with no login bonus or review waiting, unless the keys say otherwise
	static void Start(params (string, object)[] keys)
	{
		// The default login and review keys come first and the caller's pairs follow, so a test
		// such as the login bonus one can pass its own GetLoginBunasTime.
		Play.Player(false, new (string, object)[] { ("GetLoginBunasTime", Ago(0)), ("ReviewWindow", 1) }.Concat(keys).ToArray());
	}
	/// <summary>
	/// Gives the prefs location that Game.Boot reloads from when a test restarts the game on the
	/// saved state.
	/// </summary>
	static string PrefsPath { get { return Environment.GetEnvironmentVariable("TAPBATTLE_PREFS"); } }
	// an active object by name, or "parent/name"
	static GameObject Obj(string path)
	{
		// Only the last segment is matched against the object name; when there are two segments,
		// the first must be the name of the direct parent.
		var p = path.Split('/');
		return Engine.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == p[p.Length - 1]
			&& (p.Length == 1 || (g.transform.parent != null && g.transform.parent.name == p[0])));
	}
	/// <summary>
	/// Returns null when the object is missing, inactive or has no UILabel, which lets Assert.Null
	/// on a label check that a window is closed.
	/// </summary>
	static string L(string path) { var g = Obj(path); var l = g == null ? null : g.GetComponent<UILabel>(); return l == null ? null : l.text; }
	/// <summary>
	/// Returns false both for a button that is absent and for one that is shown but disabled.
	/// </summary>
	static bool Has(string button) { return Game.Buttons().Any(b => Game.Name(b) == button && b.enabled); }
	static void Click(params string[] names) { foreach (var n in names) Assert.True(Game.Click(n), n); }
	/// <summary>
	/// Pausing and then unpausing makes the game redo its resume checks, such as the login bonus
	/// and the offline gold, against times a test has just rewritten.
	/// </summary>
	static void Resume() { Engine.Pause(true); Engine.Pause(false); Play.Wait(0.2f); }
	static int I(string k) { return PlayerPrefs.GetInt(k); }
	static string S(string k) { return PlayerPrefs.GetString(k); }
	static int[] Ints(params string[] keys) { return keys.Select(I).ToArray(); }
	/// <summary>
	/// The 0.6 s wait covers the menu's slide, which the last test shows is still moving at 0.25 s
	/// and is settled by 0.55 s.
	/// </summary>
	static void OpenMenu() { Click("OpenMenuWindow"); Play.Wait(0.6f); }

	[Fact]
	public void RebirthFromLevel450()
	{
		// A stored level of 449 is shown as Lv. 450, since level labels show the stored value plus
		// one.
		Start(("unitLevel0", 449), ("ClearDansion", 100), ("HaveGem", 5), ("HaveTorejyar", 1), ("PlayerSkillPoint", 3), ("HaveGold", "777"));
		Play.Wait(1);
		OpenMenu();
		Click("OpenUnitWindow", "PreStagePlate.DoButton");
		// These preview figures match the result after rebirth: gems 5 + 803 = 808, boxes 1 + 11 =
		// 12, skill points 3 + 2 = 5.
		Assert.Equal(new[] { "x803", "x11", "x2", "15" }, new[] { "gemLabel", "torejyarLabel", "skillPointLabel", "nextStageLabel" }.Select(L));
		Click("ShowJugeWindow");
		Assert.Equal("你确定要声望？", L("jugeButtonController/textWindow"));
		Click("NoButton");
		Assert.Null(L("jugeButtonController/textWindow"));
		Click("ShowJugeWindow", "YesButton");
		// The 3.2 s wait covers the move to the hero-building scene that follows the confirmation.
		Play.Wait(3.2f);
		Assert.Equal("UnitBuildSean", Engine.SceneName);
		// The best stage reached, 100, moves into PreStageNum, ClearDansion becomes the restart
		// stage of 15, and GiftMissonProgress9 counts one rebirth.
		Assert.Equal(new[] { 808, 12, 5, 15, 100, 20, 1 }, Ints("HaveGem", "HaveTorejyar", "PlayerSkillPoint", "ClearDansion", "PreStageNum", "PrestageBunasNum", "GiftMissonProgress9"));
		Assert.False(PlayerPrefs.HasKey("unitLevel0"));
		Assert.Equal("0", S("HaveGold"));
		// These clicks go through the screens of the hero-building scene that lead back to the
		// dungeon.
		Click("CharaChangeYesButton", "OKButton", "YesButton");
		Play.Wait(2.5f);
		Assert.Equal("Dungeon", Engine.SceneName);
		// The stage label shows ClearDansion plus two, so 15 reads as map 17.
		Assert.Equal("地图 17", L("stageLabel"));
		Assert.Equal("808", L("fearyPointLabel"));
		Assert.Equal("0", L("getGoldLabel"));
		// the damage floor: a level-1 hero's blow takes a quarter of the enemy's HP
		Play.Wait(1);
		Game.Tap();
		Play.Wait(1);
		// The check for HP above zero keeps out a blow that killed the enemy, so the assertion
		// needs an enemy that was hit but is still standing.
		Assert.Contains(Game.Find<SettingManerger>().enemyControoler, e => e != null && e.HP <= e.MaxHP * 0.75 && e.HP > 0);
		// A non-empty error log fails the test, even when every earlier assertion passed.
		Assert.Equal("", Play.Errors());
	}

	[Fact]
	public void RebirthNeedsLevel450AndPaysOnlyPastTheBest()
	{
		Start(("unitLevel0", 448), ("ClearDansion", 400), ("PreStageNum", 300), ("HaveTorejyar", 0), ("PlayerSkillPoint", 0));
		Play.Wait(1);
		OpenMenu();
		Click("OpenUnitWindow");
		// A stored level of 448 is shown as Lv. 449, one short of the unlock, so the rebirth
		// button is there but disabled.
		Assert.False(Has("PreStagePlate.DoButton"));
		Assert.Equal("解锁\nLv. 450", L("PreStagePlate/UnlockLabel"));
		Click("CloseUnitWindow");
		// Changing the pref and reopening the unit window is enough, because the window reads the
		// level each time it opens.
		PlayerPrefs.SetInt("unitLevel0", 449);
		Click("OpenUnitWindow", "PreStagePlate.DoButton");
		// boxes (400-49)/5 - (300-49)/5 + 1, points (400-74)/25 - (300-74)/25, next point at 75 + 14 x 25
		Assert.Equal(new[] { "x21", "x4", "75", "通关地图获取下一个技能点 425" }, new[] { "torejyarLabel", "skillPointLabel", "nextStageLabel", "skillPointNabiLabel" }.Select(L));
		Click("ClosePrestageWindow");
		// A best of 500, past the current 400, leaves only the extra box, no points, and a next
		// point at 75 + 18 x 25 = 525.
		PlayerPrefs.SetInt("PreStageNum", 500);
		Click("PreStagePlate.DoButton");
		Assert.Equal(new[] { "x1", "x0", "通关地图获取下一个技能点 525" }, new[] { "torejyarLabel", "skillPointLabel", "skillPointNabiLabel" }.Select(L));
		Click("ShowJugeWindow", "YesButton");
		Play.Wait(3.2f);
		// the best is kept; a restart from stage 75 gives the floor for 30 bosses
		Assert.Equal(new[] { 500, 75, 30, 1, 0 }, Ints("PreStageNum", "ClearDansion", "PrestageBunasNum", "HaveTorejyar", "PlayerSkillPoint"));
		Assert.Equal("", Play.Errors());
	}

	[Fact]
	public void FairyGivesGoldOrMPOrOffersAVideo()
	{
		// With stage value 3 the fairy never appears, even after 200 s; the restart with 4 shows
		// it.
		Start(("ClearDansion", 3));
		Play.Wait(200);
		Assert.False(Has("OpenYouseiButton"));
		// The currencies start at zero so that the video prize can be checked by its exact amount.
		Start(("ClearDansion", 4), ("HaveGem", 0), ("ParkPoint", 0), ("HaveTorejyar", 0));
		bool offer = false;
		// Fairies that do not offer a video pay MP or gold directly, so the loop keeps calling
		// fairies, up to 20 of them, until one offers a video.
		for (int n = 0; n < 20 && !offer; n++)
		{
			// Waits up to 200 s of game time for the next fairy button.
			for (int s = 0; s < 200 && !Has("OpenYouseiButton"); s++) Play.Wait(1);
			int fairies = I("GiftMissonProgress7");
			Click("OpenYouseiButton");
			Play.Wait(0.1f);
			offer = Obj("youseiWindow") != null;
			if (offer) break;
			string info = L("getInfomationObj0");
			Assert.True(info == "填满25次魔法值" || info.StartsWith("收到 ") && info.EndsWith(" 金币"), info);
			// Every fairy counts toward GiftMissonProgress7, whether it pays MP or gold.
			Assert.Equal(fairies + 1, I("GiftMissonProgress7"));
			Play.Wait(2.5f);
		}
		Assert.True(offer);
		string text = L("youseiWindow/text");
		Assert.StartsWith("如果你现在看视频广告，你可以得到[ffee88]", text);
		// The prize is the text between the colour tag [ffee88] and its closing [-].
		string prize = text.Split(new[] { "[ffee88]", "[-]" }, StringSplitOptions.None)[1];
		// a failed video: the message, no prize, the window stays
		GoogleMobileAd.VideoFails = true;
		Click("ShowAdMoviewButton");
		Play.Wait(1);
		Assert.Equal("无法载入视频，请在连接良好的区域重试。", L("arratWindow/text"));
		Assert.Null(Obj("adLoadObj0"));
		Click("CloseWindow");
		Assert.NotNull(Obj("youseiWindow"));
		// The failed video must leave every currency the prize could have raised still at zero.
		Assert.Equal(new[] { 0, 0, 0 }, Ints("HaveGem", "ParkPoint", "HaveTorejyar"));
		GoogleMobileAd.VideoFails = false;
		double gold = double.Parse(S("HaveGold"));
		Click("ShowAdMoviewButton");
		Play.Wait(1.5f);
		string info2 = L("getInfomationObj0");
		// Four prize kinds are possible; each must show its own message and raise only its own key
		// by the offered amount.
		if (prize.EndsWith(" 金币"))
		{
			Assert.Equal("收到 " + prize, info2);
			Assert.True(double.Parse(S("HaveGold")) > gold);
		}
		else if (prize == "10 魔法石") { Assert.Equal("获得 10 魔法石", info2); Assert.Equal(10, I("HaveGem")); }
		else if (prize == "20 特殊点") { Assert.Equal("获得 20 特殊点", info2); Assert.Equal(20, I("ParkPoint")); }
		else { Assert.Equal("2 宝箱", prize); Assert.Equal("获得 2 个宝箱", info2); Assert.Equal(2, I("HaveTorejyar")); }
		Click("CloseYouseiButton");
		Assert.Null(Obj("youseiWindow"));
		Assert.Equal("", Play.Errors());
	}

	[Fact]
	public void LoginBonusOnceADay()
	{
		// With the last claim 23 hours ago no bonus is due; a time 24 hours and one minute ago
		// makes it due.
		Start(("GetLoginBunasTime", Ago(23 * 60)), ("HaveTorejyar", 1), ("ParkPoint", 5));
		Play.Wait(0.5f);
		Assert.False(Has("LoginBunasWindowButton"));
		PlayerPrefs.SetString("GetLoginBunasTime", Ago(24 * 60 + 1));
		Resume();
		Click("LoginBunasWindowButton");
		Assert.NotNull(Obj("loginBunasWindow"));
		Click("LoginBunasGetButton");
		Assert.Null(Obj("loginBunasWindow"));
		Assert.False(Has("LoginBunasWindowButton"));
		// The claim adds 2 boxes (1 to 3) and 25 perk points (5 to 30).
		Assert.Equal(new[] { 3, 30 }, Ints("HaveTorejyar", "ParkPoint"));
		// The claim stores a new claim time, so the check run by this second resume offers no
		// bonus.
		Resume();
		Assert.False(Has("LoginBunasWindowButton"));
		Assert.Equal("", Play.Errors());
	}

	[Fact]
	public void OfflineGoldClaimedOnReturn()
	{
		// Tutorial flag 9 at 0 makes the first claim play its three-page explanation before
		// paying.
		Start(("ClearDansion", 9), ("GiftMissonProgress8", 9), ("TrainingTyutorealFlg9", 0), ("HaveGold", "10"));
		Play.Wait(1.5f);
		Assert.False(Has("GetSleepBunas"));
		// Offline gold is worked out when the game resumes, from the stored leave time, and is
		// kept in SleepBunasGold until it is claimed.
		PlayerPrefs.SetString("SleepBunasTime", Ago(100));
		Resume();
		double got = double.Parse(S("SleepBunasGold"));
		Assert.True(got > 1);
		Click("GetSleepBunas");
		Assert.Equal("在你游戏离线时，迷你龙也会帮你杀怪", L("textWindow/TextLabel"));
		for (int i = 0; i < 3; i++) { Play.Wait(0.3f); Click("NextButton"); }
		Assert.Equal("获得 " + GlobalParam.NumChangeString(Math.Floor(got)) + " 金币", L("getInfomationObj0"));
		// The precision of 6 allows for rounding, since the gold is kept as a double in a string.
		Assert.Equal(10 + got, double.Parse(S("HaveGold")), 6);
		Assert.Equal("0", S("SleepBunasGold"));
		Assert.Equal(1, I("TrainingTyutorealFlg9"));
		Play.Wait(1);
		// The one-second wait lets the gold counter finish rolling to the new total.
		Assert.Equal(GlobalParam.NumChangeString(10 + got), L("getGoldLabel"));
		// later claims pay at once
		PlayerPrefs.SetString("SleepBunasTime", Ago(100));
		Resume();
		Click("GetSleepBunas");
		// With the tutorial flag now at 1, later claims pay without showing the explanation.
		Assert.Null(Obj("textWindow"));
		Assert.Equal(10 + 2 * got, double.Parse(S("HaveGold")), 6);
		Assert.Equal("", Play.Errors());
	}

	// gold stored for minutes away: 3-minute units, a tenth past 720 units, at most 6000; unclaimed gold adds up
	[Fact]
	public void OfflineGoldUnitsAndCaps()
	{
		// Restarts with the given minutes away, stored gold and stage, checks that the claim
		// button is shown exactly when some gold is stored, and returns that gold.
		Func<double, string, int, double> away = (min, stored, stage) =>
		{
			Start(("ClearDansion", 9), ("GiftMissonProgress8", stage), ("SleepBunasTime", Ago(min)), ("SleepBunasGold", stored));
			Play.Wait(0.3f);
			Assert.Equal(S("SleepBunasGold") != "0", Has("GetSleepBunas"));
			return double.Parse(S("SleepBunasGold"));
		};
		// Stage value 8 gives no offline gold at all; 9 is the lowest value here that earns any.
		Assert.Equal(0, away(300, "0", 8));
		// 300 minutes make 100 three-minute units, so this gives the value of one unit.
		double unit = away(300, "0", 9) / 100;
		Assert.True(unit > 0);
		// 3000 minutes make 1000 units, and 720 + (1000 - 720) / 10 = 748.
		Assert.Equal(748, away(3000, "0", 9) / unit, 6);
		// 30000 minutes make 10000 units, capped at 6000, and 720 + 5280 / 10 = 1248.
		Assert.Equal(1248, away(500 * 60, "0", 9) / unit, 6);
		Assert.Equal(1000 + 100 * unit, away(300, "1000", 9), 6);
		// Two minutes make no full unit, so stored gold stays as it is and none is added.
		Assert.Equal(1000, away(2, "1000", 9));
		Assert.Equal(0, away(2, "0", 9));
	}

	[Fact]
	public void SettingsApplyAtTheNextStart()
	{
		Start(("BGMVol", 100f), ("SEVol", 100f), ("ClearDansion", 5));
		Play.Wait(1);
		string[] labels = { "sleepModeLabel", "enemyAttackLabel", "lowEffectLabel", "bgmLabel", "seLabel" };
		Click("OpenSettingWindow");
		Assert.Equal(new[] { "OFF", "ON", "OFF", "ON", "ON" }, labels.Select(L));
		Click("SleepModeButton", "EnemyAttackButton", "LowEffectButton", "BGMButton", "SEButton");
		Assert.Equal(new[] { "ON", "OFF", "ON", "OFF", "OFF" }, labels.Select(L));
		Click("CloseSettingWindow");
		Assert.Null(Obj("settingWindow"));
		// Rebooting shows that the toggles were saved and are applied again at start.
		Game.Boot(PrefsPath);
		Play.Wait(1);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		// The second AudioSource on the sound controller carries the volume that was switched off.
		Assert.Equal(0f, Game.Find<SoundController>().GetComponents<AudioSource>()[1].volume);
		Game.Tap();
		bool sign = false, number = false;
		// Watches the screen for 20 s after a tap; neither the colour words nor a DamageText line
		// may appear once both are turned off.
		for (int i = 0; i < 100; i++)
		{
			Play.Wait(0.2f);
			var s = Play.Screen();
			sign |= s.Contains(" red") || s.Contains(" blue");
			number |= s.Contains("text DamageText");
		}
		Assert.False(sign);
		Assert.False(number);
		Click("OpenSettingWindow");
		Assert.Equal(new[] { "ON", "OFF", "ON", "OFF", "OFF" }, labels.Select(L));
		Assert.Equal("", Play.Errors());
	}

	// the check reads StartMissionID >= 70 (the label shows it + 1), but a stage that is a multiple of 5 shows an ad instead
	[Fact]
	public void ReviewWindowOpensTheStorePage()
	{
		Start(("ClearDansion", 69), ("ReviewWindow", 0));
		Play.Wait(1);
		// The stage label reads ClearDansion plus two, so 69 shows map 71.
		Assert.Equal("地图 71", L("stageLabel"));
		Assert.False(Has("JumpReviewSite"));
		PlayerPrefs.SetInt("ClearDansion", 70);
		Game.Boot(PrefsPath);
		Play.Wait(1);
		Assert.Equal("地图 72", L("stageLabel"));
		Assert.True(Has("CloseReviewWindow"));
		// Showing the prompt stores ReviewWindow as 1, which is why it stays away after the final
		// reboot.
		Assert.Equal(1, I("ReviewWindow"));
		// The click is not asserted because the review window blocks the menu; only the fact that
		// the menu stays closed is checked.
		Game.Click("OpenMenuWindow");
		Assert.Null(Obj("menuWindow"));
		Click("JumpReviewSite");
		// Play.Log records the store page the button asked to open.
		Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=YOUR_APP_ID", Play.Log);
		Assert.Null(Obj("reviewWindow"));
		OpenMenu();
		Assert.NotNull(Obj("menuWindow"));
		Game.Boot(PrefsPath);
		Play.Wait(1);
		Assert.False(Has("JumpReviewSite"));
		Assert.Equal("", Play.Errors());
	}

	[Fact]
	public void ProgressIsSavedEvery3sAndResumed()
	{
		Start(("unitLevel0", 60), ("ClearDansion", 2));
		Play.Wait(1.2f);
		for (int i = 0; i < 3; i++) { Game.Tap(); Play.Wait(0.6f); }
		// After three taps and 3 s the tap count has not been written yet.
		Assert.Equal("0", S("GiftMissonProgress0"));
		Play.Wait(1.2f);
		// By 4.2 s the periodic save has written the tap count, which the mission plate must show
		// after the reboot.
		long taps = long.Parse(S("GiftMissonProgress0"));
		Assert.True(taps > 0);
		Play.Wait(1);
		string gold = L("getGoldLabel");
		Assert.NotEqual("0", gold);
		Game.Boot(PrefsPath);
		Play.Wait(1);
		Assert.Equal("地图 4", L("stageLabel"));
		Assert.Equal(gold, L("getGoldLabel"));
		OpenMenu();
		Click("OpenMissionWindow");
		var plate = Engine.SceneObjects().Select(g => g.GetComponent<MissionPlate>()).First(m => m != null && m.ID == 0);
		Assert.StartsWith(taps + "/", plate.missionProgrresText.text);
		Assert.Equal("", Play.Errors());
	}

	[Fact]
	public void MenuSlidesAndCountersRoll()
	{
		Start(("HaveGold", "1000000"), ("HaveGem", 3000));
		Play.Wait(1);
		// One million gold is shown in short form as 1.00M.
		Assert.Equal(new[] { "1.00M", "3000" }, new[] { "getGoldLabel", "fearyPointLabel" }.Select(L));
		Assert.Null(Obj("menuWindow"));
		Click("OpenMenuWindow");
		Play.Wait(0.25f);
		var menu = Obj("menuWindow").transform;
		// At 0.25 s the menu is still between its closed position at -400 and its open position at
		// 0.
		Assert.InRange(menu.localPosition.y, -399f, -1f);
		Assert.False(Has("OpenMenuWindow"));
		Play.Wait(0.3f);
		Assert.Equal(0f, menu.localPosition.y);
		Click("OpenUnitWindow", "BuyCountButton", "BuyCountButton", "LevelUpPlate.DoButton");
		// The label should end on the short form of the stored gold, while a moment after the
		// purchase it is still rolling.
		string after = GlobalParam.NumChangeString(double.Parse(S("HaveGold")));
		Play.Wait(0.05f);
		Assert.NotEqual(after, L("getGoldLabel"));
		Assert.NotEqual("1.00M", L("getGoldLabel"));
		Play.Wait(2);
		Assert.Equal(after, L("getGoldLabel"));
		Click("CloseUnitWindow", "OpenWeaponWindow", "BuyCountButton", "BuyCountButton", "WeaponLevelUPSkillPlate.DoButton");
		int gem = I("HaveGem");
		Assert.True(gem < 3000);
		Play.Wait(0.05f);
		// The gem counter rolls down from 3000 toward the new value, so after 0.05 s it lies
		// strictly between the two.
		Assert.InRange(int.Parse(L("fearyPointLabel")), gem + 1, 2999);
		Play.Wait(2);
		Assert.Equal(gem.ToString(), L("fearyPointLabel"));
		Click("CloseWeaponWindow", "CloseMenuWindow");
		Play.Wait(0.25f);
		Assert.InRange(menu.localPosition.y, -399f, -1f);
		Play.Wait(0.3f);
		Assert.Null(Obj("menuWindow"));
		// Closing slides the menu back to -400 and then turns it off.
		Assert.Equal(-400f, menu.localPosition.y, 3);
		Assert.True(Has("OpenMenuWindow"));
		Assert.Equal("", Play.Errors());
	}
}
