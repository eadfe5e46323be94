/*
 * Checks the progress rules that show up around the menu. It covers how an exp total maps to a
 * level and a remainder, what the game-over panel unlocks and in which order, how per-style
 * highscores are saved, how a broken prefs file is handled, and how the language buttons map to
 * TextLanguage. Each test drives the game through the MenuTest helpers and then checks both the
 * live state and the saved GlobalData.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ProgressRuleTests : MenuTest
    {
        [Fact]
        public void ExpLevelsAndRemainderAtTheThresholds()
        {
            Start(); // game_expLevels: 150, 300, 450, 600, 800, 1000, 1200, 1500
            // Each level costs the next threshold, so level 1 starts at 150 and level 2 at 450.
            // That makes 449 worth 299 into level 1, and 450 worth 0 into level 2. The eight costs
            // add up to 6000, so 6100 stays at the last index, 7, with 100 left over and a cost of
            // 1500.
            int[,] cases =
            {
                // exp, level, exp in the level, cost of the level: inside a level, at a threshold,
                // past the last level
                { 449, 1, 299, 300 }, { 450, 2, 0, 450 }, { 6100, 7, 100, 1500 },
            };
            for (int i = 0; i < cases.GetLength(0); i++)
            {
                global.exp = cases[i, 0];
                Assert.Equal((cases[i, 1], cases[i, 2], cases[i, 3]),
                    (global.GetCurrentExpLevel(), global.GetCurrentExp(), global.GetCurrentExpTotal()));
            }
        }

        [Fact]
        public void GameOverShowsEachLevelsUnlockInOrderWithTryButtons()
        {
            StartAfterTutorial();
            PlayStyle();
            global.exp = 140;
            EndMatch(true, 330); // 470: levels 1 (ship 1) and 2 (laser), then the game is finished
            Assert.False(Shown("QuitButton"));
            Assert.True(Shown("UnlockedShipPanel"));
            Assert.Same(level.config.shipConfigs[1].icon, ui.gameOverPanel.shipVisual.sprite);
            // The panel shows the unlocked ship's health as a fraction of 8, and 4f / 8f is the
            // value expected for ship 1.
            Assert.Equal(4f / 8f, ui.gameOverPanel.healthStatBar.transform.localScale.x);
            Send("GameOverPanel", "CloseShipPanel");
            Wait(1f);
            Assert.Contains("\"Unlocked!\" [laser_icon] \"Your shots are instant beams", Screen("GameOverPanel"));
            Send("GameOverPanel", "CloseStylePanel");
            Wait(1f);
            Assert.Contains("[infinite_icon]", Screen("GameOverPanel"));
            Assert.True(Saved().gameFinished);
            // TryStyle starts a new match in the unlock shown last, INFINITE here, and hides the
            // panel.
            Send("GameOverPanel", "TryStyle");
            Assert.Equal(StyleType.INFINITE, match.match_style);
            Assert.True(level.currentStage.stageData.stageStarted);
            Assert.False(Shown("GameOverPanel"));

            EndMatch(false, 450); // 920: level 3, ship 2
            Assert.Same(level.config.shipConfigs[2].icon, ui.gameOverPanel.shipVisual.sprite);
            // TryShip keeps the INFINITE style, and 5 * 25 is the max shield expected for ship 2.
            Send("GameOverPanel", "TryShip");
            Assert.Equal(StyleType.INFINITE, match.match_style);
            Assert.Equal(5 * 25, match.ship_maxShield);
            Assert.Equal(920, Saved().exp);
        }

        [Fact]
        public void HighscoreIsSavedPerStyleOnlyWhenBeaten()
        {
            StartAfterTutorial();
            PlayStyle();
            global.exp = 4500; // top level: no experience is added and nothing unlocks
            EndMatch(false, 300);
            // The first score in a style becomes its best and is saved at once. A lower score
            // later leaves the saved best at 300.
            Assert.Contains("\"Score: 300\" \"Best: 300\"", Screen("GameOverPanel"));
            Assert.Equal(300, Saved().standardHighscore);
            Send("GameOverPanel", "Restart");
            EndMatch(false, 100);
            Assert.Contains("\"Score: 100\" \"Best: 300\" \"Max level reached\"", Screen("GameOverPanel"));
            Assert.Equal(300, Saved().standardHighscore);

            Send("GameOverPanel", "Restart");
            // LASER keeps its own record, so 50 becomes the laser best while standardHighscore
            // keeps 300.
            match.match_style = StyleType.LASER;
            EndMatch(false, 50);
            Assert.Contains("\"Score: 50\" \"Best: 50\"", Screen("GameOverPanel"));
            GlobalData saved = Saved();
            Assert.Equal((50, 300), (saved.laserHighscore, saved.standardHighscore));
        }

        [Fact]
        public void UnreadablePrefsStartAFreshGame()
        {
            // The inner GlobalData string is JSON cut off before its closing brace, so it cannot
            // be read.
            File.WriteAllText(PrefsFile, "{\"GlobalData\":\"{\\\"exp\\\":12\"}");
            Start();
            // An unreadable save is treated as a first run: the tutorial starts, exp is 0, the
            // file is rewritten with exp 0, and no exception text is printed.
            Assert.True(match.isTutorial);
            Assert.True(level.currentStage.stageData.stageStarted);
            Assert.Equal(0, global.exp);
            Assert.Equal(0, Saved().exp);
            Assert.DoesNotContain("Exception", Printed);
        }

        [Fact]
        public void LanguagePanelNumbersFollowTextLanguageOrder()
        {
            StartAfterTutorial();
            string[] back = { "Back", "Volver", "Voltar", "Назад", "戻る", "返回" };
            Send("MainMenuPanel", "ShowSettings");
            // n runs one past the last button. Values 0 to 5 select each TextLanguage in enum
            // order, and 6 leaves the choice made at 5, CH. The back array uses the same order, so
            // the settings screen's last label can be checked in the selected language.
            for (int n = 0; n <= 6; n++)
            {
                Send("SettingsPanel", "ShowLanguagePanel");
                Send("LanguagePanel", "SetLanguage", n);
                TextLanguage expected = n > 5 ? TextLanguage.CH : (TextLanguage)n; // no such button: unchanged
                Assert.Equal(expected, Saved().currentLanguage);
                Assert.EndsWith("\"" + back[(int)expected] + "\"", Screen("SettingsPanel"));
            }
        }
    }
}
