// The game's scenes and prefabs, built in code in their plainest working form, as the Unity editor
// would hand them to the scripts. Art and sound are blank placeholders.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every name handed to Host.RegisterPrefab below is a name that the builders here or the scripts
/// pass to Resources.Load, such as "Bullet", "Rocket", "Shell", the weapon and mech names and
/// "ServerListItem". Host.RegisterScene ties each level name to the method that builds that level.
/// </summary>
public static class Game {
	/// <summary>
	/// These are the choices for the two arm mounts (Mount indices 0 and 1), so an arm can also
	/// carry the rocket pod. All four mech classes share this one array instance.
	/// </summary>
	static readonly string[] ArmWeapons = { "Weapon_cannon_lvl1", "Weapon_cannon_lvl2", "Weapon_rockets_lvl1" };
	/// <summary>
	/// Only the rocket mounts that a class has (index below its mounts count) get this list.
	/// </summary>
	static readonly string[] RocketWeapons = { "Weapon_rockets_lvl1" };

	// registers the prefabs and the scenes in the build's order
	public static void Register() {
		// The trail and the Impact child are in place before Bullet is added, so anything Bullet
		// looks up on itself or its children when it is added already exists.
		Host.RegisterPrefab("Bullet", () => {
			GameObject go = Obj("Bullet", null);
			go.AddComponent<TrailRenderer>();
			Obj("Impact", go).AddComponent<ParticleSystem>();
			go.AddComponent<Bullet>();
			return go;
		});
		Host.RegisterPrefab("Rocket", () => {
			GameObject go = Obj("Rocket", null);
			go.AddComponent<TrailRenderer>();
			go.AddComponent<Rocket>();
			return go;
		});
		Host.RegisterPrefab("Shell", () => {
			GameObject go = Obj("Shell", null);
			go.AddComponent<Renderer>();
			go.AddComponent<Shell>();
			return go;
		});
		// A foreach variable is fresh on each pass in C#, so each lambda builds the effect named
		// in its own pass and not the last one.
		foreach (string effect in new[] { "MechExplosion", "WeaponExplosion", "Fire", "Smoke" }) {
			Host.RegisterPrefab(effect, () => { GameObject go = Obj(effect, null); go.AddComponent<ParticleSystem>(); return go; });
		}
		// The arguments are price, damage, rounds, interval, reload, range and rocket flag. For
		// the Cannon, MechWeapon.Fire spaces shots 0.2 s apart, so 20 rounds go from 0 s to 3.8 s
		// and deal 5 * 20 = 100 per magazine, followed by a 3 s reload.
		Weapon("Weapon_cannon_lvl1", "Cannon", 0, 5, 20, 0.2f, 3, 100, false);
		Weapon("Weapon_cannon_lvl2", "Heavy Cannon", 40, 8, 30, 0.15f, 3, 120, false);
		// The Rocket Pod gives 4 * 25 = 100 per magazine: the last shot comes at 1.5 s and is
		// followed by a 5 s reload.
		Weapon("Weapon_rockets_lvl1", "Rocket Pod", 80, 25, 4, 0.5f, 5, 150, true);
		// The last argument is the count of mounts that take weapons. With 2 only the arm mounts
		// are armed, 3 adds Mount_Rockets_L and 4 adds both rocket mounts.
		Mech("Mech_Light", "Scout", "Light and quick, two arm cannons.", 100, 80, 1f, 2);
		Mech("Mech_Medium", "Warrior", "Balanced, with one rocket pod.", 150, 120, 0.8f, 3);
		Mech("Mech_Heavy", "Titan", "Slow and tough, two rocket pods.", 200, 160, 0.6f, 4);
		Host.RegisterPrefab("ServerListItem", () => {
			GameObject go = Obj("ServerListItem", null);
			ServerListItem item = go.AddComponent<ServerListItem>();
			item.txtMap = Label("Map", go);
			item.txtPlayers = Label("Players", go);
			item.txtName = Label("Name", go);
			item.btnJoin = Obj("Join", go).AddComponent<Button>();
			return go;
		});

		Host.RegisterScene("AdLoader", () => Obj("AdLoader", null).AddComponent<AdLoader>());
		Host.RegisterScene("Splash", () => {
			// the splash starts the ads and moves on
			AdXXX.Init();
			Application.LoadLevel("Menu");
		});
		Host.RegisterScene("Menu", Menu);
		Host.RegisterScene("Lobby", Lobby);
		Host.RegisterScene("dm_City", City);
	}

	/// <summary>
	/// The child is parented with worldPositionStays false, so it sits at the parent's origin.
	/// Activation is set last, so a hidden panel or flash is built inactive and any component added
	/// to it afterwards starts on an inactive object.
	/// </summary>
	static GameObject Obj(string name, GameObject parent, bool active = true) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// The position is set after parenting, so it is relative to the parent, or world space when
	/// parent is null, as for Ground and the camera.
	/// </summary>
	static GameObject Obj(string name, GameObject parent, Vector3 local) {
		GameObject go = Obj(name, parent);
		go.transform.localPosition = local;
		return go;
	}

	static Text Label(string name, GameObject parent) { return Obj(name, parent).AddComponent<Text>(); }
	static InputField Field(string name, GameObject parent) { return Obj(name, parent).AddComponent<InputField>(); }
	static Slider Bar(string name, GameObject parent) { return Obj(name, parent).AddComponent<Slider>(); }

	/// <summary>
	/// Only buttons get an Image, assigned to b.image as their graphic; the other helpers add the
	/// bare control.
	/// </summary>
	static Button Press(string name, GameObject parent) {
		GameObject go = Obj(name, parent);
		Button b = go.AddComponent<Button>();
		b.image = go.AddComponent<Image>();
		return b;
	}

	static void Menu() {
		GameObject go = Obj("MainMenu", null);
		// The quit panel starts hidden and sits beside the menu panel under MainMenu.
		GameObject panel = Obj("MenuPanel", go), quit = Obj("QuitPanel", go, false);
		Label("QuitQuestion", quit).text = "Quit the game?";
		MenuMain menu = go.AddComponent<MenuMain>();
		menu.panelMenu = panel;
		menu.panelQuit = quit;
		menu.inputPlayerName = Field("PlayerName", panel);
		menu.btnRate = Press("RateButton", panel);
		// The analytics object goes at the scene root, not under MainMenu.
		menu.googleAn = Obj("GoogleAnalytics", null).AddComponent<GoogleAnalyticsV3>();
	}

	static void Lobby() {
		GameObject go = Obj("Lobby", null);
		MenuLobby lobby = go.AddComponent<MenuLobby>();
		lobby.txtStatus = Label("Status", go);
		// The lobby copies rows from the ServerListItem prefab registered above.
		lobby.itemPrefab = Resources.Load<GameObject>("ServerListItem");
		lobby.listContent = Obj("List", go);
		lobby.inputPrivateName = Field("PrivateName", go);
		lobby.inputCreateName = Field("CreateName", go);
		lobby.togglePrivate = Obj("Private", go).AddComponent<Toggle>();
		lobby.sliderPlayerMax = Bar("PlayerMax", go);
		SliderWithValue label = go.AddComponent<SliderWithValue>();
		label.slider = lobby.sliderPlayerMax;
		label.textValue = Label("PlayerMaxValue", go);
		// The slider's value is not passed on; SliderWithValue is handed the change and has its
		// own slider reference.
		lobby.sliderPlayerMax.onValueChanged.AddListener(v => label.OnValueChanged());
		lobby.buttons = new[] { Press("CreateButton", go).gameObject, Press("JoinPrivateButton", go).gameObject };
	}

	/// <summary>
	/// Index order matters: Mech uses i to place each mount and to choose its weapon list, and City
	/// makes one fire button per entry.
	/// </summary>
	static readonly string[] Mounts = { "Mount_Weapon_L", "Mount_Weapon_R", "Mount_Rockets_L", "Mount_Rockets_R" };

	static void City() {
		GoogleAnalyticsV3 analytics = Obj("GoogleAnalytics", null).AddComponent<GoogleAnalyticsV3>();
		// The ground is 1 unit tall and centred at y -0.5, so its top face lies at y 0, where the
		// spawn points stand.
		Obj("Ground", null, new Vector3(0, -0.5f, 0)).AddComponent<Collider>().size = new Vector3(2000, 1, 2000);

		// the HUD and the fire buttons, hidden until a mech is chosen
		GameObject panel = Obj("PanelGame", null, false);
		foreach (string mount in Mounts) {
			// Substring(5) cuts off "Mount", so "Mount_Weapon_L" becomes "Fire_Weapon_L", and the
			// children become "Fire_Weapon_LBar", "Fire_Weapon_LName" and so on. mountName keeps
			// the full name that MechWeaponController.SetMountWeapon matches.
			GameObject go = Obj("Fire" + mount.Substring(5), panel);
			GameObject bar = Obj(go.name + "Bar", go);
			go.AddComponent<Toggle>();
			WeaponFireButton button = go.AddComponent<WeaponFireButton>();
			button.mountName = mount;
			button.textName = Label(go.name + "Name", bar);
			button.rounds = Bar(go.name + "Rounds", bar);
			// The rounds slider draws with the bar's own Image, while the fill image is a separate
			// child.
			button.rounds.image = bar.AddComponent<Image>();
			button.fillImg = Obj(go.name + "Fill", bar).AddComponent<Image>();
		}

		GameObject cam = Obj("Main Camera", null, new Vector3(250.7f, 63, 95));
		cam.AddComponent<Camera>();
		UserCam userCam = cam.AddComponent<UserCam>();
		userCam.crosshair = new Texture { name = "Crosshair" };
		userCam.health = Bar("Health", panel);
		userCam.healthLegs = Bar("HealthLegs", panel);
		userCam.healthEnemy = Bar("HealthEnemy", panel);
		userCam.txtScore = Label("Score", panel);
		userCam.txtRank = Label("Rank", panel);
		userCam.txtEnemyRange = Label("EnemyRange", panel);
		userCam.arrowImage = Obj("EnemyArrow", panel).AddComponent<RawImage>();
		userCam.txtAlone = Label("Alone", panel);
		userCam.txtAlone.text = "You are alone in this room";
		Logic logic = cam.AddComponent<Logic>();
		logic.panelGame = panel;
		logic.crosshair = new Texture2D();
		// Chat and event texts are created at the scene root, outside the hidden HUD panel.
		logic.txtChat = Label("Chat", null);
		logic.txtEvent = Label("Events", null);
		// ID 1 is below the ID * 1000 + n range that PhotonNetwork hands out to players with
		// positive IDs.
		cam.AddComponent<PhotonView>().viewID = 1;

		GameObject classMenu = Obj("MechClassMenu", null);
		MenuMechClass mechClass = classMenu.AddComponent<MenuMechClass>();
		mechClass.descText = Label("ClassInfo", classMenu);
		// These prefab names match the three Mech registrations.
		mechClass.mechClassInfo = new[] { new MechClassInfo { prefabName = "Mech_Light" }, new MechClassInfo { prefabName = "Mech_Medium" }, new MechClassInfo { prefabName = "Mech_Heavy" } };
		mechClass.googleAn = analytics;

		GameObject modMenu = Obj("MechModMenu", null);
		MenuMechMod mechMod = modMenu.AddComponent<MenuMechMod>();
		mechMod.panelGame = panel;
		mechMod.buttonWepLeft = Press("WeaponLeft", modMenu);
		mechMod.buttonWepRight = Press("WeaponRight", modMenu);
		mechMod.buttonWepShLeft = Press("RocketsLeft", modMenu);
		mechMod.buttonWepShRight = Press("RocketsRight", modMenu);
		mechMod.textCredits = Label("Credits", modMenu);
		mechMod.buyText = Label("BuyText", Press("BuyButton", modMenu).gameObject);
		mechMod.descText = Label("WeaponInfo", modMenu);
		mechMod.clipAttach = new AudioClip();
		// The class menu and Logic share the one mod menu instance.
		mechClass.menuMechMod = logic.menuMechMod = mechMod;
		logic.menuMechClass = mechClass;

		// The stub TouchController finds zones by this name through GetZone.
		Obj("TouchController", null).AddComponent<TouchController>().touchZones = new[] { new TouchZone { name = "SCREEN" } };
		GameObject spawns = Obj("SpawnManager", null);
		spawns.AddComponent<SpawnManager>();
		// The spawn points come out as (0,0,0), (40,0,0), (0,0,40) and (40,0,40): i % 2 picks the
		// x step and integer i / 2 picks the z step.
		for (int i = 0; i < 4; i++) Obj("Spawn" + i, spawns, new Vector3(i % 2 * 40, 0, i / 2 * 40)).AddComponent<SpawnLocation>();

		EffectHelper effects = Obj("EffectHelper", null).AddComponent<EffectHelper>();
		// These are the four effect prefabs registered in the loop in Register.
		effects.prefabMechExplosion = Resources.Load<GameObject>("MechExplosion");
		effects.prefabWeaponExplosion = Resources.Load<GameObject>("WeaponExplosion");
		effects.prefabFire = Resources.Load<GameObject>("Fire");
		effects.prefabSmoke = Resources.Load<GameObject>("Smoke");
		effects.impactClip = new AudioClip();
		effects.explosionClip = new AudioClip();
	}

	// a mech class: the heavier, the more hitpoints and the less speed
	static void Mech(string name, string displayName, string description, int hitpoints, int legs, float speed, int mounts) {
		Host.RegisterPrefab(name, () => {
			GameObject go = Obj(name, null);
			go.AddComponent<Rigidbody>();
			go.AddComponent<Animator>();
			go.AddComponent<AudioSource>();
			go.AddComponent<PhotonView>();
			MechController mech = go.AddComponent<MechController>();
			go.AddComponent<UserInput>();
			go.AddComponent<MechWeaponController>();
			mech.displayName = displayName;
			mech.description = description;
			mech.SpeedFactor = speed;
			mech.moveClip = new AudioClip();
			mech.jumpClip = new AudioClip();
			mech.upperMech = Obj("Upper", go, new Vector3(0, 4, 0));
			// The cockpit's health is the class's hitpoints and the legs' health comes from the
			// legs argument: 100 and 80 for the Scout.
			mech.damageCockpit = Part(mech.upperMech, new Vector3(4, 2, 4), hitpoints, DamageHandler.ComponentType.Cockpit);
			mech.lowerMech = Obj("Legs", go, new Vector3(0, 1.5f, 0));
			mech.damageLegs = Part(mech.lowerMech, new Vector3(3, 2, 3), legs, DamageHandler.ComponentType.Legs);
			// all four mounts; the ones the class lacks take no weapon
			for (int i = 0; i < 4; i++) {
				// x is i % 2 * 6 - 3, which gives -3 for the left (even) mounts and 3 for the
				// right ones. y is the integer i / 2 times 1.5, which gives 0 for the arms and 1.5
				// for the rockets. Mount_Rockets_R thus sits at (3, 1.5, 0) on Upper.
				MechWeaponMount mount = Obj(Mounts[i], mech.upperMech, new Vector3(i % 2 * 6 - 3, i / 2 * 1.5f, 0)).AddComponent<MechWeaponMount>();
				mount.mountName = Mounts[i];
				// An empty list marks a mount the class lacks, so NumberOfMounts does not count
				// it.
				mount.mountableWeapons = i < 2 ? ArmWeapons : i < mounts ? RocketWeapons : new string[0];
			}
			GameObject display = Obj("Display", go, new Vector3(0, 7, 0));
			MechDisplay md = display.AddComponent<MechDisplay>();
			md.border = Obj("Border", display).AddComponent<TextMesh>();
			md.dist = Obj("Distance", display).AddComponent<TextMesh>();
			md.playerName = Obj("PlayerName", display).AddComponent<TextMesh>();
			return go;
		});
	}

	// a collider with the part's health and its view
	static DamageHandler Part(GameObject go, Vector3 size, int health, DamageHandler.ComponentType type) {
		// Each part gets its own PhotonView. When a mech is spawned, SetViews walks the children
		// and gives every such view its own ID.
		go.AddComponent<Collider>().size = size;
		DamageHandler dh = go.AddComponent<DamageHandler>();
		dh.StartHealth = health;
		dh.type = type;
		go.AddComponent<PhotonView>();
		return dh;
	}

	/// <summary>
	/// Exactly one of rocketPrefab and bulletPrefab is set. MechWeapon.Fire takes the rocket branch
	/// whenever rocketPrefab is set.
	/// </summary>
	static void Weapon(string name, string displayName, int price, int damage, int rounds, float interval, float reload, float range, bool rockets) {
		Host.RegisterPrefab(name, () => {
			GameObject go = Obj(name, null);
			go.AddComponent<PhotonView>();
			MechWeapon w = go.AddComponent<MechWeapon>();
			w.displayName = displayName;
			w.BuyPrice = price;
			w.damage = damage;
			w.rounds = rounds;
			w.fireInterval = interval;
			w.reloadTime = reload;
			w.range = range;
			if (rockets) w.rocketPrefab = Resources.Load<GameObject>("Rocket");
			else w.bulletPrefab = Resources.Load<GameObject>("Bullet");
			// This armour is the DamageHandler that MechWeapon.IsAlive reads and that Program's
			// hit command finds under a mount's weapon.
			Part(Obj("Armor", go), new Vector3(1, 1, 2), 50, DamageHandler.ComponentType.Weapon);
			// The flash is built inactive, so nothing shows until MechWeapon.Fire switches it on.
			w.muzzleFlash = Obj("MuzzleFlash", go, false);
			w.muzzleFlash.transform.localPosition = new Vector3(0, 0, 1.5f);
			w.muzzleFlash.AddComponent<ParticleSystem>();
			w.muzzleFlash.AddComponent<Light>();
			w.muzzleFlash.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
			w.muzzleFlash.AddComponent<WFX_LightFlicker>();
			// Only cannons get an ejector; MechWeapon calls EjectShell only in the bullet branch,
			// so rocket pods never need one.
			if (!rockets) Obj("ShellEjector", go).AddComponent<ShellEjector>().shellPrefab = Resources.Load<GameObject>("Shell");
			return go;
		});
	}
}
