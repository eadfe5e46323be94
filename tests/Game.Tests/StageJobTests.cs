/*
 * End-to-end stage tests that start a match from the menu and steer it with keys and panel
 * messages. StageTest supplies the shared steps. Play starts a match with a chosen exp, WaitFor
 * polls a condition in 0.1 s waits, SkipTo ends stages with X until a given main sub-level runs,
 * and Saved reads one field from the prefs file. StageJobTests uses these to cover the interludes
 * between sub-levels, the shop, rune choice, the final rune and boss, pausing and the game-over
 * results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Helpers of the stage tests: a match started from the menu, waits on a condition, and the
    /// developer key X to end the current stage.
    /// </summary>
    public abstract class StageTest : GameTest
    {
        /// <summary>
        /// This is compared by reference with level.currentStage to tell when play is back in the
        /// main stage.
        /// </summary>
        protected MainStage main { get { return level.mainStage; } }

        protected void Play(int exp = 0)
        {
            // exp is set after the tutorial start and before Play, so the game-over panel later
            // counts from this total; Job16 starts at 440.
            StartAfterTutorial(true);
            global.exp = exp;
            Send("MainMenuPanel", "Play");
            Send("StylePanel", "Select");
        }

        protected bool WaitFor(Func<bool> done, float seconds = 30f)
        {
            // Waits 0.1 s at a time until done is true or about the given number of seconds has
            // passed. done is checked once more after the loop, so a condition that turns true on
            // the last wait still returns true.
            for (float t = 0; t < seconds && !done(); t += 0.1f)
            {
                Wait(0.1f);
            }
            return done();
        }

        /// <summary>Ends stages with X until the main stage of the given sub-level is on.</summary>
        protected void SkipTo(int lvl, int sub)
        {
            // Each pass taps X and waits 1.5 s for the next stage to load. The loop stops only
            // when the level, the sub-level and the main stage all match, so an interlude stage at
            // the right sub-level is skipped as well.
            while (match.match_level != lvl || match.match_subLevel != sub || level.currentStage != main)
            {
                Hold(KeyCode.X, 0.05f);
                Wait(1.5f);
            }
        }

        /// <summary>A field of the global data saved in the prefs file.</summary>
        protected string Saved(string field)
        {
            // GlobalData is stored as a JSON string inside the prefs JSON, so it is parsed twice.
            // ToString gives the raw text of a number and True or False for a boolean, which is
            // why Job15 compares with "False".
            string file = System.IO.File.ReadAllText(System.IO.Path.Combine(prefsFolder, "playerprefs.json"));
            string data = JsonDocument.Parse(file).RootElement.GetProperty("GlobalData").GetString();
            return JsonDocument.Parse(data).RootElement.GetProperty(field).ToString();
        }

        protected static MainBullet[] Bullets(MainBulletType type)
        {
            // Finds every active MainBullet in the scene and keeps those of the given type.
            return UnityEngine.Object.FindObjectsOfType<MainBullet>().Where(b => b.type == type).ToArray();
        }
    }

    public class StageJobTests : StageTest
    {
        [Fact]
        public void Job11_OtherStagesComeBetweenMainSubLevels()
        {
            Play();
            Hold(KeyCode.KeypadPlus, 0.05f);
            HashSet<StageType> seen = new HashSet<StageType>();
            // Each pass ends the current main sub-level with X and expects an interlude stage, not
            // MAIN. Play must then return to main sub-level i and its shop. Three passes must show
            // three different interlude types.
            for (int i = 1; i <= 3; i++)
            {
                Hold(KeyCode.X, 0.05f);
                Wait(3f);
                StageBase s = level.currentStage;
                Assert.NotEqual(StageType.MAIN, s.stageType);
                seen.Add(s.stageType);
                if (s is MirrorStage)
                {
                    // For a mirror stage the speed factor is raised, so the check below also
                    // covers speeds other than the default of 1.
                    match.match_speedFactor = 1.5f;
                }
                Vector2 at = s.ship.GetPosXY();
                // Holding right for 0.4 s must move the ship, which shows the interlude accepts
                // input.
                Hold(KeyCode.RightArrow, 0.4f);
                Assert.NotEqual(at, s.ship.GetPosXY());
                int coins = match.GetCoins();
                Assert.True(WaitFor(() => s.stageData.activeEnemies.Count > 0));
                if (s is MirrorStage)
                {
                    // Off speed factor 1, a mirror obstacle's pieces still reach their row at the ship's height.
                    EnemyBase e = s.stageData.activeEnemies[0];
                    // Steps one frame at a time until the obstacle reaches the ship's height or is
                    // disabled. Every active piece must then sit at local y 0, within 0.1.
                    while (e.gameObject.activeSelf && e.GetPosY() > s.ship.GetPosY())
                    {
                        Wait(1f / 60f);
                    }
                    Assert.All(e.pieces.Where(p => p.gameObject.activeSelf), p => Assert.Equal(0f, p.transform.localPosition.y, 0.1f));
                }
                Assert.True(WaitFor(() => level.currentStage == main));
                // The ship is left in the enemies' path, so the interlude must cost coins. The
                // failure message names the stage type.
                Assert.True(match.GetCoins() < coins, s.stageType + " touch costs no coins");
                Assert.Equal(0, match.match_enemiesKilled);
                Assert.Equal(i, match.match_subLevel);
                Assert.True(WaitFor(() => Shown("ShopPanel"), 3f));
                Send("ShopPanel", "Continue");
            }
            Assert.Equal(3, seen.Count);
        }

        [Fact]
        public void Job12_ShopSellsHealthShieldAndAmmoBeforeLaterSubLevels()
        {
            Play();
            for (int i = 0; i < 4; i++)
            {
                Hold(KeyCode.KeypadPlus, 0.05f);
            }
            Hold(KeyCode.J, 0.05f);
            SkipTo(0, 1);
            Assert.True(WaitFor(() => Shown("ShopPanel"), 3f));
            ShopPanel shop = ui.shopPanel;
            Assert.Equal("Heal", shop.healthLabel.text);
            Assert.Equal("40", shop.healthCoinText.text);
            // Healing costs 40 and takes coins from 400 to 360. Once health is full, the first
            // slot turns into a max health upgrade for 80, which leaves 280.
            Send("ShopPanel", "Select", 0);
            Assert.Equal(3, match.ship_health);
            Assert.Equal(360, match.GetCoins());
            Assert.Equal("Max health", shop.healthLabel.text);
            Assert.Equal("80", shop.healthCoinText.text);
            Send("ShopPanel", "Select", 0);
            Assert.Equal(4, match.ship_maxHealth);
            Assert.Equal(4, match.ship_health);
            Send("ShopPanel", "Select", 1);
            Assert.Equal(125f, match.ship_maxShield);
            // Five ammo purchases bring max ammo to 200, and then the ammo button is hidden. The
            // shield and ammo purchases together cost 250, taking coins from 280 to 30.
            for (int i = 0; i < 5; i++)
            {
                Send("ShopPanel", "Select", 2);
            }
            Assert.Equal(200f, match.ship_maxAmmo);
            Assert.False(shop.ammoBuyButton.gameObject.activeSelf);
            Assert.Equal(30, match.GetCoins());
            Assert.Equal("notEnoughBuySprite", shop.shieldBuyButton.sprite.name);
            // With too few coins for the shield, the purchase changes neither the shield nor the
            // coins and only plays the notEnoughCoins sound.
            Send("ShopPanel", "Select", 1);
            Assert.Equal(125f, match.ship_maxShield);
            Assert.Equal(30, match.GetCoins());
            Assert.Contains("[audio] play notEnoughCoins", Printed);
            Send("ShopPanel", "Continue");
            Assert.False(Shown("ShopPanel"));
            Assert.True(main.stageData.stageStarted);
            Assert.True(Shown("PauseButton"));
        }

        [Fact]
        public void Job13_RunePanelAtEachNewLevelOffersThreeRunes()
        {
            Play();
            SkipTo(1, 0);
            Assert.True(WaitFor(() => Shown("RunePanel"), 2f));
            // While the rune panel is open, the main stage waits for a rune to be chosen.
            Assert.False(main.stageData.stageStarted);
            RunePanel panel = ui.runePanel;
            List<string> offered = new List<string>();
            // The index walks 0, 1, 2. The third Next is sent while the next button is hidden and
            // leaves the index at 2, so Previous lands on offered[1].
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(i > 0, panel.previousButton.activeSelf);
                Assert.Equal(i < 2, panel.nextButton.activeSelf);
                offered.Add(panel.visual.sprite.name + ": " + panel.descriptionText.text);
                Send("RunePanel", "Next");
            }
            Assert.Equal(3, offered.Distinct().Count());
            Send("RunePanel", "Previous");
            string chosen = panel.visual.sprite.name.Replace("_icon", "");
            Assert.Equal(offered[1], panel.visual.sprite.name + ": " + panel.descriptionText.text);
            Send("RunePanel", "Select");
            Assert.False(Shown("RunePanel"));
            Assert.True(main.stageData.stageStarted);
            // Reads every public MatchData field whose name starts with rune_ as a bool. Exactly
            // one must be set: the chosen sprite name without "_icon".
            string[] taken = typeof(MatchData).GetFields().Where(f => f.Name.StartsWith("rune_") && (bool)f.GetValue(match)).Select(f => f.Name).ToArray();
            Assert.Equal(new[] { "rune_" + chosen }, taken);
        }

        [Fact]
        public void Job14_LastSubLevelRuneEndsLevelAndBossWinsGame()
        {
            Play();
            Hold(KeyCode.K, 0.05f);
            SkipTo(0, 3);
            // Destroying the rune prop at the last sub-level (0, 3) ends level 0, so level 1
            // starts at sub-level 0 with a rune panel.
            Prop<MainEnemy_Rune>();
            Assert.True(WaitFor(() => Shown("RunePanel"), 3f));
            Assert.Equal(1, match.match_level);
            Assert.Equal(0, match.match_subLevel);
            SkipTo(4, 3);
            // At sub-level 3 of level 4, destroying the boss prop wins the game. The medal panel
            // appears first, and closing it shows Victory.
            Prop<MainEnemy_Boss>();
            Assert.True(WaitFor(() => ui.gameOverPanel.medalPanel.activeInHierarchy, 3f));
            Assert.Contains("[analytics] WinGame", Printed);
            Send("GameOverPanel", "CloseMedalPanel");
            Assert.Equal("Victory", ui.gameOverPanel.titleText.text);
        }

        /// <summary>
        /// Starts the shown sub-level from the shop, waits for its prop of type T and shoots it
        /// until it is gone.
        /// </summary>
        void Prop<T>() where T : MainEnemy
        {
            Assert.True(WaitFor(() => Shown("ShopPanel"), 3f));
            Send("ShopPanel", "Continue");
            T prop = null;
            // The prop is assigned inside the condition, so the first active prop of type T found
            // within 10 s is kept.
            Assert.True(WaitFor(() => (prop = main.stageData.activeProps.OfType<T>().FirstOrDefault()) != null, 10f));
            for (int i = 0; i < 40 && prop.gameObject.activeSelf; i++)
            {
                // Fires up to 40 SHIP2 bullets, 0.2 s apart, from one unit below the prop straight
                // up at it, owned by the main ship. The loop stops early once the prop is
                // disabled.
                BulletsLogic.instance.Shoot(prop.GetPosXY() - new Vector2(0, 1), new Vector2(0, 1), main.mainShip.gameObject, MainBulletType.SHIP2, false);
                Wait(0.2f);
            }
            Assert.False(prop.gameObject.activeSelf);
        }

        [Fact]
        public void Job15_PauseContinuesAfterASecondRestartsQuitsAndTogglesSound()
        {
            Play();
            Send("HUDPanel", "PauseGame");
            Assert.True(StateManager.instance.paused);
            Assert.True(Shown("PausePanel"));
            float time = match.match_gameTime;
            Wait(1f);
            // Game time must not advance during a second of pause.
            Assert.Equal(time, match.match_gameTime);
            Assert.Equal("Sound: On", ui.pausePanel.soundButtonText.text);
            Send("PausePanel", "ChangeSound");
            Assert.Equal("Sound: Off", ui.pausePanel.soundButtonText.text);
            Assert.Equal("False", Saved("soundOn"));
            // Only output printed after this mark is checked, so sounds played before continuing
            // don't count.
            int mark = Printed.Length;
            Send("PausePanel", "ContinueGame");
            Assert.False(Shown("PausePanel"));
            // ContinueGame hides the panel at once but stays paused for a short while. Play
            // resumes within 0.6 s, with no audio printed while the sound is off.
            Assert.True(StateManager.instance.paused);
            Wait(0.6f);
            Assert.False(StateManager.instance.paused);
            Assert.DoesNotContain("[audio]", Printed.Substring(mark));
            Send("HUDPanel", "PauseGame");
            Send("PausePanel", "ChangeSound");
            Assert.True(global.soundOn);
            MatchData before = match;
            Send("PausePanel", "RestartGame");
            // RestartGame replaces the MatchData object and starts the main stage unpaused.
            Assert.NotSame(before, match);
            Assert.False(StateManager.instance.paused);
            Assert.True(main.stageData.stageStarted);
            Assert.Contains("[analytics] RestartGame", Printed);
            Send("HUDPanel", "PauseGame");
            Send("PausePanel", "QuitGame");
            Assert.True(Shown("MainMenuPanel"));
            Assert.False(Shown("PausePanel"));
            Assert.Contains("[analytics] QuitGame", Printed);
        }

        [Fact]
        public void Job16_GameOverShowsResultsFillsExperienceAndUnlocks()
        {
            // 440 exp is 290 into level 1, whose cost is 300, hence the "290/300" text shown
            // before the score is added.
            Play(440);
            Hold(KeyCode.KeypadPlus, 0.05f);
            // Waits for an enemy near x 4.5 and below y 12.5, then holds right for 1.2 s so the
            // ship runs into it and the match ends.
            Assert.True(WaitFor(() => main.stageData.activeEnemies.Any(e => Mathf.Abs(e.GetPosX() - 4.5f) < 0.2f && e.GetPosY() < 12.5f)));
            Hold(KeyCode.RightArrow, 1.2f);
            Assert.True(WaitFor(() => Shown("GameOverPanel")));
            GameOverPanel over = ui.gameOverPanel;
            Wait(1f);
            int score = (int)match.match_coinsCollected;
            Assert.True(score > 100);
            Assert.Equal("Defeat", over.titleText.text);
            Assert.Equal(TimeSpan.FromSeconds((int)match.match_gameTime).ToString(@"mm\:ss"), over.gameTimeText.text);
            Assert.Equal("1", over.enemiesKilledText.text);
            Assert.Equal("1-1", over.levelReachedText.text);
            Assert.Equal("Score: " + score, over.scoreText.text);
            Assert.Equal("Best: " + score, over.highScoreText.text);
            Assert.Equal(score.ToString(), Saved("standardHighscore"));
            Assert.Equal("Next reward: 290/300", over.currentExpLevelText.text);
            Wait(1.5f);
            Assert.InRange(over.expBar.percent, 0.01f, 0.9f);
            // Any score over 100 takes exp past 450, where level 2 starts, so the style panel
            // appears with the laser unlock.
            Assert.True(WaitFor(() => over.stylePanel.activeSelf, 5f));
            // The score is coins collected cast to int, which drops the fraction, so the new total
            // may be one above 440 + score.
            Assert.InRange(global.exp, 440 + score, 441 + score);
            Assert.Equal(global.exp.ToString(), Saved("exp"));
            Assert.Equal(ui.gameOverPanel.descriptionText.text, level.config.styleConfig.laser_description.GetText());
            Send("GameOverPanel", "TryStyle");
            Assert.Equal(StyleType.LASER, match.match_style);
            Assert.True(main.stageData.stageStarted);
            Assert.False(Shown("GameOverPanel"));
            foreach (string button in new[] { "Restart", "Quit" })
            {
                MatchData before = match;
                // Alpha2 ends each new LASER match. Nothing new unlocks, so the quit and
                // play-again buttons show without the style or ship panels.
                Hold(KeyCode.Alpha2, 0.05f);
                Assert.True(WaitFor(() => over.quitButton.activeSelf && over.playAgainButton.activeSelf, 10f));
                Assert.False(over.stylePanel.activeSelf || over.shipPanel.activeSelf);
                Send("GameOverPanel", button);
                Assert.NotSame(before, match);
                Assert.False(Shown("GameOverPanel"));
            }
            Assert.True(Shown("MainMenuPanel"));
            // Split yields one more part than there are matches, so this counts the StartGame
            // lines for LASER, and two are expected.
            Assert.Equal(2, Printed.Split("StartGame Version=2.01, Style=LASER").Length - 1);
        }
    }
}
