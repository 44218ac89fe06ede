// The HUD, chat and the event log, effects, and the rules they rest on.
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests : Play {
	[Fact]
	public void HudFollowsTheMechAndShowsTheTarget() {
		MechController me = Spawn();
		MechController bob = Enemy("Bob", 40, 80);
		me.damageCockpit.TakeDamage(75, "Bob");
		bob.damageCockpit.currentHealth = 50;
		Host.Play(1);	// the stats refresh every 60 frames
		UserCam cam = Find<UserCam>();
		// The camera sits 8 units behind the mech at (40, 0, 40) and 6.75 units up.
		Assert.Equal(new Vector3(40, 6.75f, 32), cam.transform.position);
		// 100 − 75 leaves a quarter of the cockpit's health.
		Assert.Equal(0.25f, cam.health.value);
		Assert.Equal("1 / 2", cam.txtRank.text);
		Assert.Equal("29 m", cam.txtEnemyRange.text);
		// Bob's 50 out of 100 health gives 0.5.
		Assert.Equal(0.5f, cam.healthEnemy.value);
		Assert.Contains(Host.drawn, d => d.StartsWith("Crosshair"));
		MechDisplay display = bob.GetComponentInChildren<MechDisplay>();
		Assert.Equal(new[] { "Bob", "30 m" }, new[] { display.playerName.text, display.dist.text });
	}

	[Fact]
	public void UserCam_TiedPlayersShareTheirRank() {
		Spawn();
		UserCam cam = Find<UserCam>();
		Host.Play(1);
		Assert.True(cam.txtAlone.enabled);
		PhotonNetwork.player.customProperties["score"] = 3;
		PhotonServer.Enter("Bob").customProperties["score"] = 3;
		// Carl's 5 puts him first, and the two players tied on 3 both rank second, hence "2 / 3".
		PhotonServer.Enter("Carl").customProperties["score"] = 5;
		Host.Play(1);
		Assert.Equal("2 / 3", cam.txtRank.text);
		Assert.False(cam.txtAlone.enabled);
	}

	[Fact]
	public void ChatReachesEveryoneAndPlayersComeAndGo() {
		Spawn();
		Logic logic = Find<Logic>();
		MechController bob = Enemy("Bob", 40, 80);
		logic.HandleChat();
		// The trailing space is trimmed and the tag is broken by a zero-width space.
		Host.FinishKeyboard("<b>hi ");
		Host.Frame();
		Assert.Equal("<color=red>Pilot</color>: <\u200Bb>hi\n\n", logic.txtChat.text);
		PhotonServer.Leave("Bob");
		Host.Frame();
		// The newest event comes first: Bob's leaving sits above his joining.
		Assert.StartsWith("<color=red>Bob</color> disconnected\n<color=red>Bob</color> connected\n", logic.txtEvent.text);
		Assert.True(bob == null);
		PhotonServer.SetOnline(false);
		Host.Play(0.1f);
		// Going offline loads the Menu level within 0.1 s.
		Assert.Equal("Menu", Host.level);
	}

	[Fact]
	public void Logic_KeepsSixLinesFadesTheOldestAndSendsNoBlankLine() {
		City();
		Logic logic = Find<Logic>();
		for (int i = 1; i <= 7; i++) logic.AddTextChat("P", "line" + i);
		string six = logic.txtChat.text;
		// Only six lines are kept, newest first: line7 down to line2, and line1 is dropped.
		Assert.Equal(string.Concat(Enumerable.Range(2, 6).Reverse().Select(i => "<color=red>P</color>: line" + i + "\n")), six);
		logic.HandleChat();
		// A message of spaces sends nothing and leaves the chat as it was.
		Host.FinishKeyboard("  ");
		Host.Play(4.9f);
		Assert.Equal(six, logic.txtChat.text);
		Host.Play(0.2f);
		// Only the oldest line fades, between 4.9 s and 5.1 s. Replace leaves that line's newline
		// in place.
		Assert.Equal(six.Replace("<color=red>P</color>: line2", ""), logic.txtChat.text);
	}

	/// <summary>
	/// Single throws unless exactly one instance exists; Instantiate gives clones the "(Clone)"
	/// suffix.
	/// </summary>
	static ParticleSystem Effect(string name) { return Object.FindObjectsOfType<ParticleSystem>().Single(p => p.name == name + "(Clone)"); }

	[Fact]
	public void SmokeFireAndAFlickeringMuzzleFlashThatSwitchesOff() {
		MechController me = Spawn();
		// 85 damage leaves 15 health, which shows smoke but no fire; 6 more damage leaves 9, which
		// lights the fire.
		me.damageCockpit.TakeDamage(85, "Bob");
		Host.Play(0.1f);
		Assert.True(Effect("Smoke").IsAlive(true) && !Effect("Fire").IsAlive(true));
		Assert.Equal(me.upperMech.transform.position, Effect("Smoke").transform.position);
		me.damageCockpit.TakeDamage(6, "Bob");
		Host.Frame();
		Assert.True(Effect("Fire").IsAlive(true));
		GameObject flash = me.GetComponentInChildren<MechWeapon>().muzzleFlash;
		me.GetComponentInChildren<MechWeapon>().Fire();
		Light light = flash.GetComponent<Light>();
		int flips = 0;
		for (int i = 0; i < 24; i++) {
			bool was = light.enabled;
			Host.Frame();
			if (light.enabled != was) flips++;
		}
		// Over 24 frames the light switches on and off 6 to 9 times, which is the flicker.
		Assert.InRange(flips, 6, 9);
		Host.Play(0.2f);
		Assert.False(flash.activeSelf);
	}
}
