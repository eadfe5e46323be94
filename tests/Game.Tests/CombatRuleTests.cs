/*
 * Checks the main stage's combat rules by calling game code directly rather than going through
 * menus. Each test except the intensity one starts from Quiet, which enters a standard match and
 * stops the stage's coroutines. The tests then call TakeDamage, GainCoins, BulletsLogic.Shoot or
 * an enemy's TakeDamage, press keys through EngineLoop, or set rune and match fields, and advance
 * simulated time with Wait. Results are read from the shared match data, the ship's shield objects
 * and the audio lines the game prints.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules of the main stage's fight: damage, shield, bullets on the shield, intensity and coins.</summary>
    public class CombatRuleTests : PlayTest
    {
        /// <summary>A started main stage whose waves are stopped, so nothing but the test acts on it.</summary>
        MainStage Quiet()
        {
            Play();
            // Stops every coroutine the stage runs, so no wave spawns during the test; any enemy a
            // test needs comes from Spawn.
            level.mainStage.StopAllCoroutines();
            // Play may leave a speed factor above 1 from the intensity (13 gives about 1.12), so
            // it is reset to make timers that scale with it, such as invincibility, run at the
            // waited rate.
            match.match_speedFactor = 1f;
            return level.mainStage;
        }

        /// <summary>
        /// Aim of the enemy shots in the bullet test, straight down toward the ship.
        /// </summary>
        static readonly Vector2 Down = new Vector2(0, -1);

        MainBullet[] Friendly(MainBulletType type)
        {
            // Reflected and exploding shots count as non-ship bullets in Bullets, so they are
            // picked from Bullets(false) by their type.
            return Bullets(false).Where(b => b.type == type).ToArray();
        }

        [Fact]
        public void Damage_HitGivesInvincibilityThatTheSpeedFactorDrains()
        {
            MainStage stage = Quiet();
            // At factor 1.5, invincibility drains 1.5 times as fast as waited time.
            match.match_speedFactor = 1.5f;
            stage.TakeDamage(1);
            // The second hit lands inside the invincibility of the first, so 3 health drops only
            // to 2.
            stage.TakeDamage(1);
            Assert.Equal(2, match.ship_health);
            Assert.Equal(level.config.game_invincibleTime, match.match_invincibleTime);
            Wait(0.5f);
            // The expectation writes the invincible time as 1.5: 0.5 s at factor 1.5 drains 0.75,
            // leaving 0.75, within 0.03.
            Assert.Equal(1.5f - 0.5f * 1.5f, match.match_invincibleTime, 0.03);
            // A negative amount heals, and invincibility does not block it: 2 becomes 3.
            stage.TakeDamage(-1);
            Assert.Equal(3, match.ship_health);
            Wait(0.6f);
            // 0.6 s more drains 0.9, past the remaining 0.75, so this hit lands.
            stage.TakeDamage(1);
            Assert.Equal(2, match.ship_health);
            Wait(1.1f);
            // After 1.1 s the last hit's 1.5 s have drained at factor 1.5. Yet the level's
            // invincible flag, and then an unfinished bars tutorial step, each still block a hit,
            // so health stays 2.
            level.invincible = true;
            stage.TakeDamage(1);
            level.invincible = false;
            match.tutorialData.stageMainBarsCompleted = false;
            stage.TakeDamage(1);
            match.tutorialData.stageMainBarsCompleted = true;
            Assert.Equal(2, match.ship_health);

            // A hit larger than the health kills the ship and stops the stage at once.
            stage.TakeDamage(5);
            Assert.False(stage.stageData.stageStarted);
            Wait(Frame * 2);
            // Healing after death has no effect: health stays 0.
            stage.TakeDamage(-1);
            Assert.Equal(0, match.ship_health);
            // The game-over panel comes after a delay: it is not yet shown two frames after death,
            // and it is shown half a second later.
            Assert.False(Shown("GameOverPanel"));
            Wait(0.5f);
            Assert.True(Shown("GameOverPanel"));
        }

        [Fact]
        public void Shield_DrainsWhileHeldRechargesAfterCooldownAndExtraShieldTakesAHit()
        {
            MainStage stage = Quiet();
            float max = match.ship_maxShield, drain = level.config.mainConfig.shieldDrainRate;
            // Holding left raises the shield, which drains at the configured rate per second; the
            // tolerance of 1 covers frame steps.
            EngineLoop.Press(KeyCode.LeftArrow);
            Wait(1f);
            Assert.Equal(max - drain, match.ship_shield, 1.0);
            EngineLoop.Release(KeyCode.LeftArrow);
            // For 0.9 s after release the shield stays where it was, with no recharge.
            Wait(0.9f);
            Assert.Equal(max - drain, match.ship_shield, 1.0);
            Wait(0.6f);
            // By 1.5 s after release the expectation counts 0.5 s of recharge, within 1.5.
            Assert.Equal(max - drain + 0.5f * match.ship_shieldRechargeRate, match.ship_shield, 1.5);
            EngineLoop.Press(KeyCode.LeftArrow);
            // Three more seconds of holding run the shield out: it switches off and the
            // not-enough-shield sound is printed.
            Wait(3f);
            Assert.False(Ship.shield.activeSelf);
            Assert.Contains("[audio] play shipNotEnoughShield", Printed);
            EngineLoop.Release(KeyCode.LeftArrow);

            match.rune_extraShield = true;
            // The extra-shield rune shows its shield within two frames.
            Wait(Frame * 2);
            Assert.True(Ship.extraShield.activeSelf);
            // The extra shield takes the hit: health stays 3, yet invincibility still starts and
            // the hit sound is printed.
            stage.TakeDamage(1);
            Assert.Equal(3, match.ship_health);
            Assert.True(match.match_invincibleTime > 0);
            Assert.Contains("[audio] play shipExtraShieldHit", Printed);
            // The extra shield is gone after its hit, so once invincibility has run out the next
            // hit costs health.
            Wait(2f);
            Assert.False(Ship.extraShield.activeSelf);
            stage.TakeDamage(1);
            Assert.Equal(2, match.ship_health);
            // The extra shield returns between 9.5 and 10.1 s after it was hit, with its recharge
            // sound.
            Wait(7.5f);
            Assert.False(Ship.extraShield.activeSelf);
            Wait(0.6f);
            Assert.True(Ship.extraShield.activeSelf);
            Assert.Contains("[audio] play shipExtraShieldRecharged", Printed);
        }

        [Fact]
        public void Bullets_ShieldAbsorbsOrReflectsAndRunesAddReflectAndAmmo()
        {
            Quiet();
            GameObject enemy = level.gameObject;
            BulletsLogic bullets = BulletsLogic.instance;
            EngineLoop.Press(KeyCode.LeftArrow);
            Wait(Frame * 2);
            MainBullet own = bullets.Shoot(Ship.barrel.GetPosXY(), new Vector2(0, 1), Ship.gameObject, MainBulletType.SHIP1, false);
            bullets.Shoot(new Vector2(4.5f, 5f), Down, enemy, MainBulletType.ENEMY_BULLET, false);
            // The shield does not stop the ship's own shot, which is still flying at 0.2 s. The
            // enemy shot from (4.5, 5) is absorbed by 1 s, printing the absorb sound and costing
            // no health.
            Wait(0.2f);
            Assert.True(own.gameObject.activeSelf);
            Wait(0.8f);
            Assert.Empty(Bullets(false));
            Assert.Contains("[audio] play shipShieldAbsorb", Printed);
            Assert.Equal(3, match.ship_health);

            // A charger shot is reflected before Shoot returns, with no time waited: one friendly
            // bullet flies up, owned by the ship.
            bullets.Shoot(new Vector2(4.5f, 8f), Down, enemy, MainBulletType.CHARGER, false);
            MainBullet back = Friendly(MainBulletType.FRIENDLY_BULLET).Single();
            Assert.True(back.rigidBody.velocity.y > 0);
            Assert.Equal(Ship.gameObject, back.parentObject);
            // Release and 2 s of rest, then the shield is raised again for the rune part.
            EngineLoop.Release(KeyCode.LeftArrow);
            Wait(2f);
            EngineLoop.Press(KeyCode.LeftArrow);
            Wait(Frame * 2);

            // With both runes, a reflected charger shot gives 5 ammo (50 to 55) and two friendly
            // bullets whose upward speeds are 9 and 0.8 × 9 = 7.2.
            match.rune_doubleReflect = match.rune_absorbAmmo = true;
            match.ship_ammo = 50;
            bullets.Shoot(new Vector2(4.5f, 8f), Down, enemy, MainBulletType.CHARGER, false);
            Assert.Equal(55f, match.ship_ammo);
            Assert.Equal(new[] { 0.8f * 9, 9f }, Friendly(MainBulletType.FRIENDLY_BULLET).Select(b => b.rigidBody.velocity.y).OrderBy(v => v));
            // A small enemy shot is absorbed, not reflected: ammo rises by about 5 more and the
            // friendly count stays 2.
            bullets.Shoot(new Vector2(4.5f, 3f), Down, enemy, MainBulletType.ENEMY_BULLET_SMALL, false);
            Wait(Frame * 2);
            Assert.Equal(60f, match.ship_ammo, 1.0);
            Assert.Equal(2, Friendly(MainBulletType.FRIENDLY_BULLET).Length);

            // With the shield down, an enemy shot from (4.5, 4) hits within 1 s: health 3 becomes
            // 2.
            EngineLoop.Release(KeyCode.LeftArrow);
            Wait(Frame * 2);
            bullets.Shoot(new Vector2(4.5f, 4f), Down, enemy, MainBulletType.ENEMY_BULLET, false);
            Wait(1f);
            Assert.Equal(2, match.ship_health);
        }

        [Fact]
        public void Intensity_GrowsBySubLevelAndLevelWithTheSpeedFactor()
        {
            // Play is used without Quiet, so the waves run and set an intensity; the first nonzero
            // value is 13.
            Play();
            WaitFor(() => match.match_intensity > 0);
            Assert.Equal(13, match.match_intensity);
            (int level, int sub, bool firstLevelDone, int intensity)[] cases =
            {
                (0, 0, false, 3), (1, 0, false, 16), (0, 0, true, 13), (0, 2, true, 20), (0, 3, true, 20), (2, 1, true, 36), (9, 0, true, 60),
            };
            // Each case sets level, sub-level and the first-level flag, with the tutorial off, and
            // recomputes. The speed factor maps intensity linearly from 1 at intensity 1 to 1.6 at
            // 60; for 36 it is 1 + 0.6 × 35 / 59 ≈ 1.356. Sub-levels 2 and 3 of level 0 both give
            // 20.
            foreach (var c in cases)
            {
                match.match_level = c.level;
                match.match_subLevel = c.sub;
                match.isTutorial = false;
                match.tutorialData.firstLevelCompleted = c.firstLevelDone;
                match.UpdateIntensity();
                Assert.Equal(c.intensity, match.match_intensity);
                Assert.Equal(1f + 0.6f * (c.intensity - 1) / 59f, match.match_speedFactor, 1e-4);
            }
        }

        [Fact]
        public void Coins_GainCountsOnlyGainsAndClampsTheBalance()
        {
            Quiet();
            // A loss larger than the balance clamps it at 0, and only gains add to the collected
            // total: balance 0, collected 50.
            match.GainCoins(50);
            match.GainCoins(-80);
            Assert.Equal((0f, 50f), (match.ship_coins, match.match_coinsCollected));
            // The balance is capped at 10000, while the collected total takes the whole 20000 and
            // reaches 20050.
            match.GainCoins(20000);
            Assert.Equal((10000f, 20050f), (match.ship_coins, match.match_coinsCollected));
        }

        [Fact]
        public void Kill_PaysItsShareOfTheSubLevelCoins()
        {
            MainStage stage = Quiet();
            // With totalCoins 40 the expected balance is 100 × 3 / 40 = 7.5 after the scout's
            // kill. It is unchanged after the medium's first hit, and 100 × 9 / 40 = 22.5 after
            // its second hit kills it, so that kill adds 15.
            stage.stageData.totalCoins = 40;
            MainEnemy scout = Spawn(EnemyType.MAIN_SCOUT, 4.5f, 10f), medium = Spawn(EnemyType.MAIN_MEDIUM, 2f, 10f);
            scout.TakeDamage(1, scout.pieces[0], stage.mainShip.gameObject);
            Assert.Equal(100f * 3 / 40, match.ship_coins);
            medium.TakeDamage(1, medium.pieces[0], stage.mainShip.gameObject);
            Assert.Equal(100f * 3 / 40, match.ship_coins);
            medium.TakeDamage(1, medium.pieces[0], stage.mainShip.gameObject);
            Assert.Equal(100f * 9 / 40, match.ship_coins);
            Assert.Equal(2, match.match_enemiesKilled);

            // A scout given a finite path leaves on its own and is deactivated within 3 s, without
            // counting as a kill.
            MainEnemy leaving = Spawn(EnemyType.MAIN_SCOUT, 4.5f, 10f, false);
            WaitFor(() => !leaving.gameObject.activeSelf, 3f);
            // With totalCoins 0 a kill adds no coins but still counts, and the explode rune
            // releases the configured number of small friendly bullets.
            stage.stageData.totalCoins = 0;
            match.rune_enemiesExplode = true;
            scout = Spawn(EnemyType.MAIN_SCOUT, 4.5f, 10f);
            scout.TakeDamage(1, scout.pieces[0], stage.mainShip.gameObject);
            Assert.Equal(100f * 9 / 40, match.ship_coins);
            Assert.Equal(3, match.match_enemiesKilled);
            Assert.Equal(level.config.runeConfig.enemiesExplode_bulletCount, Friendly(MainBulletType.FRIENDLY_BULLET_SMALL).Length);
        }
    }
}
