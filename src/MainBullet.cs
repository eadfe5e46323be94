/*
 * Runs a pooled projectile from reset to return. After ResetBullet, SetVelocity sets the rigidbody
 * velocity and turns the sprite to face the direction of travel. Each physics step, a TELEPORTER
 * bullet may hop toward the ship, and any bullet that leaves the screen goes back to the pool.
 * Trigger contacts go through CheckCollision, which picks shield reflection or absorption, damage
 * to an enemy, or damage to the ship, based on the bullet type and which object fired it. Once
 * madeDamage is set, CheckCollision ignores every later contact until ResetBullet clears it.
 */
using System.Collections.Generic;
using Base;
using UnityEngine;

namespace Game
{
    public class MainBullet : LevelMonoBehaviour
    {
        public Rigidbody2D rigidBody;
        public MainBulletType type;
        public Color bulletColor;
        public TrailRenderer trailRenderer;
        /// <summary>
        /// Amount passed to the enemy's TakeDamage or to MainStage.TakeDamage when this bullet
        /// lands.
        /// </summary>
        [HideInInspector] public int damage;
        /// <summary>
        /// The object that fired the bullet. Contacts with it are skipped, and the shield branch
        /// only reacts when this is not the main ship.
        /// </summary>
        [HideInInspector] public GameObject parentObject;
        /// <summary>
        /// Speed and direction are stored so SetSpeedModifier can rebuild the velocity from them.
        /// </summary>
        [HideInInspector] public float speed;
        [HideInInspector] public Vector2 direction;
        /// <summary>
        /// Multiplier on both velocity and the teleport timer; 1 leaves them unchanged.
        /// </summary>
        [HideInInspector] public float speedModifier = 1;
        /// <summary>
        /// Counts pass-through hits from the double-hit rune; CheckCollision only raises it from 0
        /// to 1.
        /// </summary>
        public int hitCount;
        /// <summary>
        /// Set when the bullet has been consumed by a hit, so later contacts in the same use do
        /// nothing.
        /// </summary>
        protected bool madeDamage;
        /// <summary>
        /// Scaled seconds since the last teleport hop, used only by TELEPORTER bullets.
        /// </summary>
        protected float warpCooldown;
        /// <summary>
        /// Enemies already hit by a pass-through, so the same enemy is not damaged twice by one
        /// bullet.
        /// </summary>
        protected List<EnemyBase> damagedEnemies = new List<EnemyBase>();


        /// <summary>
        /// Clears all per-use state so a pooled bullet starts fresh. Clearing the trail stops it
        /// from drawing a streak from where the bullet was last used.
        /// </summary>
        public virtual void ResetBullet()
        {
            madeDamage = false;
            warpCooldown = 0;
            hitCount = 0;
            damagedEnemies.Clear();
            speedModifier = 1;

            if (trailRenderer != null)
            {
                trailRenderer.Clear();
            }
        }

        /// <summary>
        /// Velocity is dir scaled by speed, speedFactor and speedModifier. For example, speed 10,
        /// speedFactor 1, modifier 0.5 and dir (0,1) give a velocity of (0,5).
        /// </summary>
        public virtual void SetVelocity(float spd, Vector2 dir)
        {
            speed = spd;
            direction = dir.normalized;
            rigidBody.velocity = new Vector2(dir.x * speed * speedFactor * speedModifier, dir.y * speed * speedFactor * speedModifier);
            LookAtDirection();
        }

        /// <summary>
        /// Reapplies the stored speed and direction, so the new modifier takes effect at once.
        /// </summary>
        public virtual void SetSpeedModifier(float modifier)
        {
            speedModifier = modifier;
            SetVelocity(speed, direction);
        }

        protected virtual void FixedUpdate()
        {
            if (!paused)
            {
                if (type == MainBulletType.TELEPORTER)
                {
                    // The timer grows with scaled time. Once it passes 0.75, a bullet more than
                    // 2.5 units from the ship jumps 1 unit toward it and the timer restarts. For
                    // example, 4 units away becomes 3. A bullet within 2.5 units keeps its timer
                    // and is checked again every step.
                    warpCooldown += Time.fixedDeltaTime * speedFactor * speedModifier;

                    if (warpCooldown > 0.75f)
                    {
                        Vector2 shipPos = levelLogic.mainStage.ship.GetPosXY();

                        if (Vector2.Distance(GetPosXY(), shipPos) > 2.5f)
                        {
                            SetPosXY(Vector2.MoveTowards(GetPosXY(), shipPos, 1f));
                            warpCooldown = 0;
                        }
                    }
                }

                if (uiLogic.IsOutsideScreen(GetPosXY()))
                {
                    PoolBullet();
                }
            }
        }

        protected virtual void LookAtDirection()
        {
            // Atan2 gives the angle from +x. Subtracting 90 makes direction (0,1) map to rotation
            // 0, and (1,0) map to -90. C# % keeps the sign, so the result stays between -360 and
            // 360.
            float rotZ = (Mathf.Atan2(direction.y, direction.x) * 180 / Mathf.PI - 90) % 360;
            SetRotZ(rotZ);
        }

        /// <summary>
        /// The four player shot types. The next three predicates widen this set: CauseEffectBullet
        /// adds FRIENDLY_BULLET, and IsFriendlyBullet also adds FRIENDLY_BULLET_SMALL.
        /// </summary>
        public bool IsShipBullet()
        {
            return (type == MainBulletType.SHIP1 || type == MainBulletType.SHIP2 || type == MainBulletType.LASER1  || type == MainBulletType.LASER2);
        }

        public bool CauseEffectBullet()
        {
            return (type == MainBulletType.SHIP1 || type == MainBulletType.SHIP2 || type == MainBulletType.LASER1  || type == MainBulletType.LASER2 || type == MainBulletType.FRIENDLY_BULLET);
        }

        public bool IsFriendlyBullet()
        {
            return (type == MainBulletType.SHIP1 || type == MainBulletType.SHIP2 || type == MainBulletType.LASER1  || type == MainBulletType.LASER2 || type == MainBulletType.FRIENDLY_BULLET || type == MainBulletType.FRIENDLY_BULLET_SMALL);
        }

        /// <summary>
        /// Types the shield sends back as a new friendly shot. Types outside this set are absorbed
        /// by the shield instead.
        /// </summary>
        public bool IsBounceBullet()
        {
            return (type == MainBulletType.SHIP1 || type == MainBulletType.SHIP2 || type == MainBulletType.LASER1  || type == MainBulletType.LASER2 || type == MainBulletType.BOUNCEER || type == MainBulletType.CHARGER || type == MainBulletType.FRIENDLY_BULLET);
        }

        /// <summary>
        /// Returns true when this contact consumed the bullet; the laser uses that result to
        /// shorten its beam. pos is where effects and reflected shots appear.
        /// </summary>
        protected bool CheckCollision(Collider2D collider, Vector2 pos)
        {
            bool result = false;

            if (!madeDamage && levelLogic.mainStage.stageData.stageStarted)
            {
                // A reflected shot is owned by the main ship, so this parentObject check lets it
                // pass through the shield without being caught again.
                if (collider.gameObject.tag == "Shield")
                {
                    if (parentObject != levelLogic.mainStage.mainShip.gameObject)
                    {
                        if (IsBounceBullet())
                        {
                            // The reflected shot starts at the contact point and heads back along
                            // -direction as a FRIENDLY_BULLET. The double-reflect rune adds a
                            // second one at 80% speed.
                            bulletsLogic.Shoot(pos, -direction, levelLogic.mainStage.mainShip.gameObject, MainBulletType.FRIENDLY_BULLET, false);

                            if (matchData.rune_doubleReflect)
                            {
                                MainBullet bullet = bulletsLogic.Shoot(pos, -direction, levelLogic.mainStage.mainShip.gameObject, MainBulletType.FRIENDLY_BULLET, false);
                                bullet.SetVelocity(bullet.speed * 0.8f, bullet.direction);
                            }

                            ShowReflectEffect(pos);
                        }
                        else
                        {
                            ShowAbsorbEffect(pos);
                        }

                        // The absorb-ammo rune refunds ammo on every shield catch, whether the
                        // bullet was reflected or absorbed.
                        if (matchData.rune_absorbAmmo)
                        {
                            matchData.ship_ammo += config.runeConfig.absorbAmmo_percent;
                        }

                        result = true;
                        madeDamage = true;
                        PoolBullet();
                    }
                }
                else if (IsFriendlyBullet())
                {
                    if (collider.gameObject.tag == "Enemy")
                    {
                        EnemyPiece enemyPiece = collider.gameObject.GetComponentInParent<EnemyPiece>();
                        
                        if (enemyPiece != null && parentObject != enemyPiece.parentEnemy.gameObject)
                        {
                            // Short-circuit order matters: an enemy already in damagedEnemies is
                            // not passed to TakeDamage at all, and the hit only counts when
                            // TakeDamage returns true.
                            if (!damagedEnemies.Contains(enemyPiece.parentEnemy) && enemyPiece.parentEnemy.TakeDamage(damage, enemyPiece, gameObject))
                            {
                                // With the double-hit rune, the first non-prop enemy hit by a
                                // CauseEffect bullet lets the bullet pass through and is
                                // remembered. The next hit consumes the bullet.
                                if (CauseEffectBullet() && !enemyPiece.parentEnemy.enemyData.isProp && matchData.rune_doubleHit && hitCount == 0)
                                {
                                    hitCount++;
                                    damagedEnemies.Add(enemyPiece.parentEnemy);
                                }
                                else
                                {
                                    madeDamage = true;
                                    result = true;
                                    PoolBullet();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Non-friendly bullets can only damage enemies marked isProp. They damage the
                    // ship only while its shield object is inactive.
                    if (collider.gameObject.tag == "Enemy")
                    {
                        EnemyPiece enemyPiece = collider.gameObject.GetComponentInParent<EnemyPiece>();

                        if (enemyPiece != null && enemyPiece.parentEnemy.enemyData.isProp && parentObject != enemyPiece.parentEnemy.gameObject)
                        {
                            if (enemyPiece.parentEnemy.TakeDamage(damage, enemyPiece, gameObject))
                            {
                                madeDamage = true;
                                result = true;
                                PoolBullet();
                            }
                        }
                    }
                    else if (collider.gameObject.tag == "Ship")
                    {
                        MainShip mainShip = collider.gameObject.GetComponentInParent<MainShip>();
                        
                        if (mainShip != null && parentObject != mainShip.gameObject && !mainShip.shield.activeSelf)
                        {
                            levelLogic.mainStage.TakeDamage(damage);
                            madeDamage = true;
                            result = true;
                            PoolBullet();
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Passes the bullet's own position at the moment of contact as the effect point.
        /// </summary>
        protected virtual void OnTriggerEnter2D(Collider2D collision)
        {
            CheckCollision(collision, GetPosXY());
        }

        /// <summary>
        /// Virtual so a subclass can change when it returns to the pool; CheckCollision calls this
        /// override.
        /// </summary>
        public virtual void PoolBullet()
        {
            bulletsLogic.PoolBullet(this);
        }

        /// <summary>
        /// These effect helpers pair a sound with a particle set tinted with bulletColor.
        /// ShowDiscardEffect plays particles only.
        /// </summary>
        public void ShowReflectEffect(Vector2 pos)
        {
            SoundManager.instance.PlaySound(audioLogic.shipShieldReflect);
            particlesLogic.ShowParticles(particlesLogic.bulletReflect, pos, bulletColor, bulletColor);
        }

        public void ShowBounceEffect(Vector2 pos)
        {
            SoundManager.instance.PlaySound(audioLogic.enemyBounce);
            particlesLogic.ShowParticles(particlesLogic.bulletReflect, pos, bulletColor, bulletColor);
        }

        public void ShowAbsorbEffect(Vector2 pos)
        {
            SoundManager.instance.PlaySound(audioLogic.shipShieldAbsorb);
            particlesLogic.ShowParticles(particlesLogic.bulletAbsorb, pos, bulletColor, bulletColor);
        }

        public void ShowHitWallEffect(Vector2 pos)
        {
            SoundManager.instance.PlaySound(audioLogic.enemyHitWall);
            particlesLogic.ShowParticles(particlesLogic.bulletAbsorb, pos, bulletColor, bulletColor);
        }

        public void ShowHitMetalEffect(Vector2 pos)
        {
            SoundManager.instance.PlaySound(audioLogic.enemyHitMetal);
            particlesLogic.ShowParticles(particlesLogic.bulletAbsorb, pos, bulletColor, bulletColor);
        }

        public void ShowDiscardEffect(Vector2 pos)
        {
            particlesLogic.ShowParticles(particlesLogic.bulletAbsorb, pos, bulletColor, bulletColor);
        }
    }
}
