// Firing, damage and death, and the rules they rest on.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CombatTests : Play {
	/// <summary>
	/// First throws if no fire button carries that mount name, so a missing mount fails the test at
	/// once.
	/// </summary>
	static WeaponFireButton Button(string mount) { return Object.FindObjectsOfType<WeaponFireButton>().First(b => b.mountName == mount); }
	/// <summary>
	/// Setting the toggle's isOn stands for holding the on-screen button, and it stays held until
	/// set false.
	/// </summary>
	static void Hold(string mount, bool on) { Button(mount).GetComponent<Toggle>().isOn = on; }
	static MechWeapon Gun(MechController m, string mount) { return m.GetComponentsInChildren<MechWeaponMount>().First(x => x.mountName == mount).mountedWeapon; }

	// plays frames until the weapon has fired n rounds of its magazine, for at most 10 s
	static void Shots(MechWeapon w, int n) {
		// The fired count is the magazine size minus the rounds left, so n counts from a full
		// magazine rather than from this call: Shots(w, 1) then Shots(w, 15) waits for 14 more
		// rounds. The count starts again after a reload refills the magazine.
		for (int frame = 0; w.rounds - w.GetRemainingBullets() < n; frame++) {
			Assert.True(frame < 600, "the weapon stopped firing");
			Host.Frame();
		}
	}

	[Fact]
	public void HoldingFireShootsTracersAtTheTarget() {
		Spawn();
		MechController bob = Enemy("Bob", 40, 80);
		Host.Frame();
		Hold("Mount_Weapon_L", true);
		Host.Play(0.9f);
		Assert.Equal(75, bob.damageCockpit.currentHealth);	// 5 shots of 5
		// Five hits earn 40 credits, that is 8 a hit.
		Assert.Equal(40, PlayerStats.GetCredits());
		// One ejected shell for each of the five shots.
		Assert.Equal(5, Object.FindObjectsOfType<Shell>().Length);
		// Bob stands at z 80, so a tracer past z 77 with a live particle effect has flown nearly
		// the whole 40 units to him.
		Assert.Contains(Object.FindObjectsOfType<Bullet>(), b => b.transform.position.z > 77 && b.GetComponentInChildren<ParticleSystem>().IsAlive(true));
	}

	[Fact]
	public void DestroyedCockpitKillsAndReturnsToTheClassScreen() {
		MechController me = Spawn();
		// 100 damage is the cockpit's full health, and Bob is credited with the kill.
		me.damageCockpit.TakeDamage(100, "Bob");
		Host.Frame();
		// The newest report heads the log; the player shows as Pilot because no PlayerName was
		// set.
		Assert.StartsWith("<color=red>Bob</color> destroyed <color=\"red\">Pilot</color>\n", Find<Logic>().txtEvent.text);
		Assert.Equal(LayerMask.NameToLayer("DeadMech"), me.gameObject.layer);
		Host.Play(3.3f);
		Assert.True(Find<MenuMechClass>() != null && !Find<Logic>().panelGame.activeSelf);
		Host.Play(5);
		// The check uses == rather than Assert.Null because a destroyed Unity object is still a
		// reference and only compares equal to null.
		Assert.True(me == null);
	}

	[Fact]
	public void Weapon_MagazineEmptiesThenReloadsOnAYellowBar() {
		MechWeapon gun = Gun(Spawn(), "Mount_Weapon_L");
		WeaponFireButton button = Button("Mount_Weapon_L");
		Color normal = button.fillImg.color;
		Hold("Mount_Weapon_L", true);
		// 20 rounds empty the magazine, which starts the reload.
		Shots(gun, 20);
		float start = gun.GetReloadTimeInPercent();
		Host.Play(1.5f);
		Assert.Equal(0, gun.GetRemainingBullets());
		// Half the reload passes in 1.5 s, so a full reload takes about 3 s; the further 1.6 s
		// below brings the total to 3.1 s, enough to refill all 20 rounds.
		Assert.InRange(gun.GetReloadTimeInPercent(), start + 0.45f, start + 0.55f);
		Assert.Equal(gun.GetReloadTimeInPercent(), button.rounds.value);
		// Color(1, 0.92, 0.016) is Unity's Color.yellow, with the button's own alpha kept.
		Assert.Equal(new Color(1, 0.92f, 0.016f, normal.a), button.fillImg.color);
		// The button is released so that no new magazine is fired once the reload ends.
		Hold("Mount_Weapon_L", false);
		Host.Play(1.6f);
		Assert.Equal(20, gun.GetRemainingBullets());
		Assert.Equal(normal, button.fillImg.color);
	}

	[Fact]
	public void Weapon_ShotThroughItsOwnMechHitsOnlyTheEnemy() {
		MechController me = Spawn();
		// to the right: the left cannon's ray crosses our cockpit and right cannon first
		MechController bob = Enemy("Bob", 80, 40);
		Host.Frame();
		Hold("Mount_Weapon_L", true);
		Host.Frame();
		// One frame gives one shot: Bob loses 5, while our cockpit keeps 100 and our right cannon
		// keeps 50.
		Assert.Equal(95, bob.damageCockpit.currentHealth);
		Assert.Equal(100, me.damageCockpit.currentHealth);
		Assert.Equal(50, Gun(me, "Mount_Weapon_R").GetComponentInChildren<DamageHandler>().currentHealth);
	}

	[Fact]
	public void Rocket_ExplodesOnContactDamagingAllAroundForEightCredits() {
		// The remembered loadout puts the level-1 rocket pod on the left rocket mount before the
		// heavy class is chosen.
		PlayerPrefs.SetString("last_mount_Mount_Rockets_L", "Weapon_rockets_lvl1");
		City();
		Find<MenuMechClass>().ShowHeavyClass();
		Find<MenuMechClass>().Select();
		Find<MenuMechMod>().Select();
		Host.Frame();
		// Carl stands 6 units to Bob's side, both 40 units ahead of the player at z 40.
		MechController bob = Enemy("Bob", 40, 80), carl = Enemy("Carl", 46, 80);
		Host.Frame();
		// Holding for a single frame launches a single rocket.
		Hold("Mount_Rockets_L", true);
		Host.Frame();
		Hold("Mount_Rockets_L", false);
		Host.Play(0.2f);
		// From z 40 the rocket reaches 40 + 75 × 0.2 = 55.
		Assert.InRange(Find<Rocket>().transform.position.z, 54.5f, 55.5f);	// 75 units a second
		Host.Play(0.8f);
		// The blast takes 25 from each part: Bob's cockpit goes from 100 to 75 and his legs from
		// 80 to 55, and Carl, 6 units off, also drops to 75.
		Assert.Equal(new float[] { 75, 55, 75 }, new[] { bob.damageCockpit.currentHealth, bob.damageLegs.currentHealth, carl.damageCockpit.currentHealth });
		Assert.Equal(8, PlayerStats.GetCredits());
		Assert.Null(Find<Rocket>());
	}

	[Fact]
	public void DamageHandler_ReportsADestroyedPartOnceWithNamesShownLiterally() {
		// The tag in the name must show literally in the report.
		PlayerPrefs.SetString("PlayerName", "<i>me");
		MechController me = Spawn();
		Text events = Find<Logic>().txtEvent;
		DamageHandler legs = me.damageLegs;
		legs.TakeDamage(80, "<b>x");
		string report = events.text;
		// A zero-width space after each '<' breaks the tags in both names, so they show as typed.
		Assert.Equal("<color=red><\u200Bb>x</color> destroyed legs of <color=\"red\"><\u200Bi>me</color>\n\n", report);
		legs.TakeDamage(5, "Carl");
		// Further damage leaves the destroyed legs at 0 rather than going negative.
		Assert.Equal(0, legs.currentHealth);
		// a late hit from another client, and our own shot on our weapon
		legs.photonView.RPC("DoTakeDamage", PhotonTargets.All, legs.photonView.viewID, 5, "Carl");
		Gun(me, "Mount_Weapon_L").GetComponentInChildren<DamageHandler>().TakeDamage(50, "<i>me");
		Host.Frame();
		// The log still holds only the first report: neither the late hit nor the hit on our own
		// weapon adds a line.
		Assert.Equal(report, events.text);
		// Once the weapon's health is gone, its fire button hides its first child.
		Assert.False(Button("Mount_Weapon_L").transform.GetChild(0).gameObject.activeSelf);
	}

	[Fact]
	public void DamageHandler_OwnersHealthWinsInTheStream() {
		MechController me = Spawn(), bob = Enemy("Bob", 40, 80);
		me.damageCockpit.TakeDamage(40, "Bob");
		// another client's copy takes the owner's value; a part of the owner's keeps its own
		Stream(me.damageCockpit, bob.damageCockpit);
		Stream(me.damageCockpit, me.damageLegs);
		// The copy takes the owner's 100 − 40 = 60.
		Assert.Equal(60, bob.damageCockpit.currentHealth);
		// The legs keep their own 80 rather than taking the cockpit's 60.
		Assert.Equal(80, me.damageLegs.currentHealth);
	}

	[Fact]
	public void ShellEjector_SixteenthShotReusesTheFirstShell() {
		MechWeapon gun = Gun(Spawn(), "Mount_Weapon_L");
		Hold("Mount_Weapon_L", true);
		// Shots counts rounds from a full magazine, so the calls below wait for 14 more rounds and
		// then 1 more.
		Shots(gun, 1);
		Shell first = Find<Shell>();
		Shots(gun, 15);
		// After 15 rounds the first shell has fallen to the ground.
		Assert.True(first.transform.position.y <= 1);
		Shots(gun, 16);
		// The shells form a pool of 15: the 16th round reuses the first shell and lifts it back
		// above y 3.
		Assert.Equal(15, Object.FindObjectsOfType<Shell>().Length);
		Assert.True(first.transform.position.y > 3);
	}
}
