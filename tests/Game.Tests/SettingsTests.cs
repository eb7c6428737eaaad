/*
 * Checks settings that must survive a restart (audio mute flags, the TV remote choice and the
 * language), along with plural rules and quality chosen by device model. Some statics read
 * PlayerPrefs only once per process. RereadStatics reloads or clears them to mimic a fresh start;
 * the constructor calls it so each test starts from the current prefs, and Restart pairs it with
 * Restart(0) and Boot. Dispose resets the device model, runs the base cleanup, then moves
 * PlayerPrefs to another folder and rereads the statics. Menu tests move through the UI with
 * Press, whose second argument is the number of frames stepped after the key.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest, IDisposable
{
	public SettingsTests() { RereadStatics(); }

	// Leaves the next test a default device, unmuted audio, the remote kept and English.
	public new void Dispose()
	{
		StandIn.DeviceModel = "PC";
		base.Dispose();
		// Appending "-after" points PlayerPrefs at another folder, so prefs written by this test
		// (SFX, Music, ReplaceRemote) are not read back by the RereadStatics call below.
		StandIn.PlayerPrefsFolder = StandIn.PlayerPrefsFolder + "-after";
		RereadStatics();
	}

	// What a restart of the program redoes: the statics read from PlayerPrefs once (as
	// AudioMuteManager's static constructor does: .NET runs it only once per process).
	static void RereadStatics()
	{
		// _mutedStates holds one MuteStates per mute type. Each _Value is reloaded from the int
		// pref named after its type, where 1 means muted and a missing key reads as 0, unmuted.
		foreach (AudioMuteManager.MuteStates state in (IList)typeof(AudioMuteManager).GetField("_mutedStates", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))
			state._Value = PlayerPrefs.GetInt(state._Type.ToString(), 0) == 1;
		// Clearing _replaceRemoteValue and Localisation.Instance leaves both to be set up again on
		// next use, as they would be after a real restart.
		typeof(RemoteToggle).GetField("_replaceRemoteValue", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Localisation.Instance = null;
	}

	void Restart()
	{
		// Restart(0) comes before RereadStatics so the statics are rebuilt from the prefs the
		// ended session saved; Boot then starts the game again.
		Restart(0);
		RereadStatics();
		Boot();
	}

	static bool GroupMuted(string group)
	{
		// Finds the named group as a child of the FabricManager instance and returns its Mute
		// flag.
		return Fabric.FabricManager.Instance.transform.Find(group).GetComponent<Fabric.GroupComponent>().Mute;
	}

	[Fact]
	public void CheatMenuSwitchesToEveryLanguageAndAScreenHiddenAtTheSwitchShowsItWhenItReturns()
	{
		Boot();
		// Captures every translatable ID of the language loaded at boot, so each later language
		// can be checked to define them all.
		System.Collections.Generic.List<int> keys = Localisation.Instance.Data._Translatables.ConvertAll(t => t._ID);
		Press(KeyCode.Escape); // closes the first-run help
		Press(KeyCode.Return, 60); // the lobby
		// The cheat menu shows one button per supported locale, named after its language file,
		// which StandInClick presses.
		Press(KeyCode.F1);
		foreach (Localisation.LocaleInfo locale in Localisation.Instance._SupportedLocales)
		{
			GUI.StandInClick(locale._LanguageFileName);
			StandIn.Step(2);
			Assert.Equal(locale._LanguageFileName, Localisation.Instance.LanguageFilename);
			Assert.All(keys, key => Assert.True(Localisation.Instance.IsKeyIDValid(key)));
		}
		// French is chosen last so the Title label and the Play label below are checked in French.
		GUI.StandInClick("French");
		StandIn.Step(2);
		Assert.Contains("[Title] SALON", Log.ToString());
		// Records the log length so that only lines written after Escape are searched. A French
		// Play label there proves that a screen hidden during the switch picks up the language
		// when it returns.
		int at = Log.ToString().Length;
		Press(KeyCode.Escape, 60);
		Assert.Contains("[Play] JOUER", Log.ToString().Substring(at));
	}

	[Theory]
	[InlineData("fr-CA", "French", "COURSE")]
	[InlineData("nl_NL", "English_US", "RACE")]
	public void LocaleLoadsItsLanguageOrEnglish(string locale, string file, string race)
	{
		// A regional French locale written with a hyphen loads the French file, while nl_NL,
		// written with an underscore, falls back to English_US.
		Localisation.Instance.CurrentLocale = locale;
		Assert.Equal(file, Localisation.Instance.LanguageFilename);
		Assert.Equal(race, Localisation.Instance.Localise(132));
	}

	[Theory]
	[InlineData("en", 0, "other"), InlineData("en", 1, "one"), InlineData("fr", 0, "one"), InlineData("fr", 2, "other")]
	[InlineData("ru", 21, "one"), InlineData("ru", 3, "few"), InlineData("ru", 22, "few")]
	[InlineData("ru", 5, "many"), InlineData("ru", 10, "many"), InlineData("ru", 11, "many"), InlineData("ru", 12, "many")]
	public void PluralRules(string language, int count, string category)
	{
		// The cases show that English puts 0 in "other" and French puts it in "one". In Russian,
		// 21 is "one" and 3 and 22 are "few", while 11 and 12 are "many" even though they end in 1
		// and 2.
		Assert.Equal(category, Localisation.PluralCategory(count, language).ToString());
	}

	[Fact]
	public void PluralStringPicksTheFormForTheCount()
	{
		PluralisableString laps = new PluralisableString("", 200);
		// In English a count of 1 picks the singular form and 5 the plural; the ### placeholder is
		// left in the returned text.
		Assert.Equal("Race over ### lap", laps.Translate(1));
		Assert.Equal("Race over ### laps", laps.Translate(5));
		// A string built without a key returns the "KeyID Not Set" text.
		Assert.Equal("KeyID Not Set", new PluralisableString().Translate(1));
		// The rules follow the language switched to, where 0 is singular.
		Localisation.Instance.CurrentLocale = "fr_FR";
		Assert.Equal("Course en ### tour", laps.Translate(0));
		Assert.Equal("Course en ### tours", laps.Translate(3));
	}

	[Fact]
	public void MenuTogglesAreRememberedAfterRestart()
	{
		Boot();
		Press(KeyCode.Return); // closes the first-run help
		// Six moves down, 5 frames apart, reach the SFX toggle; one more reaches the remote
		// toggle.
		for (int i = 0; i < 6; i++) Press(KeyCode.DownArrow, 5);
		Press(KeyCode.Return); // SFX off
		Press(KeyCode.DownArrow, 5);
		Press(KeyCode.Return); // TV remote off: replace it
		// Toggling writes the prefs at once and mutes only the SFX group in Fabric.
		Assert.Equal(1, PlayerPrefs.GetInt("SFX"));
		Assert.Equal(1, PlayerPrefs.GetInt("ReplaceRemote"));
		Assert.True(GroupMuted("SFX"));
		Assert.False(GroupMuted("Music"));

		Restart();
		Assert.True(AudioMuteManager.GetMutedState(AudioMuteManager.MuteType.SFX));
		Assert.True(RemoteToggle.ReplaceRemote);
		// After the restart the two MuteToggle components must show the saved state: Music's
		// toggle is on and SFX's is off.
		MuteToggle[] toggles = UnityEngine.Object.FindObjectsOfType<MuteToggle>();
		Assert.Equal(2, toggles.Length);
		foreach (MuteToggle toggle in toggles)
			Assert.Equal(toggle._Type == AudioMuteManager.MuteType.Music, toggle.GetComponent<UnityEngine.UI.Toggle>().isOn);
		// With only SFX muted, the regular Audio prefab is loaded rather than Audio_Mute.
		Assert.Equal("Audio(Clone)", Fabric.FabricManager.Instance.name);
		Assert.True(GroupMuted("SFX"));

		// Race: Play, join on Keyboard1, Start, first track; then drive.
		Press(KeyCode.Return);
		Press(KeyCode.Slash, 5);
		Press(KeyCode.Return, 40);
		Press(KeyCode.Return, 320);
		Car car = PlayerManager.Instance.ConnectedPlayers[0]._Car;
		Drive();
		// While SFX is muted no car audio source is both playing and audible. After unmuting in
		// the race, the next drive must produce car sound, so the mute change takes effect while
		// the race runs.
		Assert.DoesNotContain(car.GetComponentsInChildren<AudioSource>(), a => a.isPlaying && a.volume > 0f);
		AudioMuteManager.SetMutedState(AudioMuteManager.MuteType.SFX, false);
		Drive();
		Assert.Contains(car.GetComponentsInChildren<AudioSource>(), a => a.isPlaying && a.volume > 0f);
	}

	static void Drive()
	{
		// Twelve throttle presses 5 frames apart give about 60 frames of driving.
		for (int i = 0; i < 12; i++) { StandIn.PressKey(KeyCode.UpArrow); StandIn.Step(5); }
	}

	[Fact]
	public void FullyMutedStartLoadsTheMutedAudio()
	{
		PlayerPrefs.SetInt("Music", 1);
		PlayerPrefs.SetInt("SFX", 1);
		RereadStatics();
		Boot(10);
		// With both Music and SFX muted before boot, the Audio_Mute prefab is loaded instead of
		// Audio.
		Assert.Equal("Audio_Mute(Clone)", Fabric.FabricManager.Instance.name);
	}

	[Theory]
	[InlineData("PC", 8, null)]
	[InlineData("Amazon AFTMM", 4, "FireStick")]
	[InlineData("NVIDIA SHIELD Android TV", 8, "NVIDIA")]
	public void QualityFollowsTheDevice(string model, int cap, string level)
	{
		// The model string picks the tier: "PC" allows 8 players, the Amazon AFTMM model allows 4
		// with low quality on, and the NVIDIA SHIELD model allows 8 at the quality level named
		// "NVIDIA". A null level skips the level check.
		StandIn.DeviceModel = model;
		QualityManager quality = QualityManager.Instance;
		Assert.Equal(cap, quality.MaxNumberOfPlayers);
		Assert.Equal(level == "FireStick", quality.LowQualityEnabled);
		if (level != null) Assert.Equal(level, QualitySettings.names[QualitySettings.GetQualityLevel()]);
		// A new object with ToggleOnLowQuality must end up inactive only when low quality is on,
		// which here is just the FireStick case.
		GameObject decoration = new GameObject("Decoration", typeof(ToggleOnLowQuality));
		Assert.Equal(level != "FireStick", decoration.activeSelf);
	}

	[Fact]
	public void FireStickLobbyHasFourSeats()
	{
		StandIn.DeviceModel = "Amazon AFTMM";
		Boot();
		Press(KeyCode.Return); // closes the first-run help
		Press(KeyCode.Return); // Play
		Assert.Equal("Lobby", UIScreenController.Instance.CurrentScreenKey);
		// The lobby builds one PlayerUIGroup per seat, matching the FireStick's cap of 4.
		Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<PlayerUIGroup>().Length);
	}
}
