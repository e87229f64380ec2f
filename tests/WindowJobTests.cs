/*
 * Drives the menu windows through the Host test layer: hero levels and skills, armour, treasure
 * boxes, weapons and evolution, super skills, the mini dragon, magic and its cooldowns, missions
 * and perks, along with the tutorials tied to them. Each test seeds PlayerPrefs keys through
 * Start, clicks buttons by name and then checks the stored keys, the static bonuses in
 * GlobalParam, and labels read from the text dump of the screen. B gives three states, so a test
 * can tell a disabled button from one that is not shown at all. Hand reads which tutorial pointers
 * are showing, and Kill taps until the first enemy has fallen.
 */
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

// The windows of the menu, and magic.
public class WindowJobTests
{
	/// <summary>
	/// Unlike the minutes used in the progress tests, this counts seconds back from now, in ticks,
	/// as a string.
	/// </summary>
	static string Ago(double sec) { return (DateTime.Now.Ticks - (long)(sec * TimeSpan.TicksPerSecond)).ToString(); }
	/// <summary>
	/// Waits one second after loading, so tests can click right away.
	/// </summary>
	static void Start(params (string, object)[] keys) { Play.Player(false, keys); Play.Wait(1); }
	static void Reboot() { Game.Boot(Environment.GetEnvironmentVariable("TAPBATTLE_PREFS")); Play.Wait(1); }
	/// <summary>
	/// Looked up on every use, so it finds the new manager after a Reboot.
	/// </summary>
	static SettingManerger S { get { return Game.Find<SettingManerger>(); } }
	// the text of a shown label, by "plate/label" or "parent/label" as the screen prints it
	static string L(string w)
	{
		// A screen line reads "label " + w + ": " + text, and the prefix is 6 + w.Length + 2
		// characters long, which is why the substring starts at w.Length + 8.
		var l = Play.Screen().Split('\n').FirstOrDefault(x => x.StartsWith("label " + w + ": "));
		return l == null ? null : l.Substring(w.Length + 8);
	}
	// a shown button: true on, false off, null absent
	static bool? B(string n) { var b = Game.Buttons().FirstOrDefault(x => Game.Name(x) == n); return b == null ? (bool?)null : b.enabled; }
	static void C(params string[] names) { foreach (var n in names) Assert.True(Game.Click(n), n); }
	static int I(string k) { return PlayerPrefs.GetInt(k); }
	static string Str(string k) { return PlayerPrefs.GetString(k); }
	/// <summary>
	/// Reads whether tutorial pointer i is showing on the tutorial controller of the current
	/// manager.
	/// </summary>
	static bool Hand(int i) { return S.tyutorealControoler.tyutorealHand[i].activeSelf; }
	static void Done() { Assert.Equal("", Play.Errors()); }
	// taps (0.3 s apart) until the first enemy is beaten
	static void Kill() { for (int i = 0; i < 40 && S.enemyControoler[0] != null && S.enemyControoler[0].HP > 0; i++) { Game.Tap(); Play.Wait(0.3f); } }

	[Fact]
	public void HeroWindowLevelsUpAndLearnsSkills()
	{
		Start(("HaveGold", "100000"), ("TrainingTyutorealFlg7", 0));
		C("OpenMenuWindow", "OpenUnitWindow");
		// Level labels show the stored level plus one, so a new hero reads 1.
		Assert.Equal(new[] { "1", "购买 x1", "10" }, new[] { "unitWindow/levelLabel", "unitWindow/buyCountLabel", "unitWindow/ATKLabel" }.Select(L));
		Assert.Equal("解锁 / Lv. 5", L("SkillListPlate0/UnlockLabel"));
		Assert.False(B("SkillListPlate0.DoButton"));
		// Skill 2's plate is not shown yet, so its button is null rather than false.
		Assert.Null(B("SkillListPlate2.DoButton"));
		C("LevelUpPlate.DoButton");
		Assert.Equal(1, I("unitLevel0"));
		// The first level costs 1 gold: 100000 becomes 99999.
		Assert.Equal("99999", Str("HaveGold"));
		C("BuyCountButton", "LevelUpPlate.DoButton");
		Assert.Equal("购买 x10", L("unitWindow/buyCountLabel"));
		Assert.Equal(10, I("playerLevelUpTime"));
		Assert.Equal("学习技能", L("SkillListPlate0/UnlockLabel"));
		C("SkillListPlate0.DoButton");
		Assert.Equal(new[] { "旋风斩 Lv.1", "提升", "100" }, new[] { "skillNameLabel", "buyTextLabel", "needGoldLabel" }.Select(n => L("SkillListPlate0/" + n)));
		// x100 buys only what the gold covers: 65 levels
		C("BuyCountButton", "LevelUpPlate.DoButton");
		// 11 + 65 = 76 stored, shown as 77, after which the rest of the gold no longer covers a
		// level, so the button turns off.
		Assert.Equal(76, I("unitLevel0"));
		Assert.Equal("77", L("unitWindow/levelLabel"));
		Assert.False(B("LevelUpPlate.DoButton"));
		// a magic skill raises MP and points at the magic button (tutorial 7)
		C("SkillListPlate1.DoButton");
		Assert.Equal("12/12", S.magicControoler.MPlabel.text);
		Assert.Equal(1, I("TrainingTyutorealFlg7"));
		Assert.True(Hand(8));
		Assert.Equal("1732", Str("HaveGold"));
		// the badge counts the unlearned skills the gold covers: 3 (500) and 4 (1500)
		C("CloseUnitWindow");
		// 1732 gold covers both 500 and 1500, so the badge counts 2.
		Assert.Equal("2", L("OpenUnitWindow/skillBage"));
		C("CloseMenuWindow");
		Play.Wait(1);
		C("OpenMagicWindow");
		// Opening the magic window hides the pointer that learning the magic skill turned on.
		Assert.False(Hand(8));
		Done();
	}

	[Fact]
	public void Tutorial1_TheFirstAffordableLevelUpOpensTheMenu()
	{
		// Hands 1 to 3 are the menu, unit window and level-up pointers; each click below must hide
		// its own.
		Play.Player(true, ("TrainingTyutorealFlg0", 1), ("EnemyAttackFlg", 1), ("MasterAbrtyiNum21", -200));	// no stone: its tutorial would block this one
		Play.Wait(1);
		C("OpenMenuWindow");
		// Before the first kill the menu button does not open the menu.
		Assert.False(S.gameControoler.menuWindow.activeSelf);
		Kill();
		Play.Wait(1);
		// The first kill pays enough for a level, which moves tutorial 1 to step 2.
		Assert.Equal(2, I("TrainingTyutorealFlg1"));
		Assert.True(Hand(1) && Hand(2) && Hand(3));
		C("OpenMenuWindow");
		Assert.False(Hand(1));
		C("OpenUnitWindow");
		Assert.False(Hand(2));
		C("LevelUpPlate.DoButton");
		Assert.False(Hand(3));
		Assert.Equal(1, I("unitLevel0"));
		Done();
	}

	[Fact]
	public void ArmourListEquipAndBonusList()
	{
		Start(("ArmarLevel6", 3), ("ArmarLevel3", 0));
		C("OpenMenuWindow", "OpenUnitWindow", "OpenArmer1Window");
		// Rows 1 and 8 are not owned, so they have no plate; the worn row 0 is off and shows as
		// equipped.
		Assert.Equal(new bool?[] { false, true, true, null, null }, new[] { 0, 3, 6, 1, 8 }.Select(i => B("ItemPlate" + i + ".QuipArmar")));
		Assert.Equal("已装备", L("ItemPlate0/buttonLabel"));
		// A stored armour level of 3 is shown as Lv.4.
		Assert.Equal("圣光护甲 Lv.4", L("ItemPlate6/itemName"));
		Assert.StartsWith("攻击力 [ffee88]+70%[-]", L("ItemPlate6/itemText"));
		C("ItemPlate6.QuipArmar");
		Assert.Equal(6, I("QuipedArmer2_0"));
		Assert.Equal(new bool?[] { true, false }, new[] { 0, 6 }.Select(i => B("ItemPlate" + i + ".QuipArmar")));
		Assert.Equal("已装备", L("ItemPlate6/buttonLabel"));
		var body = S.playerControoler.GetComponent<AvaterBuilder>().BodyObj;
		Assert.True(body[6].activeSelf && !body[0].activeSelf);
		Assert.Equal("armar_6", S.gameControoler.unitWindow.GetComponent<UnitDetealWindow>().armerSprite[0].normalSprite);
		// 10 x 1.70 (+70%) x 1.11 (+11%)
		Assert.Equal("18", L("unitWindow/ATKLabel"));
		// the unit window stays while the list is open
		C("CloseUnitWindow");
		// Closing the unit window leaves the armour list's own close button enabled, so both have
		// to be closed.
		Assert.True(B("CloseWindow"));
		C("CloseWindow", "OpenAddEffectWindow");
		Assert.StartsWith("攻击力 [ffee88]+70%[-] / ", L("addEffectWindow/addEffectText"));
		C("CloseAddEffectWindow", "CloseUnitWindow");
		Assert.Null(B("OpenArmer1Window"));
		Done();
	}

	[Fact]
	public void TreasureBoxGivesArmourOrAMessage()
	{
		Start(("HaveTorejyar", 1));
		C("OpenMenuWindow");
		Assert.Equal("1", L("OpenItemGatyaWindow/torejyarBoxBage"));
		C("OpenItemGatyaWindow");
		Assert.Equal("x1", L("itemGatyaWindow/torejyarLabel"));
		C("YesButton");
		Play.Wait(1.2f);
		Assert.Equal(0, I("HaveTorejyar"));
		Assert.Equal(1, I("GiftMissonProgress3"));
		// the draw is random: read the armour from its icon, its level from its slot
		int row = int.Parse(S.gameControoler.itemGatyaWindow.GetComponent<ItemGenerateWindow>().itemIcon.spriteName.Substring(6));
		int lv = I("armar_BaseLevel_" + ItemData.ArmarDatas[row, 1]);
		Assert.InRange(lv, 1, 4);
		Assert.Equal(lv, I("ArmarLevel" + row));
		// The label shows the drawn level plus one, the same way hero levels are shown.
		Assert.Equal(ItemData.ArmarnNameEN[row] + " Lv." + (lv + 1), L("itemGatyaPanel/itemNameLabel"));
		Assert.Equal(row % 8 == 0 ? null : "NEW", L("itemGatyaPanel/newLabel"));
		C("OKButton");
		Assert.Equal("x0", L("itemGatyaWindow/torejyarLabel"));
		C("YesButton");
		Assert.Equal("你没有宝箱", L("arratWindow/text"));
		// While the no-box message is up, this click leaves the box window in place; it closes
		// only after the message is closed.
		C("NoButtonm");
		Assert.True(B("NoButtonm"));
		C("CloseWindow", "NoButtonm");
		Assert.Null(B("YesButton"));
		Assert.Null(L("OpenItemGatyaWindow/torejyarBoxBage"));
		Done();
	}

	[Fact]
	public void ABoxDropsFromTheFirstKillAfterThreeHours()
	{
		// A drop time 3.9 hours back yields no box; 4.1 hours back yields one from the first kill.
		foreach (var (hours, boxes) in new[] { (3.9, 0), (4.1, 1) })
		{
			Start(("TorejyarDropTime", Ago(hours * 3600)), ("unitLevel0", 20), ("EnemyAttackFlg", 1));
			// The stored drop time is within the last minute only in the case that pays a box.
			Assert.Equal(boxes == 1, long.Parse(Str("TorejyarDropTime")) > DateTime.Now.AddMinutes(-1).Ticks);
			Kill();
			Play.Wait(3);
			Assert.Equal(boxes, I("HaveTorejyar"));
		}
		Done();
	}

	[Fact]
	public void WeaponLevelsSkillsAndEvolution()
	{
		Start(("HaveGem", 400));
		C("OpenMenuWindow", "OpenWeaponWindow");
		Assert.Equal(new[] { "1", "铁剑", "400" }, new[] { "levelLabel", "weaponNemeLabel", "goldLabel" }.Select(n => L("weaponWindow/" + n)));
		C("WeaponLevelUPSkillPlate.DoButton");
		// A weapon level costs one stone: 400 becomes 399.
		Assert.Equal(new[] { 1, 399 }, new[] { I("WeapnLevel0"), I("HaveGem") });
		C("BuyCountButton", "WeaponLevelUPSkillPlate.DoButton");
		Assert.Equal(11, I("WeapnLevel0"));
		Assert.Equal("12", L("weaponWindow/levelLabel"));
		Assert.Equal("解锁 / Lv. 15", L("WeaponListPlate2/UnlockLabel"));
		C("BuyCountButton", "WeaponLevelUPSkillPlate.DoButton");
		// The second x10 stops at the cap of 19 (shown as 20), after which the stones stand at
		// 210.
		Assert.Equal(19, I("WeapnLevel0"));
		Assert.Equal(210, I("HaveGem"));
		// at the cap the row offers evolving; not all skills mastered: a message
		Assert.Equal("进化 / +155%", L("WeaponLevelUPSkillPlate/UnlockLabel"));
		C("WeaponLevelUPSkillPlate.DoButton");
		Assert.Equal("升级武器需要掌握所有武器能力。", L("arratWindow/text"));
		C("CloseWindow");
		Assert.Equal(0, I("WeponNum"));
		C("WeaponListPlate0.DoButton");
		// Plate 0 was already clicked once, so this adds 14 clicks, for five on each of the three
		// plates.
		for (int s = 0; s < 3; s++) for (int k = s == 0 ? 1 : 0; k < 5; k++) C("WeaponListPlate" + s + ".DoButton");
		Assert.Equal(new[] { "已掌握", "已掌握", "已掌握" }, new[] { 0, 1, 2 }.Select(s => L("WeaponListPlate" + s + "/UnlockLabel")));
		// Mastering all the skills costs 210 - 80 = 130 stones.
		Assert.Equal(80, I("HaveGem"));
		C("WeaponLevelUPSkillPlate.DoButton");
		Play.Wait(2);
		// Evolving takes 50 stones (80 to 30), moves to weapon 1, and stores the 30 bonus in
		// MasterAbrtyiNum38.
		Assert.Equal(new[] { 1, 1, 30, 30 }, new[] { I("WeponNum"), I("QuipedArmer6_0"), I("HaveGem"), I("MasterAbrtyiNum38") });
		Assert.False(PlayerPrefs.HasKey("WeapnLevel0"));
		Assert.Equal(new[] { "1", "青铜剑" }, new[] { "levelLabel", "weaponNemeLabel" }.Select(n => L("weaponWindow/" + n)));
		Assert.Equal("力量", L("WeaponListPlate3/skillNameLabel"));
		Assert.Null(B("WeaponListPlate0.DoButton"));
		C("CloseWeaponWindow");
		// Closing the window copies the stored bonus into GlobalParam.abirtyBunas.
		Assert.Equal(30, GlobalParam.abirtyBunas[38]);
		// at weapon 1's cap, 30 stones do not cover the 200 that evolving costs
		PlayerPrefs.SetInt("WeapnLevel0", 29);
		C("OpenWeaponWindow");
		Assert.Equal("200", L("WeaponLevelUPSkillPlate/needGoldLabel"));
		Assert.False(B("WeaponLevelUPSkillPlate.DoButton"));
		Done();
	}

	[Fact]
	public void Tutorial4_TheFirstStoneOpensTheWeaponWindow()
	{
		// bonus 21 raises the stone drop to a certainty
		Start(("TrainingTyutorealFlg4", 0), ("MasterAbrtyiNum21", 9800), ("unitLevel0", 20), ("EnemyAttackFlg", 1));
		C("OpenMenuWindow");
		// Before tutorial 4 has run, the weapon window button is off.
		Assert.False(B("OpenWeaponWindow"));
		C("CloseMenuWindow");
		Play.Wait(1);
		Kill();
		Play.Wait(0.5f);
		Assert.Equal("魔法石可以用来升级武器", L("textWindow/TextLabel"));
		C("NextButton");
		Play.Wait(0.5f);
		Assert.Equal(1, I("TrainingTyutorealFlg4"));
		// Hands 1, 6 and 7 point at the menu, the weapon window and the level-up row, and each
		// click below hides its own.
		Assert.True(Hand(1) && Hand(6) && Hand(7));
		C("OpenMenuWindow", "OpenWeaponWindow");
		Assert.False(Hand(1) || Hand(6));
		C("WeaponLevelUPSkillPlate.DoButton");
		Assert.False(Hand(7));
		Assert.Equal(2, I("TrainingTyutorealFlg4"));
		Done();
	}

	[Fact]
	public void SuperSkillsNeedPointsStageAndPrerequisite()
	{
		Start(("PlayerSkillPoint", 3), ("GiftMissonProgress8", 10));
		C("OpenMenuWindow", "OpenPlayerSkillWindow", "PlayerSkillIcon1.SkillOpenButton");
		Assert.Equal("解锁", L("skillDetealWindow/buttonText"));
		// Skill 1 stays locked until skill 0 is learned.
		Assert.False(B("UnLockButton"));
		C("CloseSkillDetealWindow", "PlayerSkillIcon0.SkillOpenButton", "UnLockButton");
		Assert.Equal("SKILLS / UNLOCKED", L("skillDetealWindow/upGreadEffLabel"));
		// Learning costs 1 point, leaving 2, and the next level costs 2.
		Assert.Equal(new[] { 1, 2 }, new[] { I("PlayerSkill0"), I("PlayerSkillPoint") });
		Play.Wait(1.6f);
		Assert.Equal(new[] { "龙之牙 Lv.1", "升级", "2", "2" }, new[] { "skillName", "buttonText", "skillPoint", "needSkillPoint" }.Select(n => L("skillDetealWindow/" + n)));
		C("CloseSkillDetealWindow");
		Assert.Equal("1/10", L("PlayerSkillIcon0/levelLavel"));
		C("PlayerSkillIcon1.SkillOpenButton", "UnLockButton");
		Play.Wait(1.6f);
		Assert.Equal(new[] { 1, 1 }, new[] { I("PlayerSkill1"), I("PlayerSkillPoint") });
		C("CloseSkillDetealWindow", "PlayerSkillIcon2.SkillOpenButton");
		// Skill 2 needs a stage this save has not reached, so it stays off even with points to
		// spare.
		Assert.Equal("该地图可用 20", L("skillDetealWindow/buttonText"));
		Assert.False(B("UnLockButton"));
		C("CloseSkillDetealWindow", "ClosePlayerSkillWindow");
		// Closing the window puts a bonus of 5 into slot 24.
		Assert.Equal(5, GlobalParam.abirtyBunas[24]);
		Done();
	}

	[Fact]
	public void MaxLevelAndTooFewPointsKeepTheButtonOff()
	{
		Start(("PlayerSkillPoint", 100), ("PlayerSkill0", 10), ("PlayerSkill1", 1), ("GiftMissonProgress8", 10));
		C("OpenMenuWindow", "OpenPlayerSkillWindow", "PlayerSkillIcon0.SkillOpenButton");
		// At level 10 the skill is maxed, and both texts say it can go no higher.
		Assert.Equal(new[] { "你不能再升级了", "你不能再升级了" }, new[] { "upGreadText", "buttonText" }.Select(n => L("skillDetealWindow/" + n)));
		Assert.False(B("UnLockButton"));
		// With a single point left, skill 1's next level (cost 2) cannot be afforded.
		PlayerPrefs.SetInt("PlayerSkillPoint", 1);
		C("CloseSkillDetealWindow", "PlayerSkillIcon1.SkillOpenButton");
		Assert.Equal("升级", L("skillDetealWindow/buttonText"));
		Assert.Equal("2", L("skillDetealWindow/needSkillPoint"));
		Assert.False(B("UnLockButton"));
		Done();
	}

	[Fact]
	public void MiniDragonFightsLevelsAndIsRenamed()
	{
		// no criticals (bonuses 30 and 13 + 20 from armour row 8, the strike rolls as a player blow): damage is exactly the attack
		Start(("ClearDansion", 9), ("GiftMissonProgress8", 9), ("EnemyAttackFlg", 1), ("PlayerSkill0", 1), ("MasterAbrtyiNum30", -100), ("MasterAbrtyiNum13", -120), ("HaveGold", "5000"));
		var e = S.enemyControoler;
		// Waits up to 20 s for the dragon's sixth strike, the first hit on the second enemy.
		for (int i = 0; i < 200 && (e[1] == null || e[1].HP == e[1].MaxHP); i++) Play.Wait(0.1f);
		// five bites of 20 on the first enemy, then the sixth strikes all for 20 x 6
		Assert.Equal(new[] { 220.0, 120.0 }, new[] { e[0].MaxHP - e[0].HP, e[1].MaxHP - e[1].HP });
		C("OpenMenuWindow", "OpenPetWindow");
		Assert.Equal(new[] { "1", "20", "迷你龙", "购买 x1" }, new[] { "levelLabel", "atkLabel", "petNemeLabel", "buyCountLabel" }.Select(n => L("petWindow/" + n)));
		// One level and then ten give stored level 11, shown as 12, with an attack of 204.
		C("petLevelUPSkillPlate.DoButton", "BuyCountButton", "petLevelUPSkillPlate.DoButton");
		Assert.Equal(new[] { "12", "204", "购买 x10" }, new[] { "levelLabel", "atkLabel", "buyCountLabel" }.Select(n => L("petWindow/" + n)));
		Assert.Equal(new[] { 11, 10, 1, 1, 0 }, new[] { "PetLevel0", "petLevelUpTime", "PetAbirty0", "PetAbirty1", "PetAbirty2" }.Select(I));
		Assert.Equal("11", Str("GiftMissonProgress5"));
		C("Tab2Button");
		// Tab 2 lists the abilities; ability 2's plate is missing and the level-up row is hidden.
		Assert.Equal(new bool?[] { false, false, null }, new[] { 0, 1, 2 }.Select(i => B("PetListPlate" + i + ".DoButton")));
		Assert.Null(B("petLevelUPSkillPlate.DoButton"));
		C("Tab1Button", "BuyCountButton");
		Assert.Equal("购买 x100", L("petWindow/buyCountLabel"));
		Assert.Null(B("PetListPlate0.DoButton"));
		// Only "Ryu" is kept: the empty name and the 17-letter one leave the stored name
		// unchanged.
		foreach (var name in new[] { "Ryu", "", "ABCDEFGHIJKLMNOPQ" }) { C("InputName"); Game.Type(name); }
		Assert.Equal("Ryu", L("petWindow/petNemeLabel"));
		Assert.Equal("Ryu", Str("PetName0"));
		C("ClosePetWindow");
		// Closing the pet window sets bonus slot 26 to 10.
		Assert.Equal(10, GlobalParam.abirtyBunas[26]);
		Done();
	}

	[Fact]
	public void Tutorial5_TheDragonJoinsAtStage10()
	{
		foreach (var stage in new[] { 8, 9 })
		{
			Start(("ClearDansion", stage), ("GiftMissonProgress8", stage), ("TrainingTyutorealFlg5", 0), ("EnemyAttackFlg", 1));
			// The dragon appears with stage value 9, not 8.
			Assert.Equal(stage == 9, Game.Find<BattleControoler>().petObj.activeSelf);
			Play.Wait(0.5f);
			// The greeting shows only at stage value 9; the NextButton clicks below act on that
			// second start.
			Assert.Equal(stage == 9 ? "迷你龙加入了你的队伍" : null, L("textWindow/TextLabel"));
		}
		C("NextButton");
		Assert.Equal("迷你龙可以用金子来升级", L("textWindow/TextLabel"));
		C("NextButton");
		Play.Wait(0.5f);
		Assert.Equal(1, I("TrainingTyutorealFlg5"));
		C("OpenMenuWindow");
		Assert.True(B("OpenPetWindow"));
		Done();
	}

	[Fact]
	public void MagicCostsMPAndCoolsDownAcrossARestart()
	{
		Start(("Abirty1", 1), ("Abirty2", 1), ("Abirty3", 1), ("Abirty4", 1), ("Abirty5", 1), ("NowMP", 150f), ("ClearDansion", 9), ("GiftMissonProgress8", 9), ("EnemyAttackFlg", 1));
		// Five magic skills give a maximum of 156 MP.
		Assert.Equal("150/156", L("OpenMagicWindow/MPlabel"));
		C("OpenMagicWindow");
		Play.Wait(0.5f);
		// The five costs add up to 130, so casting them all leaves 150 - 130 = 20.
		Assert.Equal(new[] { "10", "40", "20", "20", "40" }, Enumerable.Range(0, 5).Select(i => L("MagicIcon" + i + "/MPLabel")));
		double hp = S.enemyControoler.Sum(x => x == null ? 0 : x.HP);
		int mp = 150;
		// After each cast the MP must drop by that spell's cost from SkillData, and the icon must
		// go off and show its cooldown.
		foreach (int i in new[] { 0, 2, 3, 4, 1 })
		{
			Assert.True(B("MagicIcon" + i + ".DoMagic"));
			C("MagicIcon" + i + ".DoMagic");
			Play.Wait(1.2f);
			mp -= SkillData.MagicDatas[i, 1];
			Assert.Equal(mp + "/156", L("OpenMagicWindow/MPlabel"));
			Assert.False(B("MagicIcon" + i + ".DoMagic"));
			Assert.NotNull(L("MagicIcon" + i + "/retyageLabel"));
		}
		// later casts leave the fire's countdown at one tick a tick
		float left = float.Parse(L("MagicIcon0/retyageLabel"));
		Play.Wait(2);
		// Two seconds of waiting must take 1.8 to 2.2 off the remaining cooldown.
		Assert.InRange(float.Parse(L("MagicIcon0/retyageLabel")), left - 2.2f, left - 1.8f);
		Assert.True(S.enemyControoler.Sum(x => x == null ? 0 : x.HP) < hp);
		Assert.True(GlobalParam.buffTime > 0 && GlobalParam.goldUpTime > 0 && GlobalParam.PetBustBunasTime > 0);
		Reboot();
		C("OpenMagicWindow");
		Play.Wait(0.5f);
		Assert.Equal("20/156", L("OpenMagicWindow/MPlabel"));
		// After the reboot MP stays at 20 and the fire cooldown keeps running from the clock
		// instead of starting over.
		Assert.InRange(float.Parse(L("MagicIcon0/retyageLabel")), 20f, 29.6f);
		Assert.False(B("MagicIcon0.DoMagic"));
		Done();
	}

	[Fact]
	public void CooldownsAndMPRefillFollowTheClock()
	{
		// 60 s per MP point; a cooldown whose time has passed ends at once, another goes on
		Start(("Abirty1", 1), ("Abirty2", 1), ("NowMP", 0f), ("MPRechageTime", Ago(600)), ("MagicRetyageTime0", Ago(31)), ("MagicRetyageTime1", Ago(100)));
		// 600 s at 60 s per point refill 10 MP; two magic skills give a maximum of 60.
		Assert.Equal("10/60", L("OpenMagicWindow/MPlabel"));
		Assert.Equal(10f, PlayerPrefs.GetFloat("NowMP"));
		C("OpenMagicWindow");
		Play.Wait(0.5f);
		Assert.True(B("MagicIcon0.DoMagic"));
		// A cooldown that has already run out has its key removed at start.
		Assert.False(PlayerPrefs.HasKey("MagicRetyageTime0"));
		Assert.InRange(float.Parse(L("MagicIcon1/retyageLabel")), 15f, 20f);
		Assert.False(B("MagicIcon1.DoMagic"));
		// 86400 s would refill 1440 points, but the maximum with one skill is 12.
		Start(("Abirty1", 1), ("NowMP", 5f), ("MPRechageTime", Ago(86400)));
		Assert.Equal("12/12", L("OpenMagicWindow/MPlabel"));
		Done();
	}

	[Fact]
	public void MissionsClaimEachTierAndShowABadge()
	{
		Start(("GiftMissonProgress3", 1), ("GiftMissonProgress4", "60"));
		C("OpenMenuWindow");
		// Plates 3 and 4 can both be claimed, so the badge shows 2.
		Assert.Equal("2", L("OpenMissionWindow/missionBage"));
		C("OpenMissionWindow");
		Assert.Equal(new[] { "开启宝箱 1 次", "1/1", "x10" }, new[] { "missionText", "missionProgrresText", "missionGiftText" }.Select(n => L("MissionPlate3/" + n)));
		Assert.Equal(new bool?[] { false, true, true }, new[] { 0, 3, 4 }.Select(i => B("MissionPlate" + i + ".GetGiftButton")));
		C("MissionPlate3.GetGiftButton");
		Assert.Equal(new[] { 10, 1 }, new[] { I("ParkPoint"), I("GiftMissonClear3") });
		// Claiming moves plate 3 to its next tier, with a higher goal and a bigger gift, and its
		// progress carries over.
		Assert.Equal(new[] { "开启宝箱 10 次", "1/10", "x20" }, new[] { "missionText", "missionProgrresText", "missionGiftText" }.Select(n => L("MissionPlate3/" + n)));
		Assert.False(B("MissionPlate3.GetGiftButton"));
		C("MissionPlate4.GetGiftButton");
		Assert.Equal("20", L("missionWindow/goldLabel"));
		C("ClosemissionWindow");
		Assert.Null(L("OpenMissionWindow/missionBage"));
		Done();
	}

	[Fact]
	public void LastTierAndUnsavedTaps()
	{
		Start(("GiftMissonClear1", 4), ("GiftMissonProgress1", 50000), ("GiftMissonClear2", 5), ("EnemyAttackFlg", 1));
		Play.Wait(2.5f);
		for (int i = 0; i < 3; i++) { Game.Tap(); Play.Wait(0.3f); }
		C("OpenMenuWindow", "OpenMissionWindow");
		// Taps made since the last save still count toward the plate's progress.
		Assert.Equal("3/100", L("MissionPlate0/missionProgrresText"));
		// At clear 5 the plate is on its last tier and has no gift left.
		Assert.Equal(new[] { "已掌握", "-" }, new[] { "missionButtonText", "missionGiftText" }.Select(n => L("MissionPlate2/" + n)));
		Assert.False(B("MissionPlate2.GetGiftButton"));
		C("MissionPlate1.GetGiftButton");
		// The last claim gives 50 points and moves clear 4 to 5.
		Assert.Equal(new[] { 50, 5 }, new[] { I("ParkPoint"), I("GiftMissonClear1") });
		Assert.Equal("已掌握", L("MissionPlate1/missionButtonText"));
		Done();
	}

	[Fact]
	public void PerksSpendPoints()
	{
		// no criticals (bonus 13 + 20 from armour row 8): a blow shows exactly its damage
		Start(("ParkPoint", 500), ("Abirty1", 1), ("GiftMissonProgress9", 1), ("BurstTime", 0f), ("MasterAbrtyiNum13", -120), ("EnemyAttackFlg", 1));
		// With BurstTime at 0 the boost button is off until a perk refills it.
		Assert.False(B("BurstButton"));
		C("OpenMenuWindow", "OpenParkWindow");
		double gold = GetState.GetDefaltGetSoul(0, 0) * 100;
		Assert.Equal("得到 [ffee88]" + GlobalParam.NumChangeString(gold) + "[-] 金币", L("ParkPlate0/ParkText"));
		C("ParkPlate0.GetGiftButton", "ParkPlate1.GetGiftButton");
		// one perk at a time: the second waits for the flash to end
		Assert.Equal(new[] { 400, 0 }, new[] { I("ParkPoint"), (int)PlayerPrefs.GetFloat("NowMP") });
		Assert.Equal(gold.ToString(), Str("HaveGold"));
		// Each click comes 2.1 s after the last, once the flash is over, and each perk costs 100,
		// which uses up all 500 points.
		for (int i = 1; i < 5; i++) { Play.Wait(2.1f); C("ParkPlate" + i + ".GetGiftButton"); }
		Assert.Equal("12/12", S.magicControoler.MPlabel.text);
		Assert.Equal(new[] { 0, 12, 300 }, new[] { I("ParkPoint"), (int)PlayerPrefs.GetFloat("NowMP"), (int)PlayerPrefs.GetFloat("BurstTime") });
		Assert.True(PlayerPrefs.HasKey("DamageBurstTime") && PlayerPrefs.HasKey("AutoACounterTime"));
		// Perk 1 refills at once, while perks 2 and 3 run on a timer and show as in use.
		Assert.Equal(new[] { "使用", "使用中", "使用中" }, new[] { 1, 2, 3 }.Select(i => L("ParkPlate" + i + "/parkButtonText")));
		Assert.True(Enumerable.Range(0, 5).All(i => B("ParkPlate" + i + ".GetGiftButton") == false));
		// the refill turns the empty pool's boost button back on
		Assert.True(B("BurstButton"));
		C("CloseParkWindow", "CloseMenuWindow");
		Play.Wait(3);
		Assert.True(GlobalParam.autoCounterFlg);
		Game.Tap();
		Play.Wait(0.6f);
		// Once auto-counter is on, a tap must show a damage number of exactly 12.
		Assert.Contains("text DamageText(Clone): 12\n", Play.Screen());
		Done();
	}

	[Fact]
	public void TimedPerksEndAndTheBoostRefillWaitsForTutorial8()
	{
		Start(("ParkPoint", 500), ("TrainingTyutorealFlg8", 0), ("DamageBurstTime", Ago(61 * 60)), ("AutoACounterTime", Ago(11 * 60)));
		// Timers started 61 and 11 minutes ago have run out, so their keys are removed at start.
		Assert.False(PlayerPrefs.HasKey("DamageBurstTime") || PlayerPrefs.HasKey("AutoACounterTime"));
		Assert.False(GlobalParam.autoCounterFlg);
		C("OpenMenuWindow", "OpenParkWindow");
		Assert.Equal(new[] { "使用", "使用" }, new[] { 2, 3 }.Select(i => L("ParkPlate" + i + "/parkButtonText")));
		// Perk 4, the boost refill, stays off while tutorial 8 is still at 0, even though there
		// are points to pay for it.
		Assert.Equal(new bool?[] { true, true, false }, new[] { 2, 3, 4 }.Select(i => B("ParkPlate" + i + ".GetGiftButton")));
		Done();
	}
}
