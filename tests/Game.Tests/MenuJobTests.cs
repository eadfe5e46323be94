/*
 * Drives the menus of a freshly built scene by sending button messages, then checks the panels,
 * the prefs file and the lines the game prints. MenuTest supplies the shared steps: Screen reads a
 * panel's line from GameScene.Show, Saved parses the prefs file, PlayStyle walks the style picker
 * and EndMatch finishes a match. Each test starts with Start or StartAfterTutorial. A later Start
 * rebuilds the scene while the per-test prefs folder keeps what was saved, which is how saved
 * progress is checked. Printed collects all output, and Since limits it to what came after a mark.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>What the menu and progress tests share: the screen, the saved prefs, a match's end.</summary>
    public abstract class MenuTest : GameTest
    {
        /// <summary>The line GameScene.Show gives for a panel, or "" when it shows nothing.</summary>
        protected string Screen(string panel)
        {
            // The colon keeps a panel from matching another panel whose name starts with the same
            // letters.
            return GameScene.Show().FirstOrDefault(l => l.StartsWith(panel + ":")) ?? "";
        }

        /// <summary>
        /// The prefs file sits in the per-test folder that GameTest hands to the game through
        /// UNITY_PERSISTENT_DATA_PATH.
        /// </summary>
        protected string PrefsFile { get { return Path.Combine(prefsFolder, "playerprefs.json"); } }

        /// <summary>The progress as the prefs file holds it.</summary>
        protected GlobalData Saved()
        {
            // The file is a JSON object of strings; the GlobalData entry is itself JSON text, so
            // it is parsed a second time.
            var prefs = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(PrefsFile));
            return JsonUtility.FromJson<GlobalData>(prefs["GlobalData"]);
        }

        /// <summary>Play, then Next on the style picker the given times, then Select.</summary>
        protected void PlayStyle(int nexts = 0)
        {
            // Each Send waits 0.5 s. With no Next, the slot the picker opens on is selected, which
            // after the tutorial is standard.
            Send("MainMenuPanel", "Play");
            for (int i = 0; i < nexts; i++)
            {
                Send("StylePanel", "Next");
            }
            Send("StylePanel", "Select");
        }

        /// <summary>
        /// Ends the match with these coins collected: the boss's kill for a victory (the medal is
        /// closed), the last hit for a defeat; then the score and experience fill run.
        /// </summary>
        protected void EndMatch(bool victory, int coins)
        {
            // Coins are set just before the end so that the reports use them: Job17 ends a defeat
            // with 200 and finds 200 experience and a 200 highscore.
            match.match_coinsCollected = coins;
            if (victory)
            {
                // A forced win, then 1.5 s for the medal panel to appear, which is then closed so
                // the fill can run.
                level.mainStage.ForceEndStage(true);
                Wait(1.5f);
                Send("GameOverPanel", "CloseMedalPanel");
            }
            else
            {
                // Invincibility is cleared so that a hit equal to the whole health lands even
                // right after another hit.
                match.match_invincibleTime = 0;
                level.mainStage.TakeDamage(match.ship_health);
            }
            // 6 s lets the score and experience fill finish.
            Wait(6f);
        }

        protected string Since(int mark)
        {
            // mark is an earlier Printed.Length, so only output printed after it is returned.
            return Printed.Substring(mark);
        }
    }

    public class MenuJobTests : MenuTest
    {
        [Fact]
        public void Job01_StartFadesOutLoadsProgressAndOpensTutorialOrMenu()
        {
            // A first start with no prefs: the fade is over within Start's 1 s, the new progress
            // is saved at once with exp 0 and sound on, and the tutorial match starts by itself
            // with a StartGame analytics line.
            Start();
            Assert.False(Shown("FadePanel"));
            GlobalData saved = Saved();
            Assert.Equal(0, saved.exp);
            Assert.True(saved.soundOn);
            Assert.False(saved.tutorialData.stageMainHoldCompleted);
            Assert.True(match.isTutorial);
            Assert.True(level.currentStage.stageData.stageStarted);
            Assert.Contains("[analytics] StartGame", Printed);
            Wait(2f);
            // The first tutorial text is shown 2 s later.
            Assert.Contains("Hold left to raise your shield", Screen("TutorialPanel"));

            // StartAfterTutorial saves every tutorial step as done. The scene is then built once
            // more by hand, without Start's 1 s wait, to catch the fade midway.
            StartAfterTutorial();
            EngineLoop.Reset();
            level = GameScene.Build(false);
            Wait(0.2f);
            // At 0.2 s the fade covers the screen and the menu is hidden. By 1.2 s the fade is
            // gone and the six-button main menu shows, with no match started and no exception
            // printed.
            Assert.True(Shown("FadePanel"));
            Assert.False(Shown("MainMenuPanel"));
            Wait(1f);
            Assert.False(Shown("FadePanel"));
            Assert.Equal("MainMenuPanel: \"Play\" \"Ships\" \"Settings\" \"Achievements\" \"Leaderboards\" \"Quit\"", Screen("MainMenuPanel"));
            Assert.False(match.isTutorial);
            Assert.False(level.currentStage.stageData.stageStarted);
            Assert.DoesNotContain("Exception", Printed);
        }

        [Fact]
        public void Job02_UnlistedSystemLanguageAsksForLanguageFirst()
        {
            // A system language not on the list makes the first start ask for a language before
            // anything else: there is no match and no StartGame until one is picked.
            Environment.SetEnvironmentVariable("LANG", "de_DE.UTF-8");
            Start();
            Assert.Equal("LanguagePanel: \"English\" \"Español\" \"Português\" \"Русский\" \"日本語\" \"中文\"", Screen("LanguagePanel"));
            Assert.False(level.currentStage.stageData.stageStarted);
            Assert.DoesNotContain("StartGame", Printed);

            // Index 1 is the second button, Español. Picking it saves ES, closes the panel and
            // starts the tutorial, whose text then shows in Spanish.
            Send("LanguagePanel", "SetLanguage", 1);
            Assert.False(Shown("LanguagePanel"));
            Assert.Equal(TextLanguage.ES, Saved().currentLanguage);
            Assert.True(match.isTutorial);
            Assert.True(level.currentStage.stageData.stageStarted);
            Wait(2f);
            Assert.Contains("Mantén la izquierda para alzar el escudo", Screen("TutorialPanel"));
        }

        [Fact]
        public void Job03_PlayOpensStylePickerOnCurrentStyle()
        {
            StartAfterTutorial();
            global.exp = 450; // level 2: laser is open, one dimension is not
            // The picker opens on standard, the current style.
            Send("MainMenuPanel", "Play");
            Assert.Equal("StylePanel: [standard_icon] \"Five levels of waves with a boss at the end.\" [PreviousButton] [NextButton] \"Select\" \"Back\"", Screen("StylePanel"));
            // Two Previous reach the tutorial slot, which has no Previous button; two Next from
            // there reach laser.
            Send("StylePanel", "Previous");
            Send("StylePanel", "Previous");
            Assert.StartsWith("StylePanel: [tutorial_icon] \"Learn to shield, shoot and charge.\" [NextButton] \"Select\"", Screen("StylePanel"));
            Send("StylePanel", "Next");
            Send("StylePanel", "Next");
            Assert.StartsWith("StylePanel: [laser_icon] \"Your shots are instant beams", Screen("StylePanel"));
            // The next slot is locked at this experience: it shows only the locked sprite, and
            // Select there neither closes the panel nor starts a match.
            Send("StylePanel", "Next");
            Assert.Equal("StylePanel: [lockedSprite] [PreviousButton] [NextButton] \"Back\"", Screen("StylePanel"));
            Send("StylePanel", "Select");
            Assert.True(Shown("StylePanel"));
            Assert.False(level.currentStage.stageData.stageStarted);
            // Three more Next reach a slot with no Next button.
            for (int i = 0; i < 3; i++)
            {
                Send("StylePanel", "Next");
            }
            Assert.Equal("StylePanel: [lockedSprite] [PreviousButton] \"Back\"", Screen("StylePanel"));

            // Walking back three slots lands on laser, which Select starts, printing a StartGame
            // line with version and style.
            for (int i = 0; i < 3; i++)
            {
                Send("StylePanel", "Previous");
            }
            Send("StylePanel", "Select");
            Assert.False(Shown("StylePanel"));
            Assert.Equal(StyleType.LASER, match.match_style);
            Assert.True(level.currentStage.stageData.stageStarted);
            Assert.Contains("[analytics] StartGame Version=2.01, Style=LASER", Printed);
            // 8 s later enemies are active and the HUD line begins with the health bar.
            Wait(8f);
            Assert.NotEmpty(level.currentStage.stageData.activeEnemies);
            Assert.StartsWith("HUDPanel: [ShipHealthBar", Screen("HUDPanel"));
        }

        [Fact]
        public void Job04_ShipsPickerSavesTheShipForTheNextMatch()
        {
            StartAfterTutorial();
            global.exp = 150; // level 1: ship 1 is open, ship 2 is not
            List<ShipsConfig> ships = level.config.shipConfigs;
            Send("MainMenuPanel", "ChangeShips");
            // The picker opens on the selected ship, ship 0, whose slot has no Previous button.
            Assert.Same(ships[0].icon, ui.shipPanel.visual.sprite);
            Assert.DoesNotContain("PreviousButton", Screen("ShipPanel"));
            // Two Next reach a locked ship, and Select there keeps ship 0 and leaves the panel
            // open.
            Send("ShipPanel", "Next");
            Send("ShipPanel", "Next");
            Assert.Equal("ShipPanel: [lockedSprite] [PreviousButton] [NextButton] \"Back\"", Screen("ShipPanel"));
            Send("ShipPanel", "Select");
            Assert.True(Shown("ShipPanel"));
            Assert.Equal(0, global.selectedShip);

            // One Previous reaches ship 1, which is open at this experience; Select saves it and
            // returns to the menu.
            Send("ShipPanel", "Previous");
            Assert.Same(ships[1].icon, ui.shipPanel.visual.sprite);
            Send("ShipPanel", "Select");
            Assert.True(Shown("MainMenuPanel"));
            Assert.Equal(1, Saved().selectedShip);
            // The next match takes its stats and sprites from ship 1's config: 4 health and a
            // maximum shield of 75, with its healthy sprite on both the main and the dodge ship.
            PlayStyle();
            Assert.Equal(4, match.ship_maxHealth);
            Assert.Equal(3 * 25, match.ship_maxShield);
            Assert.Same(ships[1].healthySprite, level.mainStage.ship.spriteRenderer.sprite);
            Assert.Same(ships[1].healthySprite, level.dodgeStage.ship.healthySprite);
        }

        [Fact]
        public void Job05_SettingsSoundAndLanguage()
        {
            StartAfterTutorial();
            Send("MainMenuPanel", "ShowSettings");
            Assert.Equal("SettingsPanel: \"Sound: On\" \"Language\" \"Back\"", Screen("SettingsPanel"));
            Send("SettingsPanel", "ShowLanguagePanel");
            // Opened from settings, the language panel has a Back button.
            Assert.True(ui.languagePanel.backButton.activeSelf);
            // Index 2 is Português: the settings relabel at once, PT is saved, and no match
            // starts.
            Send("LanguagePanel", "SetLanguage", 2);
            Assert.Equal("SettingsPanel: \"Som: Ligado\" \"Idioma\" \"Voltar\"", Screen("SettingsPanel"));
            Assert.Equal(TextLanguage.PT, Saved().currentLanguage);
            Assert.False(level.currentStage.stageData.stageStarted);

            // Sound off is saved; from the mark on, the ship buttons print no audio line.
            Send("SettingsPanel", "ChangeSound");
            Assert.Contains("\"Som: Desligado\"", Screen("SettingsPanel"));
            Assert.False(Saved().soundOn);
            Send("SettingsPanel", "ShowMainMenu");
            Assert.StartsWith("MainMenuPanel: \"Jogar\"", Screen("MainMenuPanel"));
            int mark = Printed.Length;
            Send("MainMenuPanel", "ChangeShips");
            Send("ShipPanel", "GoBack");
            Assert.DoesNotContain("[audio]", Since(mark));

            // Turning sound back on is saved, and the same button now prints the press sound.
            Send("MainMenuPanel", "ShowSettings");
            Send("SettingsPanel", "ChangeSound");
            Assert.True(Saved().soundOn);
            Send("SettingsPanel", "ShowMainMenu");
            Send("MainMenuPanel", "ChangeShips");
            Assert.Contains("[audio] play buttonPress", Since(mark));
        }

        [Fact]
        public void Job06_SocialButtonsSignInAndScoresAreReported()
        {
            StartAfterTutorial();
            // Nobody is signed in after start; the first social button signs in and then shows the
            // achievements.
            Assert.False(Social.localUser.authenticated);
            Send("MainMenuPanel", "ShowAchievement");
            Assert.True(Social.localUser.authenticated);
            Assert.Contains("[social] show achievements", Printed);
            Send("MainMenuPanel", "ShowLeaderboard");
            Assert.Contains("[social] show leaderboards", Printed);

            // A won standard match with 120 coins reports full progress on the normal achievement
            // and a score of 120 on the normal leaderboard.
            PlayStyle();
            EndMatch(true, 120);
            Assert.Contains("[social] report progress GOOGLE_PLAY_ACHIEVEMENT_NORMAL_ID 100", Printed);
            Assert.Contains("[social] report score GOOGLE_PLAY_LEADERBOARD_NORMAL_ID 120", Printed);
        }

        [Fact]
        public void Job07_QuitFadesThenEndsTheApplication()
        {
            StartAfterTutorial();
            // QuitGame is sent without Send's wait so the steps can be timed. At 0.8 s the menu is
            // gone under the fade but quit is not yet requested; by 1.3 s it is.
            GameObject.Find("MainMenuPanel").SendMessage("QuitGame");
            Wait(0.8f);
            Assert.False(Shown("MainMenuPanel"));
            Assert.True(Shown("FadePanel"));
            Assert.False(EngineLoop.quitRequested);
            Wait(0.5f);
            Assert.True(EngineLoop.quitRequested);
        }

        [Fact]
        public void Job17_ProgressIsKeptBetweenStarts()
        {
            Start();
            Wait(11f); // the hold step ends by itself and is saved
            // A second start keeps the hold step done and leaves the shoot step undone.
            Start();
            Assert.True(global.tutorialData.stageMainHoldCompleted);
            Assert.False(global.tutorialData.stageMainShootCompleted);

            StartAfterTutorial();
            PlayStyle();
            // A lost match with 200 coins, then ship 1, sound off and index 3 (Русский) are
            // chosen; all of it must come back after the next start.
            EndMatch(false, 200);
            Send("GameOverPanel", "Quit");
            Send("MainMenuPanel", "ChangeShips");
            Send("ShipPanel", "Next");
            Send("ShipPanel", "Select");
            Send("MainMenuPanel", "ShowSettings");
            Send("SettingsPanel", "ChangeSound");
            Send("SettingsPanel", "ShowLanguagePanel");
            Send("LanguagePanel", "SetLanguage", 3);

            int mark = Printed.Length;
            // Everything comes back: the Russian menu, 200 experience and highscore, ship 1 with
            // its 4 health, and sound off, so Play prints no audio line.
            Start();
            Assert.StartsWith("MainMenuPanel: \"Играть\"", Screen("MainMenuPanel"));
            Assert.Equal(200, global.exp);
            Assert.Equal(200, global.standardHighscore);
            Assert.Equal(1, global.selectedShip);
            Assert.Equal(4, match.ship_maxHealth);
            Assert.Equal(TextLanguage.RU, global.currentLanguage);
            Assert.False(global.soundOn);
            Send("MainMenuPanel", "Play");
            Assert.DoesNotContain("[audio]", Since(mark));
        }

        [Fact]
        public void Job19_AnalyticsEventsCarryVersionAndStyle()
        {
            StartAfterTutorial();
            // Experience 450 opens laser, one Next from standard.
            global.exp = 450;
            PlayStyle(1);
            // Restart from pause reports RestartGame and then a new StartGame; quit from pause
            // reports QuitGame. A lost and a won standard match report LostGame and WinGame with
            // their coins, and Restart from the game-over panel adds only a StartGame.
            Send("HUDPanel", "PauseGame");
            Send("PausePanel", "RestartGame");
            Send("HUDPanel", "PauseGame");
            Send("PausePanel", "QuitGame");
            PlayStyle();
            EndMatch(false, 30);
            Send("GameOverPanel", "Restart");
            EndMatch(true, 40);
            // Output lines may end in \r\n where Environment.NewLine is that, so each event is
            // trimmed of \r before comparing.
            string[] events = Printed.Split('\n').Where(l => l.StartsWith("[analytics]")).ToArray();
            Assert.Equal(new[]
            {
                "[analytics] StartGame Version=2.01, Style=STANDARD", // the tutorial match behind the first start
                "[analytics] StartGame Version=2.01, Style=LASER",
                "[analytics] RestartGame Version=2.01, Style=LASER, Level=0, SubLevel=0, coins=0",
                "[analytics] StartGame Version=2.01, Style=LASER",
                "[analytics] QuitGame Version=2.01, Style=LASER, Level=0, SubLevel=0, coins=0",
                "[analytics] StartGame Version=2.01, Style=STANDARD",
                "[analytics] LostGame Version=2.01, Style=STANDARD, Level=0, SubLevel=0, coins=30",
                "[analytics] StartGame Version=2.01, Style=STANDARD",
                "[analytics] WinGame Version=2.01, Style=STANDARD, Level=0, SubLevel=0, coins=40",
            }, events.Select(l => l.TrimEnd('\r')));
        }
    }
}
