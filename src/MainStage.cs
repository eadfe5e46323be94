/*
 * Runs the player side of the main stage. Holding left raises the shield; pressing right starts
 * charging a shot, and releasing fires it. Each started, unpaused frame, UpdateAmmo and
 * UpdateShield spend and refill matchData ammo and shield, with cooldowns set by firing or
 * shielding that delay refills. Enemy hits arrive through TakeDamage, which the extra-shield rune
 * may absorb and which can end the stage. EndStage and CleanStage return live bullets to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using Base;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class MainStage : StageBase
    {
        public MainShip mainShip;
        /// <summary>
        /// Set only by PressRight when ammo covers ammoPerShot, and cleared on release or stage
        /// end.
        /// </summary>
        bool charging;
        /// <summary>
        /// Scaled seconds charged, kept between 0 and shotChargeMaxTime.
        /// </summary>
        float chargingTime;
        /// <summary>
        /// Counts down every frame; ammo refills only at or below 0, and firing resets it.
        /// </summary>
        float ammoRechargeCooldown;
        bool protecting;
        /// <summary>
        /// Counts down while the shield is not draining; the shield refills only at or below 0.
        /// </summary>
        float shieldRechargeCooldown;
        /// <summary>
        /// 0 or less means the extra shield is ready. Only ResetStage sets it back to 0.
        /// </summary>
        float extraShieldCooldown;


        public override void ResetStage()
        {
            base.ResetStage();
            extraShieldCooldown = 0;
        }

        public override void InitStage()
        {
            base.InitStage();

            stageData.waitForEnemiesToStartPattern = config.mainConfig.waitForEnemiesToStarPattern;
            stageData.waitTimeAfterEachPattern = config.mainConfig.waitTimeAfterEachPattern;

            charging = false;
            protecting = false;

            background.SetSpeed(config.mainConfig.backgroundSpeed);

            chargingTime = 0;
            shieldRechargeCooldown = 0;
            ammoRechargeCooldown = 0;

            SoundManager.instance.PlayMusic(audioLogic.songMainStage);
            mainShip.HideChargingEffect();
            mainShip.HideShieldEffect();
            mainShip.extraShield.SetActive(false);
            mainShip.shieldCue.SetActive(true);
            mainShip.StopFlashEffect();

            StartCoroutine("ShowUpgradePanel");
        }

        /// <summary>
        /// Waits 0.5 seconds then shows the rune panel on the first sublevel of any level after the
        /// first. Waits 1.5 seconds then shows the shop on any later sublevel. Shows nothing on
        /// level 0, sublevel 0.
        /// </summary>
        IEnumerator ShowUpgradePanel()
        {
            if (matchData.match_level > 0 && matchData.match_subLevel == 0)
            {
                yield return new WaitForSeconds(0.5f);
                uiLogic.ShowRunePanel();
            }
            else if (matchData.match_subLevel > 0)
            {
                yield return new WaitForSeconds(1.5f);
                uiLogic.ShowShopPanel();
            }
        }

        protected override void Update()
        {
            base.Update();

            if (!paused && stageData.stageStarted)
            {
                UpdateAmmo();
                UpdateShield();
            }
        }

        protected void UpdateAmmo()
        {
            // SHOT CHARGING

            ammoRechargeCooldown -= Time.deltaTime * speedFactor;

            if (charging)
            {
                // Ammo drained this frame. For example, ammoPerShot 10, a 0.02 s frame and
                // speedFactor 1 give 0.2. Laser style scales this by laser_AmmoNeeded.
                float ammoPerFrame = Time.deltaTime * speedFactor * config.mainConfig.ammoPerShot * (matchData.match_style == StyleType.LASER ? config.styleConfig.laser_AmmoNeeded : 1);

                // 1 frame ahead of ammo
                if (chargingTime < config.mainConfig.shotChargeMaxTime && matchData.ship_ammo >= ammoPerFrame)
                {
                    // Charge advances only while ammo covers the next frame, so it stalls when
                    // ammo runs out. The half-charge rune doubles the charge rate.
                    chargingTime += Time.deltaTime * speedFactor * (matchData.rune_halfChargeTime ? 2 : 1);
                    matchData.ship_ammo -= ammoPerFrame;
                }

                chargingTime = Mathf.Clamp(chargingTime, 0, config.mainConfig.shotChargeMaxTime);

                // The effect appears only after 0.3 scaled seconds of charge, and shows its
                // charged stage once the maximum is reached.
                if (chargingTime > 0.3f)
                {
                    mainShip.ShowChargingEffect(chargingTime >= config.mainConfig.shotChargeMaxTime);
                }
                else
                {
                    mainShip.HideChargingEffect();
                }
            }
            else
            {
                mainShip.HideChargingEffect();
            }

            // RECHARGE
            if (ammoRechargeCooldown <= 0)
            {
                // Refill uses the rate in matchData, not the config value, and has no upper cap
                // here.
                matchData.ship_ammo += Time.deltaTime * speedFactor * matchData.ship_ammoRechargeRate;
            }
        }

        protected void UpdateShield()
        {
            if (protecting)
            {
                float shieldNeeded = Time.deltaTime * speedFactor * config.mainConfig.shieldDrainRate;

                // 1 frame ahead of shield
                if (matchData.ship_shield >= shieldNeeded)
                {
                    matchData.ship_shield -= shieldNeeded;
                    // Passes the fraction of shield left, which sets the shield's opacity.
                    mainShip.ShowShieldEffect(matchData.ship_shield / matchData.ship_maxShield);
                    // Every draining frame restarts the cooldown, so refill begins only
                    // shieldRechargeCooldown seconds after the last one.
                    shieldRechargeCooldown = config.mainConfig.shieldRechargeCooldown;
                }
                else
                {
                    if (mainShip.shield.activeSelf)
                    {
                        // The warning sound plays once, on the frame a visible shield runs dry.
                        SoundManager.instance.PlaySound(audioLogic.shipNotEnoughShield);
                    }

                    shieldRechargeCooldown -= Time.deltaTime * speedFactor;
                    mainShip.HideShieldEffect();
                }
            }
            else
            {
                shieldRechargeCooldown -= Time.deltaTime * speedFactor;
                mainShip.HideShieldEffect();

                if (shieldRechargeCooldown <= 0)
                {
                    matchData.ship_shield += Time.deltaTime * speedFactor * matchData.ship_shieldRechargeRate;
                }
            }

            // While the cooldown runs, the extra shield is hidden and counting down. It reappears
            // with a sound once, when the cooldown reaches 0.
            if (matchData.rune_extraShield)
            {
                // COOLDOWN
                if (extraShieldCooldown > 0)
                {
                    extraShieldCooldown -= Time.deltaTime * speedFactor;
                    mainShip.extraShield.SetActive(false);
                }
                else if (!mainShip.extraShield.activeSelf)
                {
                    mainShip.extraShield.SetActive(true);
                    SoundManager.instance.PlaySound(audioLogic.shipExtraShieldRecharged);
                }
            }
            else
            {
                mainShip.extraShield.SetActive(false);
            }
        }

        protected override void EndStage()
        {
            base.EndStage();

            mainShip.shieldCue.SetActive(false);
            mainShip.extraShield.SetActive(false);
            mainShip.HideShieldEffect();
            mainShip.HideChargingEffect();
            charging = false;
            protecting = false;
            bulletsLogic.PoolActiveBullets();
        }
        
        protected override void CleanStage()
        {
            bulletsLogic.PoolActiveBullets();
            base.CleanStage();
        }

        /// <summary>
        /// Takes a pooled MainEnemy matching the prefab's component and sets both stage references
        /// before SetPath and ResetEnemy. With no path, the enemy is placed at half the screen
        /// width, y 0.
        /// </summary>
        protected override List<EnemyBase> SpawnEnemy(EnemyBase enemyBase, EnemyPath path, bool infiniteLoop, int value)
        {
            MainEnemy mainEnemy = enemyBase.GetComponent<MainEnemy>();
            MainEnemy mainEnemyInstance = enemiesLogic.GetMainEnemy(mainEnemy, transform);
            mainEnemyInstance.mainStage = this;
            mainEnemyInstance.parentStage = this;
            mainEnemyInstance.SetPath(path, infiniteLoop);
            mainEnemyInstance.ResetEnemy();
            if (path == null) mainEnemyInstance.SetPosXY(uiLogic.configUI.screenWidth / 2, 0);
            return new List<EnemyBase>(){mainEnemyInstance};
        }

        public override void PressLeft()
        {
            base.PressLeft();

            if (stageData.stageStarted)
            {
                protecting = true;
            }
        }

        public override void PressRight()
        {
            base.PressRight();

            if (stageData.stageStarted)
            {
                // The base shot cost is paid up front, and charging starts from zero.
                if (matchData.ship_ammo >= config.mainConfig.ammoPerShot)
                {
                    matchData.ship_ammo -= config.mainConfig.ammoPerShot;
                    chargingTime = 0f;
                    charging = true;
                }
                else
                {
                    SoundManager.instance.PlaySound(audioLogic.shipNotEnoughAmmo);
                }
            }
        }

        public override void ReleaseLeft()
        {
            base.ReleaseLeft();

            if (stageData.stageStarted)
            {
                protecting = false;
            }
        }

        public override void ReleaseRight()
        {
            base.ReleaseRight();

            if (stageData.stageStarted)
            {
                if (charging)
                {
                    MainBulletType bulletType;

                    // Below full charge fires the level-1 shot, and at full charge the level-2
                    // shot; laser style swaps in the laser types. The shot goes straight up from
                    // the barrel, owned by the ship.
                    if (chargingTime < config.mainConfig.shotChargeMaxTime)
                    {
                        bulletType = matchData.match_style == StyleType.LASER ? MainBulletType.LASER1 : MainBulletType.SHIP1;
                    }
                    else
                    {
                        bulletType = matchData.match_style == StyleType.LASER ? MainBulletType.LASER2 : MainBulletType.SHIP2;
                    }

                    bulletsLogic.Shoot(mainShip.barrel.GetPosXY(), new Vector2(0, 1), mainShip.gameObject, bulletType, true);
                    charging = false;
                    chargingTime = 0f;
                    ammoRechargeCooldown = config.mainConfig.ammoRechargeCooldown;
                }
            }
        }

        /// <summary>
        /// Does nothing once health is 0. Positive damage is skipped while invincible, before the
        /// tutorial bars are done, or when the level is invincible. A ready extra shield absorbs
        /// the whole hit and starts its cooldown. Otherwise health drops; reaching 0 stops
        /// coroutines and pending Invokes, marks the stage stopped and shows defeat after 0.5
        /// seconds. Negative damage heals (for example, -2 adds 2) and ignores invincibility.
        /// </summary>
        public void TakeDamage(int damage)
        {
            if (matchData.ship_health > 0)
            {
                if (damage > 0 && matchData.match_invincibleTime <= 0 && matchData.tutorialData.stageMainBarsCompleted && !levelLogic.invincible)
                {
                    uiLogic.hudPanel.damageAlert.TakeDamage();

                    if (matchData.rune_extraShield && extraShieldCooldown <= 0)
                    {
                        extraShieldCooldown = config.runeConfig.extraShield_cooldown;
                        SoundManager.instance.PlaySound(audioLogic.shipExtraShieldHit);
                        matchData.match_invincibleTime = config.game_invincibleTime;
                        ship.StartFlashEffect();
                        SpawnDamageBullets();
                    }
                    else
                    {
                        matchData.ship_health -= damage;
                        
                        if (matchData.ship_health <= 0)
                        {
                            ship.ShowDestroyEffect();
                            StopAllCoroutines();
                            CancelInvoke();
                            stageData.stageStarted = false;
                            Invoke("ShowDefeat", 0.5f);
                        }
                        else
                        {
                            matchData.match_invincibleTime = config.game_invincibleTime;
                            ship.StartFlashEffect();
                            ship.ShowHitEffect();
                            ship.UpdateSprite();
                            SpawnDamageBullets();
                        }
                    }
                }
                else if (damage < 0)
                {
                    matchData.ship_health -= damage;
                    ship.UpdateSprite();
                }
            }
        }

        /// <summary>
        /// Spreads bullet_count small friendly bullets over a half circle from angle 0 up to, but
        /// not including, π. For example, a count of 4 gives 0°, 45°, 90° and 135°.
        /// </summary>
        void SpawnDamageBullets()
        {
            if (matchData.rune_spawnBullets)
            {
                int bullet_count = config.runeConfig.spanwBullets_bulletCount;
                float angleOffset = 0;

                for (int i = 0; i < bullet_count; i++)
                {
                    Vector2 dir = new Vector2(Mathf.Cos(angleOffset + (i * Mathf.PI) / bullet_count), Mathf.Sin(angleOffset + (i * Mathf.PI) / bullet_count));
                    bulletsLogic.Shoot(ship.GetPosXY(), dir, levelLogic.mainStage.mainShip.gameObject, MainBulletType.FRIENDLY_BULLET_SMALL, false);
                }
            }
        }
    }
}
