// Start-up and ads, the main menu, the lobby.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests : Play {
	[Fact]
	public void StartUpKeepsTheScreenAwakeStartsTheAdsAndOpensTheMenu() {
		// Starting from 0 means the assertion below passes only if start-up itself sets the
		// never-sleep timeout.
		Screen.sleepTimeout = 0;
		Level("AdLoader");
		// In this harness 0.2 seconds of play is enough for the AdLoader scene to hand over to the
		// Menu level.
		string printed = Printed(() => Host.Play(0.2f));
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Assert.Equal("Menu", Host.level);
		Assert.Contains("screen MainMenu", printed);
		// the first mech class screen skips its interstitial, the one after a death shows one
		Assert.DoesNotContain("interstitial", Printed(() => Spawn()));
		// ChangeMech leads back to the mech class screen, and that second visit is expected to
		// print an interstitial within 3.3 seconds of play.
		Find<Logic>().ChangeMech();
		Assert.Contains("interstitial", Printed(() => Host.Play(3.3f)));
	}

	[Fact]
	public void AdsSkipTheFirstShowThenShowOncePerIntervalWithAFreshLoad() {
		// After Init the three calls read as follows: the first is skipped, the second shows, and
		// the third is refused because its interval has not passed yet.
		AdXXX.Init();
		Assert.DoesNotContain("interstitial", Printed(() => AdXXX.Show(false)));
		Assert.Contains("interstitial", Printed(() => AdXXX.Show(false)));
		Assert.DoesNotContain("interstitial", Printed(() => AdXXX.Show(false)));
		// the longest interval has passed: the next one shows, loaded afresh
		PlayerPrefs.SetString("_ad_time", DateTime.Now.AddSeconds(-300).ToBinary().ToString());
		Assert.Contains("interstitial", Printed(() => AdXXX.Show(false)));
	}

	[Fact]
	public void MenuSavesANonBlankNameAsksBeforeQuittingAndOpensTheStore() {
		Level("Menu");
		MenuMain menu = Find<MenuMain>();
		// With no stored name, the field is filled with Pilot_ followed by digits.
		Assert.Matches("^Pilot_[0-9]+$", menu.inputPlayerName.text);
		menu.inputPlayerName.text = "  ";
		// A name of only spaces counts as blank, so after a frame the level is still Menu.
		menu.Play();
		Host.Frame();
		Assert.Equal("Menu", Host.level);

		// Escape held for one frame opens the quit panel instead of quitting, and QuitNo brings
		// the menu panel back.
		Host.HoldKey(KeyCode.Escape);
		Host.Frame();
		Assert.True(menu.panelQuit.activeSelf);
		menu.QuitNo();
		Assert.True(menu.panelMenu.activeSelf && !menu.panelQuit.activeSelf);
		// The rate and more-games buttons print the links they open, so Printed can check them.
		Assert.Contains("market://", Printed(menu.RateApp));
		Assert.Contains("play.google.com", Printed(menu.MoreGames));
		menu.QuitYes();
		Assert.True(Host.quit);

		menu.inputPlayerName.text = " Ann ";
		// The name is trimmed before it is saved, so " Ann " is stored as "Ann" and play goes on
		// to the Lobby.
		menu.Play();
		Host.Frame();
		Assert.Equal("Lobby", Host.level);
		Assert.Equal("Ann", PlayerPrefs.GetString("PlayerName"));
	}

	[Fact]
	public void RateButtonNeedsSevenLoadsAndThreeDays() {
		// Worked case: the start count is 5, so the first load makes it 6 and hides the button,
		// the second makes 7 and shows it, and moving the first start to two days back hides it
		// again on the eighth load.
		PlayerPrefs.SetString("app_first_start", DateTime.Now.Date.AddDays(-3).ToString());
		PlayerPrefs.SetInt("app_startup", 5);
		Level("Menu");
		Assert.False(Find<MenuMain>().btnRate.gameObject.activeSelf);
		Level("Menu");
		Assert.True(Find<MenuMain>().btnRate.gameObject.activeSelf);
		PlayerPrefs.SetString("app_first_start", DateTime.Now.Date.AddDays(-2).ToString());
		Level("Menu");
		Assert.False(Find<MenuMain>().btnRate.gameObject.activeSelf);
	}

	[Fact]
	public void CreditsReadZeroWhenNothingIsStoredAndAreStoredUnderAnOffset() {
		Assert.Equal(0, PlayerStats.GetCredits());
		PlayerStats.SetCredits(5);
		PlayerStats.UpdateCredits(3);
		Assert.Equal(8, PlayerStats.GetCredits());
		// The raw key holds a shifted value, so credits must be read only through PlayerStats.
		Assert.NotEqual(8, PlayerPrefs.GetInt("credits"));
	}

	[Fact]
	public void LobbyListsRoomsCreatesAndJoins() {
		PlayerStats.SetCredits(50);
		PhotonServer.AddRoom("Alpha", 4, "Ann");
		PhotonServer.AddRoom("Full", 2, "Cat", "Dan");
		Level("Lobby");
		// 1.1 seconds of play lets the lobby connect and receive the room list.
		Host.Play(1.1f);
		MenuLobby lobby = Find<MenuLobby>();
		Assert.Equal("2 game(s) found", lobby.txtStatus.text);
		Assert.Equal("4", Object.FindObjectsOfType<UnityEngine.UI.Text>().First(t => t.name == "PlayerMaxValue").text);
		// Entering the lobby is expected to leave 0 of the 50 credits set above.
		Assert.Equal(0, PlayerStats.GetCredits());
		ServerListItem[] rows = Object.FindObjectsOfType<ServerListItem>();
		Assert.Equal("1/4 player(s)", rows[0].txtPlayers.text);
		Assert.True(rows[0].btnJoin.gameObject.activeSelf);
		// The full room's row hides its Join button.
		Assert.False(rows[1].btnJoin.gameObject.activeSelf);

		rows[0].Join();
		Host.Play(0.1f);
		Assert.Equal("dm_City", Host.level);
		// The joiner appears after the room's first player, named Pilot because no name was saved
		// in this test.
		Assert.Equal(new[] { "Ann", "Pilot" }, PhotonNetwork.playerList.Select(p => p.name));
	}

	[Fact]
	public void LobbyRefusesBlankAndTakenNamesAndShowsErrors() {
		PhotonServer.AddRoom("Alpha", 4, "Ann");
		Level("Lobby");
		Host.Play(1.1f);
		MenuLobby lobby = Find<MenuLobby>();
		lobby.inputCreateName.text = " ";
		// A blank room name makes CreateRoom do nothing, so the status keeps the room count.
		lobby.CreateRoom();
		Assert.Equal("1 game(s) found", lobby.txtStatus.text);
		lobby.inputCreateName.text = "Alpha";
		lobby.CreateRoom();
		Assert.Equal("Error: Room already exists", lobby.txtStatus.text);
		lobby.inputPrivateName.text = "Secret";
		// Joining a room that is not in the list fails, and the error shows on the next frame.
		lobby.JoinPrivate();
		Host.Frame();
		Assert.Equal("Error: Joining (Game full?)", lobby.txtStatus.text);
		PhotonServer.SetOnline(false);
		Host.Frame();
		Assert.Equal("Error: Connection failure", lobby.txtStatus.text);
		// Two seconds after going offline, the status moves from failure to issue.
		Host.Play(2);
		Assert.Equal("Error: Connection issue", lobby.txtStatus.text);
	}

	[Fact]
	public void LobbyPollsAnEmptyListEveryFiveSecondsAndRemembersTheRoomSettings() {
		Level("Lobby");
		Host.Play(1.1f);
		MenuLobby lobby = Find<MenuLobby>();
		Assert.Equal("- server list empty -", lobby.txtStatus.text);
		PhotonServer.AddRoom("Alpha", 4, "Ann");
		// A room added later shows up only after the next five-second poll.
		Host.Play(5);
		Assert.Equal("1 game(s) found", lobby.txtStatus.text);

		lobby.inputCreateName.text = "Hidden";
		lobby.togglePrivate.isOn = true;
		lobby.sliderPlayerMax.value = 6;
		lobby.CreateRoom();
		Host.Play(0.1f);
		Assert.Equal("dm_City", Host.level);
		// A private room is kept out of the room list.
		Assert.DoesNotContain(PhotonNetwork.GetRoomList(), r => r.name == "Hidden");
		// Reloading the lobby restores the last room name, privacy and player maximum.
		Level("Lobby");
		lobby = Find<MenuLobby>();
		Assert.Equal("Hidden", lobby.inputCreateName.text);
		Assert.True(lobby.togglePrivate.isOn);
		Assert.Equal(6, lobby.sliderPlayerMax.value);
	}
}
