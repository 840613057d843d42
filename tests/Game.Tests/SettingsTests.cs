/*
 * One test turns music off, switches the game to German, checks the addresses the help buttons
 * open, answers No to quitting and then restarts from the same prefs. The restart finds both
 * settings kept, switches back to English and resets the game. The other test starts twice from a
 * prefs file holding a Miami win. It signs in to Google Play Games on the first start and checks
 * that the second start signs in by itself with the rookie achievement unlocked.
 */
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine;
using Xunit;

[Collection("game")]
public class SettingsTests
{
    [Fact]
    public void MusicOffAndGermanSurviveARestartEnglishCanBeChosenAgainHelpOpensItsAddressesQuitNoKeepsTheGameAndAResetClearsTheSave()
    {
        var urls = new List<string>();
        // Gathers the URL from each OpenURL log line; Substring(21) removes the 21-character
        // "Application.OpenURL: " prefix.
        Application.LogCallback log = (m, s, t) => { if (m.StartsWith("Application.OpenURL: ")) urls.Add(m.Substring(21)); };
        string prefs;
        using (var run = new GameRun())
        {
            prefs = run.PrefsFile;
            AudioSource introMusic = SoundManager.Instance.transform.Find("IntroMusic").GetComponent<AudioSource>();
            Assert.False(introMusic.mute);
            run.Tap("HamburgerMenuSettingsButton.OnClick"); run.Wait(1);
            run.Tap("MusicOff");
            // Option 1 of the dropdown gives German text ("MUSIK"), and the restart finds German
            // selected.
            run.Tap("LanguageDropdown 1");
            Assert.True(introMusic.mute);
            Assert.Contains("MUSIK", run.Show());
            run.Key(KeyCode.Escape); run.Wait(1);

            // Subscribed only around the help taps and removed in finally, so the handler doesn't
            // outlive this block.
            Application.logMessageReceived += log;
            try
            {
                run.Tap("HamburgerMenuGameHelpButton.OnClick"); run.Wait(1);
                run.Tap("FAQ"); run.Tap("Support"); run.Tap("TermsPrivacy");
            }
            finally { Application.logMessageReceived -= log; }
            // The support address is compared only up to '?', so anything after it in the mailto
            // link is ignored.
            Assert.Equal(new[] { GameConfig.HELPSHIFT_URL, "mailto:" + GameConfig.SUPPORT_EMAIL, GameConfig.PRIVACY_POLICY_URL },
                new[] { urls[0], urls[1].Split('?')[0], urls[2] });
            run.Key(KeyCode.Escape); run.Wait(1);

            // With help closed, a second Escape on the map opens the quit dialog.
            run.Key(KeyCode.Escape); run.Wait(1);
            Assert.True(MenuManager.Instance.MenuOpen("QuitGameMenu"));
            run.Tap("NoButton"); run.Wait(1);
            Assert.False(MenuManager.Instance.MenuOpen("QuitGameMenu"));
            // No keeps the game running: QuitRequested stays false, while the reset further down
            // sets it.
            Assert.False(Host.QuitRequested);
        }
        using (var run = new GameRun(prefs))
        {
            // Read from the saved settings, not from the menu, to show that the music choice was
            // persisted.
            Assert.False(GameManager.Instance.LoadSettings().musicOn);
            Assert.Equal(SystemLanguage.German, LanguageManager.SelectedLanguage);
            run.Tap("HamburgerMenuSettingsButton.OnClick"); run.Wait(1);
            // Back to English through the same dropdown, its caption naming the language shown; the choice is saved.
            Assert.Contains("LanguageDropdown/Label: Deutsch", run.Show());
            run.Tap("LanguageDropdown 0");
            Assert.Contains("Music/Label: MUSIC", run.Show());
            Assert.Contains("LanguageDropdown/Label: English", run.Show());
            Assert.Equal("English", Singleton<SaveAndLoadProxy>.Instance.Load("systemLanguage"));
            // The reset asks through a decision menu whose right button confirms. Afterwards the
            // settings and language keys are gone and a quit has been requested.
            run.Tap("SettingsMenu.ResetGameClicked"); run.Wait(1);
            run.Tap("DecisionMenu.RightButtonClicked");
            Assert.False(Singleton<SaveAndLoadProxy>.Instance.HasKey("SettingsData"));
            Assert.False(Singleton<SaveAndLoadProxy>.Instance.HasKey("systemLanguage"));
            Assert.True(Host.QuitRequested);
        }
    }

    [Fact]
    public void AfterASignInTheNextStartSignsInToGooglePlayGamesByItselfAndReportsTheAchievementsEarned()
    {
        // A player who has won Miami: its achievements are earned at the map's first load.
        string prefs = PokerTests.Prefs(0, "\"MIAMI\": {\"string\": \"{\\\"finishedAtPosition\\\":1}\"}");
        using (var run = new GameRun(prefs))
        {
            // On this first start the sign-in menu opens by itself.
            Assert.True(MenuManager.Instance.MenuOpen("GooglePlayStoreSignInMenu"));
            run.Tap("GooglePlayStoreSignInMenu.OnClickSignIn"); run.Wait(1);
            Assert.True(GameServicesManager.instance.signedIn);
        }
        using (var run = new GameRun(prefs))
        {
            // A short wait lets the second start sign in without any tap.
            run.Wait(1);
            Assert.True(GameServicesManager.instance.signedIn);
            Assert.Contains("GPGSSignIn/Text: Sign out", run.Show());
            Assert.True(PlayGamesPlatform.Instance.GetAchievement(GPGSIds.achievement_rookie).IsUnlocked);
        }
    }
}
