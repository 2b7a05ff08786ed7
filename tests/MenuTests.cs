/*
 * Provides a shared base that starts every test from a new install, plus the menu tests built on
 * it. Run feeds text commands to Game.Command in order. The helpers read the log in Engine.Said,
 * objects found by name, and the Play Games sign-in state. The menu tests cover stored settings,
 * sign-in, the sound and music toggles, the settings panel, achievements, the leaderboard, the
 * level menu and quitting.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example's game from a new install through its commands and reads what it shows.
/// </summary>
public abstract class Play
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a fresh game. Parallel runs
    /// are disabled for the assembly because the log and PlayerPrefs are static and shared.
    /// </summary>
    protected Play() { Game.New(); }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Game.Command(line);
        }
    }

    protected static bool Said(string line) { return Engine.Said.Contains(line); }
    protected static int Count(string line) { return Engine.Said.Count(l => l == line); }
    /// <summary>
    /// GameObject.Find returns null for a missing or inactive object, so this throws
    /// NullReferenceException rather than returning null.
    /// </summary>
    protected static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
    protected static bool SignedIn { get { return PlayGamesPlatform.Instance.authenticated; } }
}

public class MenuTests : Play
{
    [Fact]
    public void StartShowsStoredSettingsAndSignsInOnlyAfterAnEarlierSignIn()
    {
        Assert.True(Said("Sound sprite: SoundOn") && Said("AlwaysHere plays Theme") && Said("GooglePlay sprite: SignedOut"));
        Assert.False(SignedIn || Find<Button>("Achievements").interactable || Find<Button>("Leaderboard").interactable);

        // AlwaysHere is destroyed and the log is cleared, so the asserts below see only what the
        // reload says after reading the new stored values.
        GameObject.Destroy(GameObject.Find("AlwaysHere"));
        PlayerPrefs.SetInt("Music", 0);
        PlayerPrefs.SetInt("Sound", 0);
        // AutoGP set to 1 marks an earlier sign-in, so the start signs in without a click.
        PlayerPrefs.SetInt("AutoGP", 1);
        Engine.Said.Clear();
        Run("load MainMenu", "click Canvas LoadLevelMenu");
        Assert.True(Said("Music sprite: MusicOff") && Said("Sound sprite: SoundOff") && Said("GooglePlay sprite: SignedIn"));
        Assert.False(Said("AlwaysHere plays Theme") || Said("AlwaysHere plays Move"));
        Assert.True(SignedIn);
    }

    [Fact]
    public void SignInToggleSignsInThenOutAndAFailureStoresAutoGPZero()
    {
        Run("click Canvas SignInGooglePlay");
        Assert.True(SignedIn && Find<Button>("Leaderboard").interactable);
        Assert.Equal(1, PlayerPrefs.GetInt("AutoGP", 0));
        // The second click signs out, disables the buttons and stores 0.
        Run("click Canvas SignInGooglePlay");
        Assert.False(SignedIn || Find<Button>("Leaderboard").interactable);
        Assert.Equal(0, PlayerPrefs.GetInt("AutoGP", 1));

        PlayerPrefs.SetInt("AutoGP", 1);
        // The variable makes sign-in fail. The finally block clears it because environment
        // variables are process-wide and would otherwise affect later tests.
        Environment.SetEnvironmentVariable("PLAY_GAMES_OFFLINE", "1");
        try
        {
            Run("click Canvas SignInGooglePlay");
        }
        finally
        {
            Environment.SetEnvironmentVariable("PLAY_GAMES_OFFLINE", null);
        }
        Assert.False(SignedIn || Find<Button>("Achievements").interactable);
        // A failed sign-in stores 0 even though AutoGP was 1.
        Assert.Equal(0, PlayerPrefs.GetInt("AutoGP", 1));
    }

    [Fact]
    public void SoundAndMusicTogglesSilenceAndRestore()
    {
        Run("click Canvas EnableSound", "click Canvas EnableMusic", "click Canvas LoadLevelMenu");
        // The default is 1, so a sum of 0 proves both values were stored as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("Sound", 1) + PlayerPrefs.GetInt("Music", 1));
        Assert.True(Said("Sound sprite: SoundOff") && Said("AlwaysHere stops Theme"));
        Assert.False(Said("AlwaysHere plays Move"));

        Run("load MainMenu", "click Canvas EnableSound", "click Canvas EnableMusic", "click Canvas LoadLevelMenu");
        // The default is 0, so a sum of 2 proves both values were stored as 1.
        Assert.Equal(2, PlayerPrefs.GetInt("Sound", 0) + PlayerPrefs.GetInt("Music", 0));
        Assert.True(Said("AlwaysHere plays Move"));
        // Theme plays once at start and once more after music is turned back on.
        Assert.Equal(2, Count("AlwaysHere plays Theme"));
    }

    [Fact]
    public void SettingsPanelTogglesDarkPanel()
    {
        // The reference is taken while the panel can still be found, so it stays usable when the
        // panel is inactive.
        GameObject panel = Find<MainMenuController>("Canvas").DarkPanel;
        Run("click Canvas ShowSettingPanel");
        Assert.True(panel.activeInHierarchy);
        Run("click Canvas ShowSettingPanel");
        Assert.False(panel.activeInHierarchy);
        // Only the second click hides the panel.
        Assert.Equal(1, Count("Canvas trigger: SettingHide"));
    }

    [Fact]
    public void AchievementsAreCheckedOnTheFirstOpeningOnly()
    {
        Run("click Canvas SignInGooglePlay", "click Canvas OpenAchivement");
        Assert.Equal(1, PlayerPrefs.GetInt("FirstAchiv", 0));
        Array.ForEach(new[] { 1, 2, 3 }, n => PlayerPrefs.SetInt("Level_" + n, 2));
        // All three levels are at 2, yet the second opening still reports none because FirstAchiv
        // is 1.
        Run("click Canvas OpenAchivement");
        Assert.Equal(2, Count("achievements: none"));

        // With FirstAchiv reset, Level_2 at 1 is not enough for stage_1; at 2 the stage completes.
        PlayerPrefs.SetInt("FirstAchiv", 0);
        PlayerPrefs.SetInt("Level_2", 1);
        Run("click Canvas OpenAchivement");
        Assert.Equal(3, Count("achievements: none"));
        PlayerPrefs.SetInt("FirstAchiv", 0);
        PlayerPrefs.SetInt("Level_2", 2);
        Run("click Canvas OpenAchivement");
        Assert.True(Said("achievements: stage_1 100%"));
    }

    [Fact]
    public void LeaderboardShowsOpenedAndCompletedCounts()
    {
        PlayerPrefs.SetInt("Level_1", 2);
        PlayerPrefs.SetInt("Level_2", 1);
        PlayerPrefs.SetInt("Level_4", 1);
        Run("click Canvas SignInGooglePlay", "click Canvas OpenLeaderboard");
        Assert.True(Said("leaderboards: opened 2, completed 1"));
    }

    [Fact]
    public void LevelMenuIsReachedAndItsStarFillCountsCompletedLevels()
    {
        Run("click Canvas LoadLevelMenu");
        // Set once the level menu has been reached from the main menu.
        Assert.True(Find<AlwaysHere>("AlwaysHere")._noFirstRun);
        Assert.True(Said("AlwaysHere plays Move") && Said("scene LevelMenu"));
        Assert.Equal(0f, Find<Image>("StarFill").fillAmount);

        PlayerPrefs.SetInt("Level_1", 2);
        PlayerPrefs.SetInt("Level_2", 1);
        PlayerPrefs.SetInt("Level_3", 2);
        Run("load LevelMenu");
        // Two of the three levels are at 2, giving 2/3; Level_2 at 1 does not count.
        Assert.Equal(2f / 3, Find<Image>("StarFill").fillAmount);
    }

    [Fact]
    public void EscapeQuitsFromTheMainMenu()
    {
        Run("key escape");
        Assert.True(Application.quitting && Said("quit"));
    }
}
