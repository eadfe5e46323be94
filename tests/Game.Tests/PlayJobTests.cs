/*
 * Plays whole matches through keys, touch messages and developer keys, and checks shooting, the
 * laser, the first-game tutorial, the developer keys and the scrolling backgrounds. PlayTest,
 * shared with the combat tests, supplies the way in. Play goes from the main menu into a chosen
 * style with enough experience to open it, and WaitFor polls a condition frame by frame. Bullets
 * splits ship shots from all others, Spawn takes an enemy from the game's pool and places it, and
 * Saved reads the tutorial flags from the prefs file. PlayJobTests adds helpers that tap HUD
 * buttons, skip a stage, fire a timed shot and aim at moving enemies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The helpers that the play and combat tests share.</summary>
    public abstract class PlayTest : GameTest
    {
        /// <summary>
        /// One frame at 60 per second, the step of every polling loop here.
        /// </summary>
        protected const float Frame = 1f / 60f;
        protected MainShip Ship { get { return level.mainStage.mainShip; } }

        /// <summary>A later start, Play, the style `next` slots after standard, Select.</summary>
        protected void Play(bool develop = false, int next = 0)
        {
            StartAfterTutorial(develop);
            // Experience this high keeps the chosen style slot from being locked, which Job03
            // shows happening at 450.
            global.exp = 100000;
            Send("MainMenuPanel", "Play");
            // next = 1 gives laser, as Job09 uses.
            for (int i = 0; i < next; i++) Send("StylePanel", "Next");
            Send("StylePanel", "Select");
        }

        protected void WaitFor(Func<bool> done, float max = 30f)
        {
            // The condition is checked before each frame, so a condition already true costs no
            // time; after max seconds of frames the test fails.
            for (float t = 0; !done(); t += Frame)
            {
                Assert.True(t < max, "waited in vain");
                Wait(Frame);
            }
        }

        protected MainBullet[] Bullets(bool ship)
        {
            // IsShipBullet separates the ship's own shots; reflected and explosion bullets fall on
            // the other side with the enemy shots.
            return UnityEngine.Object.FindObjectsOfType<MainBullet>().Where(b => b.IsShipBullet() == ship).ToArray();
        }

        /// <summary>An enemy of the main stage's list taken from the game's pool, standing at (x, y).</summary>
        protected MainEnemy Spawn(EnemyType type, float x, float y, bool infinite = true)
        {
            // The prefab is taken from the main stage's enemy list at the type's value less 3, and
            // the pooled copy is parented under the stage.
            MainEnemy e = EnemiesLogic.instance.GetMainEnemy((MainEnemy)level.mainStage.enemyPatterns.enemies[(int)type - 3], level.mainStage.transform);
            // Both stage references are set before ResetEnemy runs.
            e.mainStage = level.mainStage;
            e.parentStage = level.mainStage;
            // With infinite false, the enemy leaves and is deactivated within seconds, which the
            // kill test waits for.
            e.SetPath(null, infinite);
            e.ResetEnemy();
            e.SetPosXY(x, y);
            return e;
        }

        protected TutorialData Saved()
        {
            string json = File.ReadAllText(Path.Combine(prefsFolder, "playerprefs.json"));
            // Same double parse as the menu tests' Saved, keeping only the tutorial flags.
            return JsonUtility.FromJson<GlobalData>(System.Text.Json.JsonDocument.Parse(json).RootElement.GetProperty("GlobalData").GetString()).tutorialData;
        }
    }

    /// <summary>Jobs 8, 9, 10, 18 and 20, played through the scene the host builds.</summary>
    public class PlayJobTests : PlayTest
    {
        void Touch(string method)
        {
            // Touch buttons are messages to the HUD panel; unlike Send there is no wait, so the
            // caller keeps the timing.
            GameObject.Find("HUDPanel").SendMessage(method, null);
        }

        /// <summary>Ends the stage by the developer key X; a shop on the way is continued.</summary>
        void SkipStage()
        {
            // X ends the stage only in a develop build, as Job18 checks. The 4 s cover the
            // transition and any shop between stages.
            Hold(KeyCode.X, Frame);
            Wait(4f);
            if (Shown("ShopPanel")) Send("ShopPanel", "Continue");
        }

        /// <summary>Presses, holds for the given time, releases; returns the ship's new shot.</summary>
        MainBulletType Fire(Action press, Action release, float hold)
        {
            // Fire checks that the shot costs more than 10 ammo and that exactly one ship shot is
            // in flight, so callers wait between shots for the last one to leave.
            float ammo = match.ship_ammo;
            press();
            Wait(hold);
            // The second charge effect is on only for holds longer than 1 s: off for a 0.2 s hold,
            // on for a 1.2 s hold.
            Assert.Equal(hold > 1, Ship.charging2VFX.activeSelf);
            release();
            Wait(Frame);
            Assert.True(match.ship_ammo < ammo - 10f);
            return Bullets(true).Single().type;
        }

        bool HostileNear(float distance)
        {
            // Transform positions are Vector3 and convert to Vector2 by dropping z, so the
            // distance is measured in the plane.
            return Bullets(false).Any(b => !b.IsFriendlyBullet() && Vector2.Distance(b.transform.position, Ship.transform.position) < distance);
        }

        [Fact]
        public void Job08_KeysAndTouchButtonsShieldAndShootWhileEnemiesRunAndShootUntilDefeat()
        {
            Play();
            // The same steps run with the arrow keys, with A and D, and with the HUD's touch
            // messages. Left raises the shield while held, a right tap fires SHIP1 and a 1.2 s
            // hold fires SHIP2.
            var sides = new (Action, Action, Action, Action)[]
            {
                (() => EngineLoop.Press(KeyCode.LeftArrow), () => EngineLoop.Release(KeyCode.LeftArrow), () => EngineLoop.Press(KeyCode.RightArrow), () => EngineLoop.Release(KeyCode.RightArrow)),
                (() => EngineLoop.Press(KeyCode.A), () => EngineLoop.Release(KeyCode.A), () => EngineLoop.Press(KeyCode.D), () => EngineLoop.Release(KeyCode.D)),
                (() => Touch("PressLeft"), () => Touch("ReleaseLeft"), () => Touch("PressRight"), () => Touch("ReleaseRight")),
            };
            foreach (var (pressLeft, releaseLeft, pressRight, releaseRight) in sides)
            {
                pressLeft();
                Wait(0.5f);
                Assert.True(Ship.shield.activeSelf);
                releaseLeft();
                Wait(Frame * 2);
                Assert.False(Ship.shield.activeSelf);
                Assert.Equal(MainBulletType.SHIP1, Fire(pressRight, releaseRight, 0.2f));
                // The waits let each shot leave, since Fire needs a single ship shot.
                Wait(2f);
                Assert.Equal(MainBulletType.SHIP2, Fire(pressRight, releaseRight, 1.2f));
                Wait(3f);
            }

            // Arriving enemies move within 0.5 s and shoot near the ship. With no defence the
            // ship's health reaches 0, and the Defeat panel follows after the delay.
            WaitFor(() => level.mainStage.stageData.activeEnemies.Count > 0);
            EnemyBase enemy = level.mainStage.stageData.activeEnemies[0];
            Vector3 from = enemy.transform.position;
            Wait(0.5f);
            Assert.NotEqual(from, enemy.transform.position);
            WaitFor(() => HostileNear(3f));
            WaitFor(() => match.ship_health == 0);
            Assert.False(Shown("GameOverPanel"));
            Wait(1f);
            Assert.Equal("Defeat", ui.gameOverPanel.titleText.text);
        }

        /// <summary>Taps right whenever a shot fired now would meet an enemy, until done.</summary>
        void ShootEnemies(Func<bool> done, float max = 60f)
        {
            // Keeps each enemy's last x positions, seven at most, to estimate its sideways speed
            // over six frames.
            var seen = new Dictionary<EnemyBase, Queue<float>>();
            for (float t = 0; !done(); t += Frame)
            {
                Assert.True(t < max, "shot in vain");
                Vector3 ship = Ship.transform.position;
                foreach (EnemyBase e in level.currentStage.stageData.activeEnemies.ToArray())
                {
                    Vector3 p = e.transform.position;
                    if (!seen.TryGetValue(e, out var xs)) seen[e] = xs = new Queue<float>();
                    xs.Enqueue(p.x);
                    if (xs.Count > 6)
                    {
                        // v is the x change across six frames divided by their time. flight treats
                        // 12 times the speed factor as the shot's climb rate from 0.6 above the
                        // ship, plus two frames for the tap. For an enemy 9 units above the ship
                        // at factor 1, flight = 8.4 / 12 + 0.033 ≈ 0.73 s.
                        float v = (p.x - xs.Dequeue()) / (6 * Frame), flight = (p.y - ship.y - 0.6f) / (12f * match.match_speedFactor) + 2 * Frame;
                        // A tap is made only if the predicted x is within 0.15 of the ship, no
                        // ship shot is in flight and ammo is above 20. The queue is then cleared,
                        // so the next estimate uses positions from after the tap.
                        if (Mathf.Abs(p.x + v * flight - ship.x) < 0.15f && Bullets(true).Length == 0 && match.ship_ammo > 20)
                        {
                            Hold(KeyCode.RightArrow, Frame);
                            xs.Clear();
                        }
                    }
                }
                Wait(Frame);
            }
        }

        [Fact]
        public void Job09_LaserBeamHitsFirstInLineAtOnce()
        {
            Play(next: 1);
            Assert.Equal(StyleType.LASER, match.match_style);
            // Both scouts stand at x 4.5, the nearer at y 8 and the farther at y 12.
            MainEnemy near = Spawn(EnemyType.MAIN_SCOUT, 4.5f, 8f), far = Spawn(EnemyType.MAIN_SCOUT, 4.5f, 12f);
            EngineLoop.Press(KeyCode.RightArrow);
            Wait(0.2f);
            EngineLoop.Release(KeyCode.RightArrow);
            // One frame after the tap the beam has already hit: the near scout is gone, the far
            // one is untouched and the beam's end point stops at y 8. The beam is gone 0.2 s
            // later.
            Wait(Frame);
            MainBulletLaser beam = UnityEngine.Object.FindObjectsOfType<MainBulletLaser>().Single();
            Assert.Equal(MainBulletType.LASER1, beam.type);
            Assert.False(near.gameObject.activeSelf);
            Assert.True(far.gameObject.activeSelf);
            Assert.Equal(8f, beam.lineRenderer.GetPosition(1).y, 0.01);
            Assert.Contains("[audio] play bulletMainLaser", Printed);
            Wait(0.2f);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<MainBulletLaser>());
        }

        [Fact]
        public void Job10_FirstGameTeachesEachStepAndSavesIt()
        {
            // A develop build, so the developer key X can skip stages later on.
            Start(true);
            TutorialPanel tutorial = ui.tutorialPanel;
            Wait(2.5f);
            Assert.True(tutorial.stageMainHoldPanel.activeInHierarchy);
            // A right press during the hold step fires nothing.
            Hold(KeyCode.RightArrow, 0.3f);
            Assert.Empty(Bullets(true));
            // The hold step ends on its own within 10 s and is saved; the ammo panel then shows
            // while the shield panel stays hidden.
            WaitFor(() => tutorial.stageMainShootPanel.activeInHierarchy, 10f);
            Assert.True(Saved().stageMainHoldCompleted);
            Assert.True(ui.hudPanel.shipAmmoPanel.activeSelf);
            Assert.False(ui.hudPanel.shipShieldPanel.activeSelf);
            Assert.False(Saved().stageMainShootCompleted);
            // The shoot step ends while ShootEnemies hits enemies; it is saved and the shield
            // panel shows, while the health panel is still hidden.
            ShootEnemies(() => tutorial.stageMainShieldPanel.activeInHierarchy);
            Assert.True(Saved().stageMainShootCompleted);
            Assert.True(ui.hudPanel.shipShieldPanel.activeSelf);
            Assert.False(ui.hudPanel.shipHealthPanel.activeSelf);
            Assert.False(Saved().stageMainShieldCompleted);
            // The shield is raised once a charger starts charging. The reflection finishes the
            // shield step within 5 s, saves it and shows the health panel.
            WaitFor(() => UnityEngine.Object.FindObjectsOfType<MainEnemy_Charger>().Any(c => c.chargingParticles.activeSelf));
            EngineLoop.Press(KeyCode.LeftArrow);
            WaitFor(() => tutorial.stageMainBarsPanel.activeInHierarchy, 5f);
            EngineLoop.Release(KeyCode.LeftArrow);
            Assert.Contains("[audio] play shipShieldReflect", Printed);
            Assert.True(Saved().stageMainShieldCompleted);
            Assert.True(ui.hudPanel.shipHealthPanel.activeSelf);
            Assert.False(Saved().stageMainBarsCompleted);
            // The bars step ends within 9.5 s and is saved, with neither it nor the charge step on
            // screen.
            Wait(9.5f);
            Assert.True(Saved().stageMainBarsCompleted);
            Assert.False(tutorial.stageMainBarsPanel.activeInHierarchy || tutorial.stageMainChargePanel.activeInHierarchy);

            // Skipping goes to the circle stage with its tutorial. 3 s of left does not end that
            // tutorial, 0.5 s of right does, and it is saved.
            Hold(KeyCode.X, Frame);
            WaitFor(() => tutorial.stageCirclePanel.activeInHierarchy, 5f);
            Assert.Equal(StageType.CIRCLE, level.currentStage.stageType);
            Hold(KeyCode.LeftArrow, 3f);
            Assert.True(tutorial.stageCirclePanel.activeInHierarchy);
            Hold(KeyCode.RightArrow, 0.5f);
            Assert.False(tutorial.stageCirclePanel.activeInHierarchy);
            Assert.True(Saved().stageCircleCompleted);

            // Each step ends the stage: the main stage of the next sub-level, or a stage with its tutorial.
            foreach (GameObject panel in new[] { null, tutorial.stageDodgePanel, null, tutorial.stageMirrorPanel, null })
            {
                // null means the stage reached is the main stage again; otherwise the named
                // tutorial panel must be up.
                SkipStage();
                Assert.True(panel == null ? level.currentStage == level.mainStage : panel.activeInHierarchy);
            }
            // Sub-level 3 brings the charge step; two charged shots of 1.2 s each finish and save
            // it.
            WaitFor(() => tutorial.stageMainChargePanel.activeInHierarchy, 5f);
            Assert.Equal(3, match.match_subLevel);
            Assert.False(Saved().stageMainChargeCompleted);
            for (int i = 0; i < 2; i++)
            {
                Hold(KeyCode.RightArrow, 1.2f);
                Wait(1f);
            }
            Assert.True(Saved().stageMainChargeCompleted);
        }

        [Fact]
        public void Job18_DeveloperKeysWithDevelopOnly()
        {
            Play();
            // Without develop, none of these keys acts. Afterwards the bars step is still saved as
            // done and there is no 9:16 frame and no game over. Coins, health, stage, language and
            // ship keep their start values, and no screenshot is written.
            foreach (KeyCode k in new[] { KeyCode.End, KeyCode.M, KeyCode.Alpha2, KeyCode.KeypadPlus, KeyCode.J, KeyCode.X, KeyCode.N, KeyCode.F2, KeyCode.Keypad1 }) Hold(k, Frame);
            Wait(1.5f);
            Assert.True(Saved().stageMainBarsCompleted);
            Assert.False(level.force_9x16 || Shown("GameOverPanel"));
            Assert.Equal((0, 3, StageType.MAIN, TextLanguage.EN, 0), (match.GetCoins(), match.ship_health, level.currentStage.stageType, global.currentLanguage, global.selectedShip));
            Assert.Empty(Directory.GetFiles(prefsFolder, "*.png"));

            // With develop, KeypadPlus adds 100 coins and KeypadMinus takes them away; J costs one
            // health and H restores one.
            Play(develop: true);
            Hold(KeyCode.KeypadPlus, Frame);
            Assert.Equal(100, match.GetCoins());
            Hold(KeyCode.KeypadMinus, Frame);
            Assert.Equal(0, match.GetCoins());
            Hold(KeyCode.J, Frame);
            Assert.Equal(2, match.ship_health);
            Hold(KeyCode.H, Frame);
            Assert.Equal(3, match.ship_health);
            // 2 s lets the invincibility from J run out. After one K, J costs nothing; after a
            // second K it costs one again.
            Wait(2f);
            Hold(KeyCode.K, Frame);
            Hold(KeyCode.J, Frame);
            Assert.Equal(3, match.ship_health);
            Hold(KeyCode.K, Frame);
            Hold(KeyCode.J, Frame);
            Assert.Equal(2, match.ship_health);

            // M switches the 9:16 frame on and off. Comma sets the wrapper width to 1920 / 2.17 ≈
            // 884.8, and a second press sets it back to 1080.
            Hold(KeyCode.M, Frame);
            Assert.True(level.force_9x16);
            Hold(KeyCode.M, Frame);
            Hold(KeyCode.Comma, Frame);
            Assert.Equal(1920f / 2.17f, ui.wrapper.sizeDelta.x, 0.1);
            Hold(KeyCode.Comma, Frame);
            Assert.Equal(1080f, ui.wrapper.sizeDelta.x);

            // N moves one language on: one step goes from EN to ES, five more come back to EN.
            Hold(KeyCode.N, Frame);
            Assert.Equal(TextLanguage.ES, global.currentLanguage);
            for (int i = 0; i < 5; i++) Hold(KeyCode.N, Frame);
            Assert.Equal(TextLanguage.EN, global.currentLanguage);
            // F1 to F5 select ships 0 to 4, and the dodge stage's ship takes the sprite too; going
            // from F5 down shows each key sets its own index.
            KeyCode[] ships = { KeyCode.F1, KeyCode.F2, KeyCode.F3, KeyCode.F4, KeyCode.F5 };
            for (int i = 4; i >= 0; i--)
            {
                Hold(ships[i], Frame);
                Assert.Equal(i, global.selectedShip);
                Assert.Equal(level.config.shipConfigs[i].healthySprite, level.dodgeStage.ship.healthySprite);
            }
            // Keypad1 to Keypad4 write screenshots whose names end in x1 to x4. For a name ending
            // "_x3.png", the last six characters are "x3.png" and the first two of those are "x3".
            foreach (KeyCode k in new[] { KeyCode.Keypad1, KeyCode.Keypad2, KeyCode.Keypad3, KeyCode.Keypad4 }) Hold(k, Frame);
            Assert.Equal(new[] { "x1", "x2", "x3", "x4" }, Directory.GetFiles(prefsFolder, "Screenshot_*.png").Select(f => f.Substring(f.Length - 6, 2)).OrderBy(x => x));

            // X leaves the main stage, and End resets experience to 0 and the saved bars step.
            // Alpha1 wins, showing the medal panel, and Alpha2 loses.
            Hold(KeyCode.X, Frame);
            Wait(1.5f);
            Assert.NotEqual(StageType.MAIN, level.currentStage.stageType);
            Hold(KeyCode.End, Frame);
            Assert.Equal(0, global.exp);
            Assert.False(Saved().stageMainBarsCompleted);
            Hold(KeyCode.Alpha1, Frame);
            Wait(1f);
            Assert.True(ui.gameOverPanel.medalPanel.activeInHierarchy);
            Hold(KeyCode.Alpha2, Frame);
            Wait(1f);
            Assert.Equal("Defeat", ui.gameOverPanel.titleText.text);
        }

        [Fact]
        public void Job20_BackgroundsScrollWrapAndChangeByLevel()
        {
            // A develop build, with K pressed once as in Job18.
            Play(develop: true);
            Hold(KeyCode.K, Frame);
            StageBackground main = level.mainStage.background;
            StageBackgroundOut levelOut = level.mainBackgroundOut;
            // At the start the camera takes the first background colour and the back layer shows
            // its first sprite.
            Assert.Equal(main.backgroundColors[0], level.mainCamera.backgroundColor);
            Assert.Equal("MainBack1_0", main.back1.sprite.name);
            float back = main.back1.transform.position.y, parallax = main.parallax1.transform.position.y;
            Wait(1f);
            // The back layer falls between 1 and 2 units in 1 s, and the parallax layer falls
            // twice as far, within 0.05.
            float drop = back - main.back1.transform.position.y;
            Assert.InRange(drop, 1f, 2f);
            Assert.Equal(2 * drop, parallax - main.parallax1.transform.position.y, 0.05);
            bool wrapped = false;
            // Over 15 s of frames the back layer must wrap, jumping up more than 30 in one frame,
            // and must never fall below -1.
            for (int i = 0; i < 15 * 60; i++)
            {
                back = main.back1.transform.position.y;
                Wait(Frame);
                wrapped |= main.back1.transform.position.y > back + 30;
                Assert.True(main.back1.transform.position.y >= -1);
            }
            Assert.True(wrapped);

            // On leaving for another stage, the main background's transition animator goes to
            // state 3 and the new one's to 1, with the new back layer drawn only inside the mask.
            // After 3 s the main back layer and the new transition are off and the mask is
            // dropped.
            Hold(KeyCode.X, Frame);
            Wait(1.5f);
            StageBackground other = level.currentStage.background;
            Assert.Equal(3, main.transitionAnimator.GetInteger("AnimState"));
            Assert.Equal(1, other.transitionAnimator.GetInteger("AnimState"));
            Assert.Equal(SpriteMaskInteraction.VisibleInsideMask, other.back1.maskInteraction);
            Wait(3f);
            Assert.False(main.back1.gameObject.activeSelf || other.transitionAnimator.gameObject.activeSelf);
            Assert.Equal(SpriteMaskInteraction.None, other.back1.maskInteraction);

            // Five skips leave level 0 at sub-level 3; the next skip moves to level 1.
            for (int i = 0; i < 5; i++) SkipStage();
            Assert.Equal((0, 3), (match.match_level, match.match_subLevel));
            Hold(KeyCode.X, Frame);
            Wait(1.5f);
            Assert.Equal(1, match.match_level);
            // The level-out layer keeps the old sprite while the main stage takes the level 1
            // sprite and colour; the layer is hidden 3 s later.
            Assert.Equal("MainBack1_0", levelOut.back1.sprite.name);
            Assert.True(levelOut.back1.gameObject.activeSelf);
            Assert.Equal("MainBack1_1", main.back1.sprite.name);
            Assert.Equal(main.backgroundColors[1], level.mainCamera.backgroundColor);
            Wait(3f);
            Assert.False(levelOut.back1.gameObject.activeSelf);
        }
    }
}
