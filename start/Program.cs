// Plays the Unity player's part: loads the first scene, plays frames, and takes the phone's taps as
// typed commands, one a line, until Application.Quit or the end of the input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	static readonly Assembly Scripts = typeof(MenuMain).Assembly;

	public static void Main() {
		// With the invariant culture, floats print and parse with a dot, so 0.15 shows as "0.15"
		// in Show and in weapon info text.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Host.Reset("PlayerPrefs.prefs");
		Game.Register();
		Application.LoadLevel("AdLoader");
		// the splash screens pass before the first tap
		Host.Play(0.5f);
		string line;
		// The loop ends on Application.Quit or at the end of input. Blank lines are skipped
		// without playing a frame.
		while (!Host.quit && (line = Console.ReadLine()) != null) {
			if (line.Trim().Length == 0) continue;
			try {
				// Split(' ') keeps empty entries, so a doubled space shifts the later words.
				if (!Run(line.Trim().Split(' '), line.Trim())) Console.WriteLine("Not understood: " + line);
			} catch (Exception e) {
				// Reflection calls wrap a script's exception, so the inner message is printed when
				// there is one.
				Console.WriteLine("Failed: " + (e.InnerException ?? e).Message);
			}
			// One frame follows every non-blank command, even one that failed or was not
			// understood, so queued Photon callbacks and Updates run.
			if (!Host.quit) Host.Frame();
		}
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static bool Run(string[] w, string line) {
		// rest keeps all spaces after the first word, so "keyboard Red Baron" finishes the
		// keyboard with "Red Baron".
		string rest = w.Length > 1 ? line.Substring(line.IndexOf(' ') + 1) : "";
		switch (w[0]) {
			case "tap": return Tap(w);
			case "type": return Type(w, line);
			case "wait": Host.Play(Num(w[1])); return true;
			case "key": Host.HoldKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); return true;
			case "stick": Host.Stick(Num(w[1]), Num(w[2])); return true;
			case "drag": Host.Drag(Num(w[1])); return true;
			case "press": Host.Press(w[1]); return true;
			case "keyboard": Host.FinishKeyboard(rest); return true;
			case "show": Show(); return true;
			case "room": PhotonServer.AddRoom(w[1], int.Parse(w[2]), w.Skip(3).ToArray()); return true;
			case "join": PhotonServer.Enter(w[1]); return true;
			case "leave": PhotonServer.Leave(w[1]); return true;
			// The words are owner, prefab, x and z; the mech stands at y 0 with no rotation.
			case "enemy": PhotonServer.Instantiate(w[1], w[2], new Vector3(Num(w[3]), 0, Num(w[4])), Quaternion.identity); return true;
			case "hit":
				// that player's shot lands on our cockpit, legs or the weapon on a mount, as their weapon would through the RPC
				MechController mech = Camera.main.GetComponent<UserCam>().targetMech;
				// With no fourth word the cockpit is hit, with "legs" the legs, and otherwise the
				// armour of the weapon on the named mount. "hit Bob 10 Mount_Weapon_L" deals 10 to
				// the left arm weapon, credited to Bob. An unknown mount throws in First, which
				// Main reports as Failed.
				DamageHandler part = w.Length < 4 ? mech.damageCockpit : w[3] == "legs" ? mech.damageLegs
					: mech.GetComponentsInChildren<MechWeaponMount>().First(m => m.mountName == w[3]).mountedWeapon.GetComponentInChildren<DamageHandler>();
				part.TakeDamage(int.Parse(w[2]), w[1]);
				return true;
			case "server": PhotonServer.SetOnline(w[1] == "on"); return true;
		}
		return false;
	}

	// the n-th active object of that script type
	static Component Target(string typeName, int n) {
		System.Type type = Scripts.GetType(typeName) ?? typeof(Host).Assembly.GetType(typeName);
		// n counts from 1, so n = 1 is index 0 of the found objects.
		return (Component)UnityEngine.Object.FindObjectsOfType(type)[n - 1];
	}

	// tap Type.Method [arg] [n]: what the button's listener would call
	static bool Tap(string[] w) {
		string[] tm = w[1].Split('.');
		Component target = Target(tm[0], 1);
		// Overloads are not told apart; the first method of that name is used.
		MethodInfo method = target.GetType().GetMethods().First(m => m.Name == tm[1]);
		object[] args = new object[method.GetParameters().Length];
		int next = 2;
		// Only a one-parameter method reads an argument, as an int when it parses and otherwise as
		// a string. Longer parameter lists get nulls, which Invoke turns into default values for
		// value types. The word after the argument, or straight after the name for no parameters,
		// picks the n-th object.
		if (args.Length == 1) {
			int i;
			args[0] = int.TryParse(w[next], out i) ? (object)i : w[next];
			next++;
		}
		if (w.Length > next) target = Target(tm[0], int.Parse(w[next]));
		method.Invoke(target, args);
		return true;
	}

	// type Type.field value [n]: text into an InputField, a number into a Slider, on/off into a Toggle
	static bool Type(string[] w, string line) {
		string[] tf = w[1].Split('.');
		Component script = Target(tf[0], 1);
		FieldInfo field = script.GetType().GetField(tf[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		// Text for an InputField may hold spaces, so for it the fourth word is never read as an
		// object index.
		if (field.FieldType != typeof(InputField) && w.Length > 3) script = Target(tf[0], int.Parse(w[3]));
		object control = field.GetValue(script);
		if (control is InputField) {
			// Splitting into at most 3 keeps the text whole: "type MenuMain.inputPlayerName Red
			// Baron" sets "Red Baron". A missing value clears the field.
			string[] parts = line.Split(new[] { ' ' }, 3);
			((InputField)control).text = parts.Length > 2 ? parts[2] : "";
		} else if (control is Slider) {
			((Slider)control).value = Num(w[2]);
		} else if (control is Toggle) {
			((Toggle)control).isOn = w[2] == "on";
		} else {
			return false;
		}
		return true;
	}

	// what the screen shows, as text
	static void Show() {
		Console.WriteLine("level: " + Host.level);
		// Only enabled Text components are listed, and line breaks are shown as " | " so each
		// stays on one line.
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled)) Console.WriteLine("  " + t.name + ": " + t.text.TrimEnd('\n').Replace("\n", " | "));
		foreach (InputField f in UnityEngine.Object.FindObjectsOfType<InputField>()) Console.WriteLine("  " + f.name + ": [" + f.text + "]");
		foreach (Toggle t in UnityEngine.Object.FindObjectsOfType<Toggle>()) Console.WriteLine("  " + t.name + ": " + (t.isOn ? "on" : "off"));
		foreach (Slider s in UnityEngine.Object.FindObjectsOfType<Slider>()) Console.WriteLine("  " + s.name + ": " + s.value.ToString("0.##"));
		foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>()) Console.WriteLine("  " + b.name + (b.interactable ? "" : " (greyed)"));
		foreach (string d in Host.drawn) Console.WriteLine("  GUI: " + d);
		foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>()) Console.WriteLine("  " + t.name + ": " + t.text);
		// IsAlive(false) checks each system without its children, so only running effects are
		// listed.
		foreach (ParticleSystem p in UnityEngine.Object.FindObjectsOfType<ParticleSystem>().Where(p => p.IsAlive(false))) Console.WriteLine("  particles " + p.name + " at " + p.transform.position);
		foreach (Light l in UnityEngine.Object.FindObjectsOfType<Light>()) Console.WriteLine("  light " + l.name + " at " + l.transform.position + ": " + (l.enabled ? "on" : "off"));
		if (Camera.main != null) Console.WriteLine("  camera at " + Camera.main.transform.position);
		foreach (MechController m in UnityEngine.Object.FindObjectsOfType<MechController>().Where(m => m.enabled)) {
			// A view with no owner is named by its object instead.
			string pilot = m.photonView.owner == null ? m.name : m.photonView.owner.name;
			Console.WriteLine("  mech " + m.displayName + " of " + pilot + " at " + m.transform.position + ", cockpit " + m.damageCockpit.currentHealth + "/" + m.damageCockpit.StartHealth);
		}
	}
}
