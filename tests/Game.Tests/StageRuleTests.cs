/*
 * Tests stage rules through the shared StageTest fixture: which enemy patterns a stage picks and
 * how many, the order of the other stages, the runes the rune panel offers, what the shop hides,
 * and how single main-stage enemies treat bullets. Each test starts from StartAfterTutorial,
 * directly or through QuietStage, then sets fields on match and level and lets the game run with
 * Wait. Results are read from stage data, active flags, bullet lists and the Printed audio lines.
 * Spawn, Fire and Fired place enemies and bullets on a main stage whose own coroutines are
 * stopped.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Members such as level, match, main, ui, Wait, WaitFor, Printed and Bullets are not declared
    /// here and come from the StageTest base.
    /// </summary>
    public class StageRuleTests : StageTest
    {
        /// <summary>
        /// The dodge stage, from the main menu's idle match (level 1-1, intensity 13), picks its
        /// patterns; the counts of the used categories and templates are returned.
        /// </summary>
        string DodgePicks(params (int g, int c, int t)[] crafted)
        {
            // The stage data is the dodge stage's own and is not reset between calls, so a call
            // without crafted patterns reports counts that include every earlier pass.
            StageData data = level.dodgeStage.stageData;
            if (crafted.Length > 0)
            {
                // Clearing the three usage tables lets a crafted run start from zero, so its
                // least-used choices depend only on its own picks.
                data.usedEnemyGroups.Clear();
                data.usedEnemyCategories.Clear();
                data.usedEnemyTemplates.Clear();
                // Each tuple becomes one pattern with d = 1 and a single wave enemy; the tuple
                // order sets the list order, which settles a full tie.
                level.dodgeStage.enemyPatterns.patterns = crafted.Select(p => new EnemyPattern { d = 1, g = p.g, c = p.c, t = p.t, e = { new WaveEnemyData { e = 1, c = 1 } } }).ToList();
            }
            level.SwitchStage(StageType.DODGE);
            Wait(3f);
            // Categories come first, then templates, each sorted by key; "c1x2 c2x1 t1x2 t2x1"
            // means category 1 was used twice, category 2 once, template 1 twice and template 2
            // once.
            return string.Join(" ", data.usedEnemyCategories.OrderBy(k => k.Key).Select(k => "c" + k.Key + "x" + k.Value))
                + " " + string.Join(" ", data.usedEnemyTemplates.OrderBy(k => k.Key).Select(k => "t" + k.Key + "x" + k.Value));
        }

        [Fact]
        public void PatternChoiceKeepsToItsWindowFallsBackAndTakesTheLeastUsed()
        {
            StartAfterTutorial();
            // Nothing of the dodge list fits intensity 13, 10 or 7: the fall-back reaches the two
            // easiest templates at 4, and the second pick takes the other group.
            string real = DodgePicks();
            // All three picks fall in category 1 and the two templates share them two to one in
            // either direction, so both strings pass; the second argument shows the actual string
            // on failure.
            Assert.True(real == "c1x3 t1x2 t2x1" || real == "c1x3 t1x1 t2x2", real);
            // Least used group first, then category, then template; a full tie keeps the first.
            Assert.Equal("c1x2 c2x1 t1x1 t2x1 t3x1", DodgePicks((1, 1, 1), (1, 2, 2), (2, 1, 3)));
            // Trace: (1,1,1) first; category 2 is then unused, giving (1,2,1); with the categories
            // level, template 2 is unused, giving (1,1,2).
            Assert.Equal("c1x2 c2x1 t1x2 t2x1", DodgePicks((1, 1, 1), (1, 1, 2), (1, 2, 1)));
            // Nothing fits down to intensity 3 or below: no pattern, and the stage wraps up.
            level.dodgeStage.enemyPatterns.patterns.ForEach(p => p.d = 2);
            // The expected string equals the previous one, showing that this pass added no pick to
            // the uncleared counts.
            Assert.Equal("c1x2 c2x1 t1x2 t2x1", DodgePicks());
            // With no pattern chosen, control returns to the main stage within the three-second
            // bound.
            Assert.True(WaitFor(() => level.currentStage == main, 3f));
        }

        /// <summary>Patterns picked by one pass of the stage at the given level, sub-level and style.</summary>
        int Picks(StageBase stage, int lvl, int sub, StyleType style)
        {
            // The match fields are set before SwitchStage, where the pass begins.
            match.match_level = lvl;
            match.match_subLevel = sub;
            match.match_style = style;
            // The tables are not cleared, so the result is a difference of sums: a return of 5
            // means five template uses were added during this pass.
            int before = stage.stageData.usedEnemyTemplates.Values.Sum();
            level.SwitchStage(stage.stageType);
            stage.stageData.stageStarted = true;
            Wait(5f);
            return stage.stageData.usedEnemyTemplates.Values.Sum() - before;
        }

        [Fact]
        public void PatternCountFollowsIntensityStyleAndRuneSubLevel()
        {
            StartAfterTutorial();
            Assert.Equal(3, Picks(level.dodgeStage, 0, 0, StyleType.STANDARD));
            Assert.Equal(5, Picks(level.dodgeStage, 2, 0, StyleType.STANDARD));
            // At the same level, 5 under STANDARD and 8 under ONEDIMENSION show that the style
            // alone changes the count.
            Assert.Equal(8, Picks(level.dodgeStage, 2, 0, StyleType.ONEDIMENSION));
            Assert.Equal(4, Picks(level.mirrorStage, 2, 1, StyleType.STANDARD));
            // 100 rune-fill patterns, and the rune's own.
            Assert.Equal(101, Picks(main, 1, 3, StyleType.STANDARD));
        }

        [Fact]
        public void OtherStagesComeOncePerRoundAndInTutorialOrder()
        {
            StartAfterTutorial();
            // In each of three rounds of three calls, the HashSet must end with three members, so
            // no stage type repeats within a round.
            for (int round = 0; round < 3; round++)
            {
                HashSet<StageType> seen = new HashSet<StageType>();
                for (int i = 0; i < 3; i++)
                {
                    level.NextOtherStage();
                    seen.Add(level.currentStage.stageType);
                }
                Assert.Equal(3, seen.Count);
            }
            // In the tutorial the sub-level alone decides the stage: 0 gives CIRCLE, 1 DODGE, 2
            // MIRROR.
            match.isTutorial = true;
            List<StageType> order = new List<StageType>();
            for (int sub = 0; sub < 3; sub++)
            {
                match.match_subLevel = sub;
                level.NextOtherStage();
                order.Add(level.currentStage.stageType);
            }
            Assert.Equal(new[] { StageType.CIRCLE, StageType.DODGE, StageType.MIRROR }, order);
        }

        /// <summary>
        /// The runes the panel offers in twenty openings (each must hold three different ones),
        /// or null when the panel does not open.
        /// </summary>
        HashSet<string> Offered()
        {
            // The union over twenty openings gathers every rune that can appear, so one missing
            // from it counts as never offered.
            HashSet<string> all = new HashSet<string>();
            for (int i = 0; i < 20; i++)
            {
                // The flag is cleared first so that, if ShowRunePanel sets it, the helper reads
                // that as the panel not opening and returns null.
                main.stageData.stageStarted = false;
                ui.ShowRunePanel();
                if (main.stageData.stageStarted)
                {
                    return null;
                }
                HashSet<string> one = new HashSet<string>();
                for (int r = 0; r < 3; r++)
                {
                    // The rune's name is its sprite name without "_icon"; Next moves the panel to
                    // the following rune of the same opening.
                    one.Add(ui.runePanel.visual.sprite.name.Replace("_icon", ""));
                    ui.runePanel.Next();
                }
                // A rune repeated within one opening would leave the set below three.
                Assert.Equal(3, one.Count);
                all.UnionWith(one);
            }
            return all;
        }

        [Fact]
        public void RuneOfferHoldsOnlyEligibleRunes()
        {
            StartAfterTutorial();
            HashSet<string> offered = Offered();
            Assert.DoesNotContain("heal", offered);
            // With nothing else changed, heal never appears and nine distinct runes do.
            Assert.Equal(9, offered.Count);
            // The seven rune flags set here together with health 1 leave exactly heal,
            // maxAmmoShield and maxHealth eligible.
            match.rune_doubleReflect = match.rune_doubleHit = match.rune_absorbAmmo = match.rune_enemiesExplode = true;
            match.rune_halfChargeTime = match.rune_spawnBullets = match.rune_extraShield = true;
            match.ship_health = 1;
            Assert.Equal(new[] { "heal", "maxAmmoShield", "maxHealth" }, Offered().OrderBy(n => n));
            // Each change below is undone before the next, so only one condition at a time differs
            // from the case that opened the panel.
            match.ship_health = 2;
            Assert.Null(Offered());
            match.ship_health = 1;
            match.upgrade_maxAmmo++;
            Assert.Null(Offered());
            match.upgrade_maxAmmo--;
            match.ship_maxHealth++;
            Assert.Null(Offered());
            match.ship_maxHealth--;
            // INFINITE style alone also keeps the panel from opening.
            match.match_style = StyleType.INFINITE;
            Assert.Null(Offered());
        }

        [Fact]
        public void ShopHidesWhatIsAtItsLimitOrOutOfStyle()
        {
            StartAfterTutorial();
            match.GainCoins(1000);
            match.upgrade_maxShield = level.config.upgradeConfig.maxShield_limit;
            // With INFINITE style and the shield upgrade at its limit, the health and shield
            // buttons are hidden while ammo stays shown.
            match.match_style = StyleType.INFINITE;
            ui.ShowShopPanel();
            ShopPanel shop = ui.shopPanel;
            Assert.False(shop.healthBuyButton.gameObject.activeSelf);
            Assert.False(shop.shieldBuyButton.gameObject.activeSelf);
            Assert.True(shop.ammoBuyButton.gameObject.activeSelf);
            // Selecting the hidden options neither spends coins nor changes health.
            shop.Select(0);
            shop.Select(1);
            Assert.Equal(1000, match.GetCoins());
            Assert.Equal(3, match.ship_health);
            match.match_style = StyleType.STANDARD;
            // Health, max health and the health upgrade all at the limit hide the health button;
            // one point of damage brings it back.
            match.upgrade_maxHealth = match.ship_maxHealth = match.ship_health = level.config.upgradeConfig.maxHealth_limit;
            ui.ShowShopPanel();
            Assert.False(shop.healthBuyButton.gameObject.activeSelf);
            match.ship_health--;
            ui.ShowShopPanel();
            Assert.Equal("enoughBuySprite", shop.healthBuyButton.sprite.name);
            // Buying heals back to the limit at the cost of heal_price: with 1000 coins, the
            // balance becomes 1000 - heal_price.
            shop.Select(0);
            Assert.Equal(level.config.upgradeConfig.maxHealth_limit, match.ship_health);
            Assert.Equal(1000 - level.config.upgradeConfig.heal_price, match.GetCoins());
        }

        /// <summary>
        /// A started main stage with no waves of its own, so that the enemies the test places are
        /// the only ones.
        /// </summary>
        void QuietStage()
        {
            StartAfterTutorial();
            main.stageData.stageStarted = true;
            // StopAllCoroutines halts every coroutine started on the main stage component, and it
            // runs after the stage is marked started.
            main.StopAllCoroutines();
        }

        /// <summary>An enemy of the main stage's prefabs, placed as the stage places one, not shooting.</summary>
        T Spawn<T>(float x, float y, EnemyPath path = null) where T : MainEnemy
        {
            // First takes the first prefab of type T in the list and throws if there is none.
            MainEnemy prefab = (MainEnemy)main.enemyPatterns.enemies.First(e => e is T);
            T enemy = (T)EnemiesLogic.instance.GetMainEnemy(prefab, main.transform);
            enemy.mainStage = main;
            enemy.parentStage = main;
            enemy.SetPath(path, true);
            enemy.ResetEnemy();
            enemy.enemyData.shotInterval = 0;
            // With a path, SetPosXY is skipped and x and y are ignored; the teleporter test relies
            // on this when it passes 0, 0.
            if (path == null)
            {
                enemy.SetPosXY(x, y);
            }
            main.AddProp(enemy);
            return enemy;
        }

        MainBullet Fire(MainBulletType type, float x, float y, float dx, float dy, GameObject owner = null)
        {
            // Without an owner the bullet belongs to the ship; enemy-side shots in these tests
            // pass main.gameObject or an enemy.
            return BulletsLogic.instance.Shoot(new Vector2(x, y), new Vector2(dx, dy), owner ?? main.mainShip.gameObject, type, false);
        }

        MainBullet[] Fired(MainBulletType type, MonoBehaviour owner)
        {
            // Filtering on parentObject picks out the bullets the given enemy or piece emitted,
            // not those the test fired.
            return Bullets(type).Where(b => b.parentObject == owner.gameObject).ToArray();
        }

        [Fact]
        public void ReflectorShieldsInCyclesAndSendsShipShotsBack()
        {
            QuietStage();
            MainEnemy_Reflector reflector = Spawn<MainEnemy_Reflector>(4.5f, 10f);
            EnemyPiece body = reflector.pieces[0];
            // The first shot lands before any shield is up.
            Fire(MainBulletType.SHIP1, 4.5f, 8f, 0, 1);
            Wait(0.3f);
            Assert.Equal(1, body.health);
            Wait(3f);
            // After a further three seconds the shield is up: the next shot is stopped, the body
            // keeps its health, and one small enemy bullet goes straight down.
            Assert.True(reflector.shieldPiece.gameObject.activeSelf);
            MainBullet shot = Fire(MainBulletType.SHIP1, 4.5f, 8f, 0, 1);
            Wait(0.2f);
            Assert.False(shot.gameObject.activeSelf);
            Assert.Equal(1, body.health);
            Assert.Single(Fired(MainBulletType.ENEMY_BULLET_SMALL, reflector), b => b.direction == new Vector2(0, -1));
            Assert.Contains("[audio] play shipShieldReflect", Printed);
            // Two seconds later the shield is down again and a third shot kills the reflector,
            // adding one kill.
            Wait(2f);
            Assert.False(reflector.shieldPiece.gameObject.activeSelf);
            Fire(MainBulletType.SHIP1, 4.5f, 8f, 0, 1);
            Wait(0.3f);
            Assert.False(reflector.gameObject.activeSelf);
            Assert.Equal(1, match.match_enemiesKilled);
        }

        [Fact]
        public void SplitterAndPortalsPassShipShotsOn()
        {
            QuietStage();
            MainEnemy_Splitter splitter = Spawn<MainEnemy_Splitter>(4.5f, 10f);
            Fire(MainBulletType.SHIP1, 4.5f, 8f, 0, 1);
            Wait(0.2f);
            // An upward SHIP1 shot splits sideways into x directions -1 and 1; a sideways SHIP2
            // shot splits into y directions -1 and 1.
            Assert.Equal(new[] { -1f, 1f }, Fired(MainBulletType.SHIP1, splitter).Select(b => b.direction.x).OrderBy(x => x));
            Fire(MainBulletType.SHIP2, 2f, 10f, 1, 0);
            Wait(0.2f);
            Assert.Equal(new[] { -1f, 1f }, Fired(MainBulletType.SHIP2, splitter).Select(b => b.direction.y).OrderBy(y => y));
            MainBullet friendly = Fire(MainBulletType.FRIENDLY_BULLET, 4.5f, 8f, 0, 1);
            Wait(0.5f);
            // A friendly bullet passes through, beyond y 11, and leaves the splitter's health
            // unchanged.
            Assert.True(friendly.gameObject.activeSelf && friendly.GetPosY() > 11f);
            Assert.True(splitter.gameObject.activeSelf);
            Assert.Equal(1, splitter.pieces[0].health);

            MainEnemy_Portal a = Spawn<MainEnemy_Portal>(2f, 14f), b = Spawn<MainEnemy_Portal>(7f, 14f), odd = Spawn<MainEnemy_Portal>(4.5f, 16f);
            Assert.Same(b, a.otherPortal);
            Assert.Same(a, b.otherPortal);
            // Portals pair two at a time, so the third one spawned stays unlinked.
            Assert.Null(odd.otherPortal);
            // A portal back from the pool pairs again with the one still linked to it.
            b.Kill();
            // Assert.Same shows the pool hands back the same object, which links again with a.
            Assert.Same(b, Spawn<MainEnemy_Portal>(7f, 14f));
            Assert.Same(a, b.otherPortal);
            Assert.Same(b, a.otherPortal);
            // A shot into a leaves b with the same upward direction, at an x near b's 7.
            Fire(MainBulletType.SHIP1, 2f, 12f, 0, 1);
            Wait(0.2f);
            MainBullet relayed = Assert.Single(Fired(MainBulletType.SHIP1, b));
            Assert.Equal(new Vector2(0, 1), relayed.direction);
            Assert.InRange(relayed.GetPosX(), 6f, 8f);
            Assert.True(a.gameObject.activeSelf && b.gameObject.activeSelf);
        }

        [Fact]
        public void RubberWallAndStarTakeShotsTheirOwnWay()
        {
            QuietStage();
            MainEnemy_Rubber rubber = Spawn<MainEnemy_Rubber>(4.5f, 10.5f);
            MainBullet strong = Fire(MainBulletType.SHIP2, 4.5f, 8f, 0, 1);
            Wait(0.2f);
            // A strong shot is absorbed without damage.
            Assert.False(strong.gameObject.activeSelf);
            Assert.Equal(1, rubber.pieces[0].health);
            Fire(MainBulletType.CHARGER, 2f, 8f, 1, 1, main.gameObject);
            // The bounced bullet is checked right after Fire, with no wait: the (1,1) charger shot
            // comes off the piece as (-1,1) normalized.
            MainBullet bounced = Assert.Single(Fired(MainBulletType.ENEMY_BULLET_SMALL, rubber.pieces[0]));
            Assert.True(new Vector2(-1, 1).normalized == bounced.direction);
            Assert.True(rubber.gameObject.activeSelf);

            MainEnemy_Wall wall = Spawn<MainEnemy_Wall>(4.5f, 14f);
            // A weak shot leaves every wall piece in place and plays the wall-hit sound.
            Fire(MainBulletType.SHIP1, 4.5f, 12f, 0, 1);
            Wait(0.2f);
            Assert.True(wall.pieces.All(p => p.gameObject.activeSelf));
            Assert.Contains("[audio] play enemyHitWall", Printed);
            foreach (float x in new[] { 3.5f, 4.5f, 5.5f })
            {
                Fire(MainBulletType.SHIP2, x, 12f, 0, 1);
                Wait(0.2f);
                // x < 5 expects the wall still up after the shots at 3.5 and 4.5 and gone after
                // the one at 5.5.
                Assert.Equal(x < 5f, wall.gameObject.activeSelf);
            }
            Assert.Equal(1, match.match_enemiesKilled);
            // Taken again from the pool, the same wall comes back with every piece active.
            Assert.Same(wall, Spawn<MainEnemy_Wall>(4.5f, 14f));
            Assert.True(wall.pieces.All(p => p.gameObject.activeSelf));

            MainEnemy_Star star = Spawn<MainEnemy_Star>(4.5f, 6f);
            MainBullet small = Fire(MainBulletType.FRIENDLY_BULLET_SMALL, 4.5f, 4f, 0, 1);
            Wait(0.2f);
            // A small friendly bullet is absorbed without spawning anything; a SHIP1 shot splits
            // into enemy_star_divisions bullets and the star keeps its health.
            Assert.False(small.gameObject.activeSelf);
            Assert.Empty(Fired(MainBulletType.ENEMY_BULLET_SMALL, star));
            Fire(MainBulletType.SHIP1, 4.5f, 4f, 0, 1);
            Wait(0.2f);
            Assert.Equal(level.config.mainConfig.enemy_star_divisions, Fired(MainBulletType.ENEMY_BULLET_SMALL, star).Length);
            Assert.Equal(1, star.pieces[0].health);
        }

        [Fact]
        public void FieldsScaleTheSpeedOfWhatIsInside()
        {
            QuietStage();
            MainEnemy_FieldDown down = Spawn<MainEnemy_FieldDown>(3f, 10f);
            MainEnemy_FieldUp up = Spawn<MainEnemy_FieldUp>(7f, 10f);
            // Each tuple is field x, direction and the speed factor inside: the field at x 3
            // doubles upward speed and halves downward speed, the one at x 7 uses 1.5 and 1/1.5.
            foreach ((float x, float dy, float inside) in new[] { (3f, 1f, 2f), (3f, -1f, 0.5f), (7f, 1f, 1.5f), (7f, -1f, 1f / 1.5f) })
            {
                // The bullet starts 3 units from the field centre at y 10, moving toward it, and
                // the loop ends once it is 3 units past.
                MainBullet bullet = Fire(MainBulletType.ENEMY_BULLET, x, 10f - 3f * dy, 0, dy, main.gameObject);
                float speed = level.config.mainConfig.bullet_enemy_speed;
                while (bullet.gameObject.activeSelf && (bullet.GetPosY() - 10f) * dy < 3f)
                {
                    float far = Mathf.Abs(bullet.GetPosY() - 10f);
                    // Distances between 1.5 and 1.8 from the centre are not checked, leaving a
                    // margin at the field's edge; inside 1.5 the speed must be the scaled one,
                    // beyond 1.8 the plain one, to 3 decimals.
                    if (far < 1.5f || far > 1.8f)
                    {
                        Assert.Equal(speed * (far < 1.5f ? inside : 1f), Mathf.Abs(bullet.rigidBody.velocity.y), 3);
                    }
                    Wait(1f / 60f);
                }
            }
            MainEnemy_Scout scout = Spawn<MainEnemy_Scout>(3f, 10.5f);
            Wait(0.1f);
            // The scout's speedModifier follows the field it stands in and returns to 1 outside
            // both.
            Assert.Equal(level.config.mainConfig.enemy_fieldDown_speedModifier, scout.speedModifier);
            scout.SetPosXY(7f, 10.5f);
            Wait(0.1f);
            Assert.Equal(level.config.mainConfig.enemy_fieldUp_speedModifier, scout.speedModifier);
            scout.SetPosXY(5f, 14f);
            Wait(0.1f);
            Assert.Equal(1f, scout.speedModifier);
            Assert.True(down.gameObject.activeSelf && up.gameObject.activeSelf);
        }

        [Fact]
        public void TeleporterAndItsBulletsWarp()
        {
            QuietStage();
            MainEnemy_Teleporter teleporter = Spawn<MainEnemy_Teleporter>(0, 0, main.enemyPatterns.paths[6]);
            MainBullet bullet = Fire(MainBulletType.TELEPORTER, 1f, 15f, 0, -1, teleporter.gameObject);
            List<float> enemySteps = new List<float>(), bulletSteps = new List<float>();
            // 180 frames of 1/60 s cover three seconds, and each entry is one frame's
            // displacement.
            for (int i = 0; i < 180; i++)
            {
                Vector2 e = teleporter.GetPosXY(), b = bullet.GetPosXY();
                Wait(1f / 60f);
                enemySteps.Add(Vector2.Distance(e, teleporter.GetPosXY()));
                bulletSteps.Add(Vector2.Distance(b, bullet.GetPosXY()));
            }
            // Exactly one enemy step exceeds 1.5, the warp; the bullet shows three steps above
            // 0.9, and none of its steps reaches 1.2.
            Assert.Single(enemySteps, d => d > 1.5f);
            Assert.Equal(3, bulletSteps.Count(d => d > 0.9f));
            Assert.True(bulletSteps.All(d => d < 1.2f));
        }
    }
}
