// Stand-in for the engine's player: starts the game with "Dungeon" and plays it from typed commands
// (tap, swipe, click, type, wait, screen, pause, resume, quit), one a line on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using UnityEngine;

namespace Host
{
	public static class Game
	{
		static readonly Vector2 mid = new Vector2(320, 480);	// the battle field's middle, in screen pixels

		// A new start: fresh engine and static state, the given save file, then the first scene.
		public static void Boot(string prefsPath)
		{
			Engine.Reset();
			foreach (var t in typeof(GlobalParam).Assembly.GetTypes())
			{
				if (t.Name.Contains("<") || t.ContainsGenericParameters) continue;
				foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				if (t.TypeInitializer == null) continue;
				var dm = new DynamicMethod("init", null, System.Type.EmptyTypes, t.Module, true);	// reflection won't rerun a type initializer; IL will
				var il = dm.GetILGenerator();
				il.Emit(OpCodes.Call, t.TypeInitializer);
				il.Emit(OpCodes.Ret);
				((Action)dm.CreateDelegate(typeof(Action)))();
			}
			Environment.SetEnvironmentVariable("TAPBATTLE_PREFS", prefsPath);
			PlayerPrefs.Reload();
			Scenes.Register();
			Engine.LoadScene("Dungeon");
			Engine.Frame();
		}

		public static void Tap()
		{
			Engine.MouseDown(mid);
			Engine.Frame();
			Engine.MouseUp(mid);
			Engine.Frame();
			IT_Gesture.Tap(mid);
			if (Scenes.tapButton != null) Scenes.tapButton.Click();
		}

		// dir: left, right, up or down; 200 pixels from the middle
		public static bool Swipe(string dir)
		{
			int i = Array.IndexOf(new[] { "left", "right", "up", "down" }, dir);
			if (i < 0) return false;
			IT_Gesture.Swipe(mid, new Vector2(mid.x + new[] { -200, 200, 0, 0 }[i], mid.y + new[] { 0, 0, 200, -200 }[i]));
			Engine.Frame();
			return true;
		}

		// Presses the active button of that name; false (and a note) when there is none or it is off.
		public static bool Click(string name)
		{
			var bs = Buttons().Where(b => Name(b) == name).OrderBy(b => b.enabled ? 0 : 1).ToList();
			if (bs.Count == 0 || !bs[0].enabled)
			{
				Engine.Output(bs.Count == 0 ? "no button " + name : "button " + name + " is off");
				return false;
			}
			bs[0].Click();
			Engine.Frame();
			return true;
		}

		public static void Type(string text)
		{
			Engine.FinishKeyboard(text);
			Engine.Frame();
		}

		public static List<UIButton> Buttons()
		{
			return Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<UIButton>()).Where(b => b.onClick != null).ToList();
		}

		public static T Find<T>() where T : Component
		{
			return Engine.SceneObjects().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
		}

		// A button is named after its handler; a plate's button gets the plate in front, e.g. "SkillListPlate3.DoButton".
		public static string Name(UIButton b)
		{
			var t = b.onClick.Target as MonoBehaviour;
			string plate = t == null ? null : Plate(t);
			return plate == null ? b.onClick.Method.Name : plate + "." + b.onClick.Method.Name;
		}
		static string Plate(MonoBehaviour t)
		{
			var ty = t.GetType();
			var id = ty.GetField("ID") ?? ty.GetField("itemID");
			var pt = ty.GetField("plateType");
			if (id == null) return null;
			return pt != null && (int)pt.GetValue(t) != 1 ? t.name : ty.Name + id.GetValue(t);
		}

		public static string Screen()
		{
			var sb = new StringBuilder("scene " + Engine.SceneName + "\n");
			foreach (var g in Engine.SceneObjects().Where(g => g.activeInHierarchy))
			{
				foreach (var l in g.GetComponents<UILabel>()) if (l.enabled && l.text != "") sb.Append("label " + Where(g) + ": " + l.text.Replace("\n", " / ") + "\n");
				foreach (var l in g.GetComponents<TextMesh>()) if (l.text != "") sb.Append("text " + g.name + ": " + l.text + "\n");
				foreach (var b in g.GetComponents<UIButton>()) if (b.onClick != null) sb.Append("button " + Name(b) + (b.enabled ? " on" : " off") + "\n");
			}
			var s = Find<SettingManerger>();
			if (s != null)
				for (int i = 0; i < s.enemyControoler.Length; i++)
				{
					var e = s.enemyControoler[i];
					if (e == null) continue;
					sb.Append("enemy " + i + " " + e.name + " HP " + e.HP.ToString("0") + "/" + e.MaxHP.ToString("0"));
					if (e.attackSign[0].activeSelf) sb.Append(" red");
					if (e.attackSign[1].activeSelf) sb.Append(" blue");
					sb.Append(e.stanbyFlg ? "\n" : " (appearing)\n");
				}
			return sb.ToString();
		}
		// a label's place: its plate, else its parent
		static string Where(GameObject g)
		{
			for (var t = g.transform.parent; t != null; t = t.parent)
				foreach (var m in t.GetComponents<MonoBehaviour>()) { var p = Plate(m); if (p != null) return p + "/" + g.name; }
			return g.transform.parent == null ? g.name : g.transform.parent.name + "/" + g.name;
		}

		// One typed command; false for quit.
		public static bool Command(string line)
		{
			var w = line.Trim().Split(new[] { ' ' }, 2);
			string arg = w.Length > 1 ? w[1] : "";
			float sec;
			switch (w[0])
			{
				case "": break;
				case "tap": Tap(); break;
				case "swipe": if (!Swipe(arg)) Engine.Output("swipe left|right|up|down"); break;
				case "click": Click(arg); break;
				case "type": Type(arg); break;
				case "wait":
					if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out sec)) Engine.Run(sec);
					else Engine.Output("wait SECONDS");
					break;
				case "screen": Engine.Output(Screen()); break;
				case "pause": Engine.Pause(true); break;
				case "resume": Engine.Pause(false); break;
				case "quit": return false;
				default: Engine.Output("unknown command " + w[0]); break;
			}
			return true;
		}
	}

	static class Program
	{
		static void Main()
		{
			Game.Boot(Environment.GetEnvironmentVariable("TAPBATTLE_PREFS") ?? "playerprefs.txt");
			string line;
			while ((line = Console.ReadLine()) != null && Game.Command(line)) { }
		}
	}
}
