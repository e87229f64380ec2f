// Stand-in for the engine's scene files: builds the scenes "Opning", "UnitBuildSean" and "Dungeon" and the
// resources the code loads, in code, from the classes of src/ with blank placeholders for the art.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Builds each scene's object tree and the loadable resources in code, then uses reflection
	/// (Wire and Make) to give every still-null public field of the game's scripts an object of the
	/// right kind. Register must run once before any scene builder, because the builders read the
	/// prefab table and the enemy count it fills.
	/// </summary>
	static class Scenes
	{
		/// <summary>
		/// Marks which MonoBehaviours Wire fills, and which field types Make treats as links to
		/// other scripts rather than as objects to create.
		/// </summary>
		static readonly Assembly game = typeof(GlobalParam).Assembly;
		/// <summary>
		/// Every object Go has made since the last Clear. Wire walks this list and Make searches
		/// it, so each builder clears it first to keep earlier objects out of both.
		/// </summary>
		static readonly List<GameObject> made = new List<GameObject>();
		/// <summary>
		/// Prefabs by name, filled by Prefab in Register and read by Dungeon; a repeated name
		/// overwrites the earlier entry.
		/// </summary>
		static readonly Dictionary<string, GameObject> P = new Dictionary<string, GameObject>();
		/// <summary>
		/// The Opning tap button, replaced each time Opning builds its scene.
		/// </summary>
		internal static UIButton tapButton;
		/// <summary>
		/// Number of Enemy prefabs, set in Register and used by Dungeon to build enemyObj.
		/// </summary>
		static int enemies;

		// arrays the code indexes (field -> size), components the code asks for on a field's object,
		// UIButton fields -> handler ("Type.field" or "field"), fields the code fills itself, objects that start hidden
		static readonly Dictionary<string, int> sizes = new Dictionary<string, int>();
		/// <summary>
		/// Looked up by field name alone, so every field with that name on any script gets these
		/// components on its new object.
		/// </summary>
		static readonly Dictionary<string, Type[]> extra = new Dictionary<string, Type[]>();
		/// <summary>
		/// Make tries the "Type.field" key before the bare field name, so plate buttons that are
		/// all named "button" each get the handler of their own plate type.
		/// </summary>
		static readonly Dictionary<string, string> clicks = new Dictionary<string, string> {
			{"doButton","DoButton"},{"MissionPlate.button","GetGiftButton"},{"ParkPlate.button","GetGiftButton"},{"ItemPlate.button","QuipArmar"},
			{"MagicIcon.button","DoMagic"},{"PlayerSkillIcon.button","SkillOpenButton"},{"PlayerSkillDetealWindow.button","UnLockButton"}};
		/// <summary>
		/// Wire leaves these fields null even when nothing else sets them, which is why Register
		/// links avatar by hand.
		/// </summary>
		static readonly string[] skip = "playerControoler prestagePowerEffInstanceObj weaponObj avatar _transform _tramsForm".Split(' ');
		/// <summary>
		/// Matched against the field name, not the object name, so every array element made for
		/// tyutorealHand or adLoadObj also starts hidden.
		/// </summary>
		static readonly string[] hidden = "tyutorealHand adLoadObj attackSign flashEff magicCercle feed".Split(' ');
		/// <summary>
		/// Fills the lookup tables. WeaponObj has no size here because Register sets it from the
		/// weapon table before it first wires anything.
		/// </summary>
		static Scenes()
		{
			foreach (var k in "seanChangeEff adLoadObj attackSign".Split(' ')) sizes[k] = 2;
			foreach (var k in "HeadObj HeiarObj".Split(' ')) sizes[k] = 5;
			foreach (var k in "BodyObj HandObj PantsObj FootObj".Split(' ')) sizes[k] = 8;
			// An array field with no entry in sizes stays null, so a new indexed field needs a
			// size here.
			sizes["tyutorealHand"] = 9; sizes["counterColor"] = 8; sizes["newsColor"] = 5; sizes["se"] = 43; sizes["bgm"] = 4; sizes["color"] = 28;
			// Gives each space-separated field name the same component list.
			Action<string, Type[]> e = (keys, t) => { foreach (var k in keys.Split(' ')) extra[k] = t; };
			e("blackFeed flashEff", new[] { typeof(TweenAlpha) });
			e("GameText", new[] { typeof(TweenAlpha), typeof(UILabel) });
			e("GameTextWindow", new[] { typeof(TweenScale), typeof(TweenAlpha) });
			e("seanChangeEff", new[] { typeof(TweenPosition) });
			e("bossApperLabel counterText levelLabel upGreadEffLabel", new[] { typeof(TweenScale) });
			e("magicCercle", new[] { typeof(ParticleSystem) });
			e("HeadObj HeiarObj BodyObj HandObj PantsObj FootObj WeaponObj", new[] { typeof(SkinnedMeshRenderer) });
		}

		/// <summary>
		/// Creates and records an object. The inactive state is applied after parenting, and a null
		/// parent leaves the object at the root.
		/// </summary>
		static GameObject Go(string name, GameObject parent = null, bool active = true)
		{
			var g = new GameObject(name);
			made.Add(g);
			if (parent != null) g.transform.parent = parent.transform;
			if (!active) g.SetActive(false);
			return g;
		}
		/// <summary>
		/// Windows made through this start hidden unless active is true.
		/// </summary>
		static T Win<T>(string name, GameObject parent = null, bool active = false) where T : Component { return Go(name, parent, active).AddComponent<T>(); }
		static UILabel Lbl(GameObject parent, string name) { return Go(name, parent).AddComponent<UILabel>(); }
		static GameObject Grid(Component w) { var g = Go("gridObj", w.gameObject); g.AddComponent<UIGrid>(); return g; }
		/// <summary>
		/// Makes a button object named after the handler and binds onClick to the parameterless
		/// method of that name on target. A misspelled name or a method with parameters makes
		/// Delegate.CreateDelegate throw, so each name here must match its script exactly.
		/// </summary>
		static UIButton Btn(UnityEngine.Object parent, MonoBehaviour target, string method, bool active = true)
		{
			// The parent may be a component, a GameObject or null; a component is replaced by its
			// GameObject, and null puts the button at the root.
			var b = Go(method, parent is Component c ? c.gameObject : parent as GameObject, active).AddComponent<UIButton>();
			b.onClick = (Action)Delegate.CreateDelegate(typeof(Action), target, method);
			return b;
		}
		/// <summary>
		/// Creates a root object with the given components and files it in P under its name.
		/// </summary>
		static GameObject Prefab(string name, params Type[] comps)
		{
			var g = Go(name);
			foreach (var t in comps) g.AddComponent(t);
			P[name] = g;
			return g;
		}

		// fills every public field of the game's scripts that is still null (see the tables above)
		static void Wire(bool asset)
		{
			// Fills every public field of the game's scripts that is still null. The index loop
			// re-reads made.Count, so objects Make creates during the walk are visited too and
			// their own fields get filled; a foreach would throw once the list grows.
			for (int i = 0; i < made.Count; i++)
				foreach (var mb in made[i].GetComponents<MonoBehaviour>())
					if (mb.GetType().Assembly == game)
						foreach (var f in mb.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
						{
							// Value-type fields box to non-null, so only reference fields are ever
							// filled, and anything set earlier by hand is kept.
							if (f.GetValue(mb) != null || skip.Contains(f.Name)) continue;
							var t = f.FieldType;
							int n;
							// A non-array field gets one object named after the field.
							if (!t.IsArray) f.SetValue(mb, Make(mb, t, f.Name, f.Name, asset));
							else if (t.GetArrayRank() == 1 && sizes.TryGetValue(f.Name, out n))
							{
								var a = Array.CreateInstance(t.GetElementType(), n);
								// Elements are named with their index, so HeadObj gets children
								// HeadObj0 to HeadObj4. Arrays of value types keep their default
								// elements.
								if (!t.GetElementType().IsValueType) for (int k = 0; k < n; k++) a.SetValue(Make(mb, t.GetElementType(), f.Name, f.Name + k, asset), k);
								f.SetValue(mb, a);
							}
						}
		}
		/// <summary>
		/// Decides a field's value in this order: a link to a game script, a new AudioClip, null
		/// for anything that is neither a GameObject nor a component, a bound button for listed
		/// UIButton fields, and otherwise a new child of the owner carrying the field's extra
		/// components.
		/// </summary>
		static object Make(MonoBehaviour owner, Type t, string field, string name, bool asset)
		{
			Type[] more;
			string m;
			// In a scene this links to the first matching component among the scene's objects, or
			// null when there is none; for prefabs (asset true) links always stay null.
			if (t.Assembly == game) return asset ? null : made.SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(t.IsInstanceOfType);
			if (t == typeof(AudioClip)) return new AudioClip();
			if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) return null;
			// The button becomes a child of the owner and calls the owner's handler; for example,
			// MissionPlate.button calls GetGiftButton on that same plate.
			if (t == typeof(UIButton) && (clicks.TryGetValue(owner.GetType().Name + "." + field, out m) || clicks.TryGetValue(field, out m))) return Btn(owner, owner, m);
			// Fields listed in hidden produce inactive objects.
			var o = Go(name, owner.gameObject, !hidden.Contains(field));
			if (extra.TryGetValue(field, out more)) foreach (var x in more) o.AddComponent(x);
			if (t == typeof(GameObject)) return o;
			// Components already added from extra are searched first, so a type is never added
			// twice. For example, a GameText field of type UILabel returns the UILabel from its
			// extra list, with a TweenAlpha beside it.
			return o.GetComponents<Component>().FirstOrDefault(t.IsInstanceOfType) ?? o.AddComponent(t);
		}

		// --- resources and prefabs, made once per boot (before the first scene: no life cycle) ---
		internal static void Register()
		{
			// Run once before the first scene. It builds all resources and prefabs, fills the
			// prefabs' fields with Wire(true), passes each prefab to Engine.Asset and registers
			// the three scene builders. Both tables are emptied first, so only the objects made
			// below are wired as assets, and Wire runs only after every prefab exists so all of
			// them are walked.
			made.Clear();
			P.Clear();
			int weapons = ItemData.WeaponDatas.GetLength(0);
			// Sizes the WeaponObj array on each player prefab to the number of weapon rows, one
			// element per weapon.
			sizes["WeaponObj"] = weapons;
			foreach (var sex in new[] { "Player_men", "Player_Garl" })
			{
				// One player prefab per body type. avatar is in the skip list, so it is linked to
				// the prefab's Animator here.
				var p = Prefab(sex, typeof(Animator), typeof(PlayerControoler), typeof(CharacterControoler), typeof(AvaterBuilder));
				p.GetComponent<PlayerControoler>().avatar = p.GetComponent<Animator>();
				Engine.RegisterResource("Avater/Base/" + sex, p);
			}
			var parts = new[] { "Face", "Hair", "Body", "Gloves", "Trousers", "Boots" };
			// Face and Hair have 5 textures and the other parts 8, the same counts as the
			// HeadObj/HeiarObj and BodyObj/HandObj/PantsObj/FootObj arrays; for example, k 0
			// registers Blade_warrior_Face_T00 to T04.
			for (int k = 0; k < parts.Length; k++)
				for (int i = 0; i < (k < 2 ? 5 : 8); i++)
				{
					Engine.RegisterResource("Avater/Material/00/Blade_warrior_" + parts[k] + "_T0" + i, new Material());
					Engine.RegisterResource("Avater/Material/01/Blade_girl_" + parts[k] + "_T0" + i, new Material());
				}
			// Each weapon row gets a material and a prefab at the same index.
			for (int i = 0; i < weapons; i++)
			{
				Engine.RegisterResource("Avater/Material/Weapon/Blade_weapon_T0" + i, new Material());
				Engine.RegisterResource("Weapon/Weapon@T" + i, Prefab("Weapon@T" + i));
			}
			// Registers floor prefabs Floor_0 to Floor_18.
			for (int i = 0; i < 19; i++) Engine.RegisterResource("Floor/Floor_" + i, Prefab("Floor_" + i));

			// the enemies (TweenScale from 0 to their size), the boss and the effects
			enemies = Enumerable.Range(0, MonsterData.MonstarDBData.GetLength(0)).Max(i => MonsterData.MonstarDBData[i, 0]) + 1;
			// enemies is one more than the largest value in column 0 of the monster table, so each
			// such value has an Enemy prefab. For example, values 0, 2 and 1 give Enemy0 to
			// Enemy2.
			for (int i = 0; i < enemies; i++) Prefab("Enemy" + i, typeof(TweenScale), typeof(EnemyControoler));
			Prefab("Boss", typeof(TweenScale), typeof(EnemyControoler));
			// Both the normal enemies and the Boss grow from zero when their scale tween plays
			// forward, and shrink back to zero when it plays in reverse.
			foreach (var e in P.Values.Where(g => g.GetComponent<EnemyControoler>() != null)) e.GetComponent<TweenScale>().from = Vector3.zero;
			// Magic0 and Magic1 carry MulchHit, while Magic2 to Magic4 have only particles;
			// Dungeon hands all five to MagicObj in this order.
			for (int i = 0; i < 5; i++) Prefab("Magic" + i, i < 2 ? new[] { typeof(MulchHit) } : new[] { typeof(ParticleSystem) });
			P["Magic0"].GetComponent<MulchHit>().ObjDellFlg = P["Magic1"].GetComponent<MulchHit>().ObjDellFlg = true;
			Prefab("counterEff", typeof(ParticleSystem));
			Prefab("jumpAttackEff", typeof(ParticleSystem), typeof(MulchHit));
			Prefab("guardEff", typeof(ParticleSystem));
			Prefab("petSkillAttackEff", typeof(ParticleSystem));
			Prefab("dropGem", typeof(ParticleSystem));
			Prefab("TorejyarBox", typeof(Rigidbody), typeof(TweenScale), typeof(TorejyarBoxDell));
			Prefab("prestagePowerEff", typeof(ParticleSystem));
			Prefab("UpGreadLabel", typeof(UILabel));
			// the pool's objects: 1 damage text, 2 and 5 slashes, 3 gold, 4 and 6 hits
			Prefab("DamageText", typeof(TextMesh), typeof(Rigidbody2D), typeof(DamageText)).GetComponent<TextMesh>().fontSize = 40;
			Prefab("Slash", typeof(ParticleSystem));
			Prefab("Gold", typeof(ParticleSystem), typeof(GetGold));
			Prefab("Hit", typeof(ParticleSystem));
			// list plates made by Instantiate
			Prefab("MissionPlate", typeof(MissionPlate));
			Prefab("ParkPlate", typeof(ParkPlate));
			Prefab("WeaponListPlate", typeof(WeaponListPlate));
			Prefab("PetListPlate", typeof(PetListPlate));
			Prefab("ItemPlate", typeof(ItemPlate));
			// Passes true, so fields that refer to other game scripts stay null on the prefabs.
			Wire(true);
			foreach (var g in P.Values) Engine.Asset(g);
			Engine.RegisterScene("Opning", Opning);
			Engine.RegisterScene("UnitBuildSean", UnitBuildSean);
			Engine.RegisterScene("Dungeon", Dungeon);
		}

		/// <summary>
		/// The tag lets Camera.main find this camera.
		/// </summary>
		static Camera MainCamera()
		{
			var c = Go("MainCamera");
			c.tag = "MainCamera";
			return c.AddComponent<Camera>();
		}

		/// <summary>
		/// Builds the sound object with two AudioSources already present before SoundController is
		/// added; Wire fills its remaining fields later.
		/// </summary>
		static SoundController Sound()
		{
			var g = Go("SoundController");
			g.AddComponent<AudioSource>();
			g.AddComponent<AudioSource>();
			return g.AddComponent<SoundController>();
		}

		/// <summary>
		/// Builds the title scene: a camera, OpningContorller with its hidden text label, and a tap
		/// button bound to DoClick that is kept in tapButton. Clearing made first keeps the
		/// previous scene's objects out of Wire and out of Make's links.
		/// </summary>
		static void Opning()
		{
			made.Clear();
			MainCamera();
			var oc = Go("OpningContorller").AddComponent<OpningContorller>();
			var l = Go("TextLabel", oc.gameObject, false);
			oc.TextLabel = l.AddComponent<UILabel>();
			l.AddComponent<TweenAlpha>();
			tapButton = Btn(oc, oc, "DoClick");
			Wire(false);
		}

		/// <summary>
		/// Builds the character creation scene. Every button calls a method on UnitBuilDer, both
		/// sexChangeButton entries call SexChange, and the two confirmation windows start hidden
		/// with their buttons inside.
		/// </summary>
		static void UnitBuildSean()
		{
			made.Clear();
			var cam = MainCamera();
			Sound();
			var ub = Go("UnitBuilDer").AddComponent<UnitBuilDer>();
			ub._camera = ub.mainCamera = cam;
			ub.sexChangeButton = new[] { Btn(ub, ub, "SexChange").gameObject, Btn(ub, ub, "SexChange").gameObject };
			foreach (var m in new[] { "InputName", "FaceBackButton", "FaceNextButton", "HeirBackButton", "HeirNextButton", "HeirBackColorButton", "HeirColorNextButton", "CameraChange", "OKButton" })
				Btn(ub, ub, m);
			ub.yesNoWindow = Go("yesNoWindow", ub.gameObject, false);
			Btn(ub.yesNoWindow, ub, "YesButton");
			Btn(ub.yesNoWindow, ub, "NoButton");
			ub.CharaChangeWindow = Go("CharaChangeWindow", ub.gameObject, false);
			Btn(ub.CharaChangeWindow, ub, "CharaChangeYesButton");
			Wire(false);
		}

		/// <summary>
		/// Builds the battle scene. The final Wire(false) leaves every field set by hand untouched
		/// and links each remaining script field to the first matching script in this scene, such
		/// as the single SettingManerger that AdControoler.setting needs.
		/// </summary>
		static void Dungeon()
		{
			made.Clear();
			var cam = MainCamera();
			var s = Go("Setting").AddComponent<SettingManerger>();
			// GetGold.Awake finds this object through the "Setting" tag, so the tag must be set
			// before any gold object wakes.
			s.tag = "Setting";
			s.ButtonEnableColor = Color.white;
			s.ButtonDisEnableColor = Color.gray;
			s.ButtonActiveColor = Color.yellow;
			s.soundController = Sound();
			s.settingWindow = Win<SettingWindow>("settingWindow");
			s.adControoler = Go("AdControoler").AddComponent<AdControoler>();
			var pool = s.Pool = Go("ObjectPool").AddComponent<ObjectPool>();
			pool.instanceObj1 = P["DamageText"];
			pool.instanceObj2 = pool.instanceObj5 = P["Slash"];
			pool.instanceObj3 = P["Gold"];
			pool.instanceObj4 = pool.instanceObj6 = P["Hit"];
			s.bossEnemyObj = P["Boss"];
			// Needs Register to have set enemies; each array index matches a value in column 0 of
			// the monster table.
			s.enemyObj = Enumerable.Range(0, enemies).Select(i => P["Enemy" + i]).ToArray();
			s.MagicObj = Enumerable.Range(0, 5).Select(i => P["Magic" + i]).ToArray();
			s.counterEff = P["counterEff"];
			s.jumpAttackEff = P["jumpAttackEff"];
			s.guardEff = P["guardEff"];
			s.petSkillAttackEff = P["petSkillAttackEff"];
			s.dropGem = P["dropGem"];
			s.torejyarBoxObj = P["TorejyarBox"];
			s.prestagePowerEff = P["prestagePowerEff"];
			s.UpGreadLabel = P["UpGreadLabel"];

			var gc = Go("GameContorooler").AddComponent<GameContorooler>();
			gc._camera = cam;
			gc.settingWindow = s.settingWindow.gameObject;
			// The setting window's buttons go to two targets: closing goes to GameContorooler, and
			// the toggles go to SettingWindow.
			Btn(gc.settingWindow, gc, "CloseSettingWindow");
			foreach (var m in new[] { "SleepModeButton", "EnemyAttackButton", "LowEffectButton", "BGMButton", "SEButton" }) Btn(gc.settingWindow, s.settingWindow, m);
			// A null parent puts the button at the root of the scene.
			Btn(null, gc, "OpenSettingWindow");

			// the battle screen
			var bc = Go("BattleControoler").AddComponent<BattleControoler>();
			bc.petObj = Pet();
			var bv = Go("BattleView").AddComponent<BattleView>();
			// Both info objects start hidden. The first gets a label and two TweenPosition
			// components; the second gets a scale tween and a sprite.
			bv.getInfomationObj = new[] { Go("getInfomationObj0", bv.gameObject, false), Go("getInfomationObj1", bv.gameObject, false) };
			bv.getInfomationObj[0].AddComponent<UILabel>();
			bv.getInfomationObj[0].AddComponent<TweenPosition>();
			bv.getInfomationObj[0].AddComponent<TweenPosition>();
			bv.getInfomationObj[1].AddComponent<TweenScale>();
			bv.getInfomationObj[1].AddComponent<UISprite>();
			bv.bossApeerBar = Go("bossApeerBar", bv.gameObject).AddComponent<UISlider>();
			bv.bossApperBarLabel = Lbl(bv.bossApeerBar.gameObject, "bossApperBarLabel");
			bv.bossBattleTimeBar = Go("bossBattleTimeBar", bv.gameObject).AddComponent<UISlider>();
			bv.bossBattleTimeBarLabel = Lbl(bv.bossBattleTimeBar.gameObject, "bossBattleTimeBarLabel");
			s.bossHPBar = Go("bossHPBar", bv.bossBattleTimeBar.gameObject).AddComponent<UISlider>();	// shown in boss battles
			s.bossHPBarLabel = Lbl(s.bossHPBar.gameObject, "bossHPBarLabel");
			s.counterChainObj = Go("counterChainObj", s.gameObject, false);
			s.counterChainObj.AddComponent<TweenScale>();
			s.counterChainObj.AddComponent<TweenPosition>();
			s.counterChainLabel = Lbl(s.counterChainObj, "counterChainLabel");
			s.counterChainLabel.gameObject.AddComponent<TweenScale>();

			var auto = Go("autoButton");	// always shown: holds the label PlayerControoler.Start reads
			// This plain UIButton has no handler. The AoutoAttackButton child created below is the
			// one that calls the handler, and it is what s.autoButton holds.
			gc.autoButton = auto.AddComponent<UIButton>();
			Lbl(auto, "autoButtonLabel");
			s.autoButton = Btn(auto, gc, "AoutoAttackButton").gameObject;
			gc.burstButtonObj = Btn(null, gc, "BurstButton");
			gc.BurstButtonLabel = Lbl(gc.burstButtonObj.gameObject, "BurstButtonLabel");
			s.magicButton = Btn(null, gc, "OpenMagicWindow").gameObject;
			// Two hidden buttons share one handler, next to a hidden plain object. EnemyControoler
			// shows element 1 when the boss gauge runs out.
			s.bossBattleButton = new[] { Btn(null, gc, "bossButtoleButton", false).gameObject, Btn(null, gc, "bossButtoleButton", false).gameObject, Go("bossBattleButton2", null, false) };
			gc.SleepBunasButton = Btn(null, gc, "GetSleepBunas", false).gameObject;
			gc.loginBunasButton = Btn(null, gc, "LoginBunasWindowButton", false).gameObject;
			gc.loginBunasWindow = Go("loginBunasWindow", null, false);
			Btn(gc.loginBunasWindow, gc, "LoginBunasGetButton");
			gc.youseiObj = Btn(null, gc, "OpenYouseiButton", false).gameObject;
			gc.youseiObj.AddComponent<TweenScale>();
			gc.reviewWindow = Go("reviewWindow", null, false);
			Btn(gc.reviewWindow, gc, "JumpReviewSite");
			Btn(gc.reviewWindow, gc, "CloseReviewWindow");
			var yw = s.youseiWindow = Go("YouseiWindow").AddComponent<YouseiWindow>();
			yw.youseiWindow = Go("youseiWindow", yw.gameObject, false);
			yw.text = Lbl(yw.youseiWindow, "text");
			Btn(yw.youseiWindow, yw, "ShowAdMoviewButton");
			Btn(yw.youseiWindow, gc, "CloseYouseiButton");
			var tc = s.tyutorealControoler = Go("TyutorealControoler").AddComponent<TyutorealControoler>();
			tc.textWindow = Go("textWindow", tc.gameObject, false);
			tc.TextLabel = Lbl(tc.textWindow, "TextLabel");
			foreach (var m in new[] { "BackButton", "NextButton", "TyutorealTextFinish" }) Btn(tc.textWindow, tc, m);
			s.arratWindow = Win<ArratWindow>("arratWindow");
			Btn(s.arratWindow, s.arratWindow, "CloseWindow");

			// the menu and its windows
			gc.menuOpenButton = Btn(null, gc, "OpenMenuWindow").gameObject;
			var menu = gc.menuWindow = Go("menuWindow", null, false);
			var slide = menu.AddComponent<TweenPosition>();	// slides up from below the screen in the 0.5 s CloseMenuWindow waits
			slide.from = new Vector3(0, -400, 0);
			slide.duration = 0.5f;
			// The array order decides where the badges below attach: element 0 gets skillBage, 1
			// weaponBage, 3 torejyarBoxBage and 5 missionBage, so reordering the array moves the
			// badges.
			gc.menuButton = new[] { "OpenUnitWindow", "OpenWeaponWindow", "OpenPetWindow", "OpenItemGatyaWindow", "OpenPlayerSkillWindow", "OpenMissionWindow", "OpenParkWindow" }
				.Select(m => Btn(menu, gc, m)).ToArray();
			Btn(menu, gc, "CloseMenuWindow");
			s.skillBage = Lbl(gc.menuButton[0].gameObject, "skillBage");
			s.weaponBage = Lbl(gc.menuButton[1].gameObject, "weaponBage");
			gc.torejyarBoxBage = Lbl(gc.menuButton[3].gameObject, "torejyarBoxBage");
			gc.missionBage = Lbl(gc.menuButton[5].gameObject, "missionBage");
			gc.goldWindow = Go("goldWindow");
			gc.gemWindow = Go("gemWindow");
			var sg = Go("ShowGold").AddComponent<ShowGold>();
			sg.getGoldLabel = Lbl(gc.goldWindow, "getGoldLabel");
			sg.fearyPointLabel = Lbl(gc.gemWindow, "fearyPointLabel");
			foreach (var g in new[] { gc.goldWindow, gc.gemWindow }) g.AddComponent<TweenPosition>();
			gc.playerCamera = Go("playerCamera", null, false);
			gc.weaponCamera = Go("weaponCamera", null, false);
			gc.petCamera = Go("petCamera", null, false);
			gc.mainCameraLight = Go("mainCameraLight");

			var ud = Win<UnitDetealWindow>("unitWindow");
			gc.unitWindow = ud.gameObject;
			// Plates go LevelUpPlate (type 0), then one type-1 plate per SkillDatas row except row
			// 2, with ID set to the row, then PreStagePlate (type 2). For example, five rows give
			// six plates.
			var plates = new List<SkillListPlate> { SkillPlate(ud, "LevelUpPlate", 0, 0) };
			for (int i = 0; i < SkillData.SkillDatas.GetLength(0); i++) if (i != 2) plates.Add(SkillPlate(ud, "SkillListPlate" + i, 1, i));
			plates.Add(SkillPlate(ud, "PreStagePlate", 2, 0));
			ud.skillPlate = plates.ToArray();
			Btn(ud, ud, "BuyCountButton");
			// armerSprite holds the four buttons OpenArmer1Window to OpenArmer4Window.
			ud.armerSprite = Enumerable.Range(1, 4).Select(i => Btn(ud, ud, "OpenArmer" + i + "Window")).ToArray();
			Btn(ud, gc, "OpenAddEffectWindow");
			Btn(ud, gc, "CloseUnitWindow");
			var iw = ud.itemWindowControoler = Win<ItemWindowControoler>("itemWindowControoler", ud.gameObject);
			iw.gridObj = Grid(iw);
			iw.generatePlate = P["ItemPlate"];
			Btn(iw, iw, "CloseWindow");
			var ae = Win<AddEffectWindow>("addEffectWindow");
			gc.addEffectWindow = ae.gameObject;
			Btn(ae, gc, "CloseAddEffectWindow");
			var pre = Win<PreStageWindow>("PrestageWindow");
			gc.PrestageWindow = pre.gameObject;
			Btn(pre, pre, "ShowJugeWindow");
			Btn(pre, gc, "ClosePrestageWindow");
			var jb = pre.jugeButtonController = Win<JugeButtonController>("jugeButtonController", pre.gameObject);
			Btn(jb, jb, "YesButton");
			Btn(jb, jb, "NoButton");

			var ww = Win<WeaponWindow>("weaponWindow");
			gc.weaponWindow = ww.gameObject;
			ww.gridObj = Grid(ww);
			// A fixed WeaponListPlate sits inside the grid alongside the plates made from
			// generatePlate.
			Go("WeaponLevelUPSkillPlate", ww.gridObj).AddComponent<WeaponListPlate>();
			ww.generatePlate = P["WeaponListPlate"];
			Btn(ww, ww, "BuyCountButton");
			Btn(ww, gc, "CloseWeaponWindow");

			var pw = Win<PetWindow>("petWindow");
			gc.petWindow = pw.gameObject;
			pw.gridObj = Grid(pw);
			// The pet grid likewise holds one fixed PetListPlate alongside the generated ones.
			pw.levelUpPlate = Go("petLevelUPSkillPlate", pw.gridObj);
			pw.levelUpPlate.AddComponent<PetListPlate>();
			pw.generatePlate = P["PetListPlate"];
			pw.tabButton = new[] { Btn(pw, pw, "Tab1Button"), Btn(pw, pw, "Tab2Button") };
			foreach (var t in pw.tabButton) Lbl(t.gameObject, "Label");
			foreach (var m in new[] { "BuyCountButton", "InputName" }) Btn(pw, pw, m);
			Btn(pw, gc, "ClosePetWindow");

			var ig = Win<ItemGenerateWindow>("itemGatyaWindow");
			gc.itemGatyaWindow = ig.gameObject;
			Btn(ig, ig, "YesButton");
			Btn(ig, ig, "NoButtonm");
			var panel = ig.itemGatyaPanel = Go("itemGatyaPanel", null, false);	// shown while the window itself is hidden
			ig.itemIcon = Go("itemIcon", panel, false).AddComponent<UISprite>();
			ig.itemNameLabel = Lbl(panel, "itemNameLabel");
			ig.koukaLabel = Lbl(panel, "koukaLabel");
			ig.newLabel = Lbl(panel, "newLabel");
			Btn(panel, ig, "OKButton");

			var ps = Win<PlayerSkillWindow>("playerSkillWindow");
			gc.playerSkillWindow = ps.gameObject;
			// One icon per PlayerSuperSkillDatas row, with ID equal to its row.
			for (int i = 0; i < SkillData.PlayerSuperSkillDatas.GetLength(0); i++) Go("PlayerSkillIcon" + i, ps.gameObject).AddComponent<PlayerSkillIcon>().ID = i;
			var pd = Win<PlayerSkillDetealWindow>("skillDetealWindow", ps.gameObject);
			ps.skillDetealWindow = pd.gameObject;
			Btn(pd, pd, "CloseSkillDetealWindow");
			Btn(ps, gc, "ClosePlayerSkillWindow");

			var mc = Win<MagicControoler>("magicWindow");
			gc.magicWindow = mc.gameObject;
			// The MP label and ring sit on the always-shown magic button, not inside the hidden
			// magic window.
			mc.MPlabel = Lbl(s.magicButton, "MPlabel");
			mc.MpRing = Go("MpRing", s.magicButton).AddComponent<UISprite>();
			// Five hidden icons with IDs 0 to 4, the same count as the Magic prefabs.
			mc.magicIcon = Enumerable.Range(0, 5).Select(i =>
			{
				var g = Go("MagicIcon" + i, mc.gameObject, false);
				g.AddComponent<TweenPosition>();
				var m = g.AddComponent<MagicIcon>();
				m.ID = i;
				return m;
			}).ToArray();

			var mw = Win<MissiontWindowControoler>("missionWindow");
			gc.missionWindow = mw.gameObject;
			// One plate per GiftMissionDatas row, while the park window has a fixed 5.
			mw.plateNum = MissionData.GiftMissionDatas.GetLength(0);
			mw.gridObj = Grid(mw);
			mw.generatePlate = P["MissionPlate"];
			Btn(mw, gc, "ClosemissionWindow");
			var pk = Win<ParkWindowControoler>("parkWindow");
			gc.parkWindow = pk.gameObject;
			pk.plateNum = 5;
			pk.gridObj = Grid(pk);
			pk.generatePlate = P["ParkPlate"];
			Btn(pk, gc, "CloseParkWindow");
			// Runs last, so everything set above is kept and only fields still null are created or
			// linked.
			Wire(false);
		}

		/// <summary>
		/// Creates a skill plate under the unit window with the given plate type and ID.
		/// </summary>
		static SkillListPlate SkillPlate(UnitDetealWindow ud, string name, int type, int id)
		{
			var p = Go(name, ud.gameObject).AddComponent<SkillListPlate>();
			p.plateType = type;
			p.ID = id;
			return p;
		}

		// the mini-dragon: its damage lands when its attack tween ends
		static GameObject Pet()
		{
			var g = Go("petObj", null, false);
			g.AddComponent<Animation>();
			g.AddComponent<TweenScale>();
			g.AddComponent<CharacterControoler>();
			var pc = g.AddComponent<PetControoler>();
			pc.normalAttackEff = Go("normalAttackEff", g, false);
			pc.normalAttackTween = pc.normalAttackEff.AddComponent<TweenPosition>();
			// The effect object starts hidden, and the tween hides it again each time the attack
			// tween finishes.
			pc.normalAttackTween.onFinished = pc.HideNormalAttackEff;
			return g;
		}
	}
}
