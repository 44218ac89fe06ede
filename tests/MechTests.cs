// The mech class, the loadout, piloting.
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MechTests : Play {
	[Fact]
	public void MechClassShowsTurningPreviewsAndRemembersTheChoice() {
		City();
		MenuMechClass menu = Find<MenuMechClass>();
		// The default class has 2 weapon slots; the heavy class has 200 hitpoints and 4 slots.
		Assert.Contains("Weapon Slots: 2", menu.descText.text);
		menu.ShowHeavyClass();
		Assert.Contains("Mech hitpoints: 200", menu.descText.text);
		Assert.Contains("Weapon Slots: 4", menu.descText.text);
		MechController preview = Find<MechController>();
		Quaternion before = preview.transform.rotation;
		Host.Frame();
		// The preview turns by itself every frame.
		Assert.NotEqual(before, preview.transform.rotation);
		menu.Select();
		Assert.Null(Find<MenuMechClass>());
		Assert.True(Find<MenuMechMod>().buttonWepShRight.interactable);

		Level("dm_City");
		Host.Frame();
		// Reloading the level shows the class screen again with the heavy class remembered.
		Assert.Contains("Weapon Slots: 4", Find<MenuMechClass>().descText.text);
		Find<MenuMechClass>().Menu();
		Host.Frame();
		Assert.False(PhotonNetwork.connected);
		Assert.Equal("Menu", Host.level);
	}

	[Fact]
	public void LoadoutBuysEquipsAndSpawnsWithTheWeapons() {
		City();
		Find<MenuMechClass>().Select();
		MenuMechMod mod = Find<MenuMechMod>();
		// On first entry the left arrow is disabled and grayed.
		Assert.False(mod.buttonWepShLeft.interactable);
		Assert.Equal(Color.gray, mod.buttonWepShLeft.image.color);
		mod.ChangeSel(1);
		Assert.Equal("BUY+EQUIP $ 40", mod.buyText.text);
		PlayerStats.SetCredits(100);
		mod.Buy();
		// 100 credits minus the 40 price leaves 60.
		Assert.Equal("$ 60", mod.textCredits.text);
		mod.Select();
		Host.Frame();
		MechController mech = Camera.main.GetComponent<UserCam>().targetMech;
		// Spawn places the mech at (40, 0, 40), where the other tests assume it stands.
		Assert.Equal(new Vector3(40, 0, 40), mech.transform.position);
		WeaponFireButton[] buttons = Object.FindObjectsOfType<WeaponFireButton>();
		// The bought heavy cannon sits on the left mount and the stock cannon on the right; the
		// default class has no third slot, so the third button is not alive.
		Assert.Equal("Heavy Cannon", buttons[0].textName.text);
		Assert.Equal("Cannon", buttons[1].textName.text);
		Assert.False(buttons[2].IsAlive());
		MechWeapon left = mech.GetComponentsInChildren<MechWeapon>()[0];
		Assert.True(left.photonView.isMine && left.photonView.viewID > 1000);
	}

	[Fact]
	public void LoadoutWrapsChargesOnceRefusesWantOfCreditsAndRemembers() {
		City();
		Find<MenuMechClass>().Select();
		MenuMechMod mod = Find<MenuMechMod>();
		// Stepping back from the first weapon wraps to the last one, the rocket pod.
		mod.ChangeSel(-1);
		Assert.StartsWith("Rocket Pod", mod.descText.text);
		mod.ChangeSel(1);
		Assert.StartsWith("Cannon", mod.descText.text);
		// The cannon is already owned, so it costs nothing to equip.
		Assert.Equal("EQUIP", mod.buyText.text);
		mod.ChangeSel(-1);
		mod.Buy();
		Assert.Equal(string.Empty, mod.GetMountedWeapon("Mount_Weapon_L"));

		// 80 credits buy the rocket pod and leave 0, so the pod costs 80.
		PlayerStats.SetCredits(80);
		mod.Buy();
		Assert.Equal(0, PlayerStats.GetCredits());
		mod.ChangeSel(1);
		mod.ChangeSel(-1);
		// Once bought, the pod shows EQUIP, and equipping it again charges nothing.
		Assert.Equal("EQUIP", mod.buyText.text);
		mod.Buy();
		Assert.Equal(0, PlayerStats.GetCredits());
		mod.Reset();
		Assert.Equal("Weapon_rockets_lvl1", mod.GetMountedWeapon("Mount_Weapon_L"));
		Assert.Equal("Weapon_cannon_lvl1", mod.GetMountedWeapon("Mount_Weapon_R"));
	}

	[Fact]
	public void SpawnPicksThePointClosestToAMechBeyondTwentyFiveUnits() {
		Spawn();
		Enemy("Bob", 0, 10);
		// (0, 0, 40) lies 30 units from Bob at z 10, past the 25-unit limit.
		Assert.Equal(new Vector3(0, 0, 40), Find<SpawnManager>().GetSpawn().GetPos());
	}

	[Fact]
	public void PilotingMovesTurnsJumpsTargetsAndStreams() {
		MechController mech = Spawn();
		// the upper body turned to 10 degrees: the legs follow it
		Host.Drag(0.04f);
		Host.Stick(0, 1);
		Host.Play(1);
		// A second at full speed moves the mech 5 to 7 units north from z 40.
		Assert.InRange(mech.transform.position.z, 45, 47);
		// to 350 degrees, 20 off the legs across north: they walk on while turning
		Host.Drag(-0.08f);
		Host.Frame();
		float z = mech.transform.position.z;
		Host.Play(0.05f);
		Host.Stick(0, 0);
		Assert.True(mech.transform.position.z - z > 0.25f);
		Host.Drag(0.5f);
		Host.Play(0.1f);
		Assert.NotEqual(0, mech.upperMech.transform.rotation.eulerAngles.y);
		Host.Press("Jump");
		Host.Play(0.5f);
		Assert.True(mech.transform.position.y > 5);
		Host.Play(4);
		// Once the jump ends, the mech lands back on the ground at y 0.
		Assert.Equal(0, mech.transform.position.y);

		MechController enemy = Enemy("Bob", 40, 90);
		Host.Frame();
		Assert.Same(enemy, mech.targetMech);
		// The aim point is 3 units above the target's position.
		Assert.Equal(enemy.transform.position + 3 * Vector3.up, mech.aimingPosition);

		Stream(mech, enemy);
		Assert.Equal(mech.aimingPosition, enemy.aimingPosition);
	}

	[Fact]
	public void DamagedLegsSlowThenStopTheMechAndItsJump() {
		MechController mech = Spawn();
		mech.damageLegs.currentHealth = mech.damageLegs.StartHealth * 0.25f;
		Host.Stick(0, 1);
		Host.Play(1);
		// the stick and the speed are both scaled to 40%
		Assert.InRange(mech.transform.position.z, 40.8f, 41.1f);
		mech.damageLegs.currentHealth = 0;
		Host.Play(1);
		// With the legs at 0 the mech does not move at all.
		Assert.InRange(mech.transform.position.z, 40.8f, 41.1f);
		Host.Press("Jump");
		Host.Play(0.2f);
		Assert.Equal(0, mech.transform.position.y);
	}

	[Fact]
	public void NoJumpOffTheGroundAndTheMostFrontalEnemyIsTheTarget() {
		MechController mech = Spawn();
		Host.Press("Jump");
		Host.Play(0.5f);
		Host.Press("Jump");
		Host.Play(0.5f);
		// one jump's height after a second: a jump in the air would add another 10
		Assert.InRange(mech.transform.position.y, 14, 16);

		MechController side = Enemy("Bob", 80, 50);
		MechController front = Enemy("Cat", 45, 120);
		Host.Frame();
		// Bob is nearer, at about 41 units against Cat's 80, but Cat is 5 units off the mech's
		// heading against Bob's 40, so the angle rather than the distance picks the target.
		Assert.Same(front, mech.targetMech);
		front.damageCockpit.currentHealth = 0;
		Host.Frame();
		// A target with no cockpit health is dropped in favour of the next enemy.
		Assert.Same(side, mech.targetMech);
	}
}
