/*
 * An enemy that switches a reflecting shield on and off, and turns friendly bullets back while the
 * shield is up. While the shield is down, FixedUpdate counts cooldown time, then raises the shield
 * for the configured duration. Both timers scale with the speed factors and stop while paused. The
 * shield piece is left out of the alive check, so the enemy dies once its other pieces are gone.
 */
using UnityEngine;

namespace Game
{
public class MainEnemy_Reflector : MainEnemy
{
	public EnemyPiece shieldPiece;
	
	protected float shieldCooldown;
	protected float shieldDuration;
	
	public override void ResetEnemy()
	{
		base.ResetEnemy();
		//Shield
		shieldCooldown = 0.0f;
		shieldDuration = 0.0f;
		shieldPiece.gameObject.SetActive(false);
	}
	
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		//Pause?
		if(!paused)
		{
			//Shield active?
			if(shieldDuration > 0.0f)
			{
				//Update time
				shieldDuration -= (Time.fixedDeltaTime * speedFactor * speedModifier);
				//Active
				shieldPiece.gameObject.SetActive(true);
			}
			else
			{
				//Active
				shieldPiece.gameObject.SetActive(false);
				//Update time
				shieldCooldown += (Time.fixedDeltaTime * speedFactor * speedModifier);
				//Check
				if(shieldCooldown >= config.mainConfig.enemy_reflector_shieldCooldown)
				{
					//Reset
					shieldCooldown = 0.0f;
					// With a cooldown of 3 and a duration of 1, the shield stays down for 3 units
					// of scaled time, then up for 1, then down again.
					shieldDuration = config.mainConfig.enemy_reflector_shieldDuration;
				}
			}
		}
	}
	
	protected override bool IsStillAlive()
	{
		foreach(EnemyPiece piece in pieces)
		{
			if(piece != shieldPiece)
			{
				if(piece.gameObject.activeSelf && piece.health > 0)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	public override bool TakeDamage(int damage, EnemyPiece contact, GameObject source)
	{
		//With shield?
		if(shieldPiece.gameObject.activeSelf)
		{
			MainBullet bullet = source.GetComponent<MainBullet>();
			if(bullet != null && bullet.IsFriendlyBullet())
			{
				if(bullet.IsBounceBullet())
				{
					//Reflections
					if(bullet.type == MainBulletType.LASER1 || bullet.type == MainBulletType.LASER2)
					{
						// Laser reflections start at the shield piece rather than at the bullet's
						// position; the returned shot is a small enemy bullet sent back the way it
						// came.
						bulletsLogic.Shoot(shieldPiece.GetPosXY(), -bullet.direction, gameObject, MainBulletType.ENEMY_BULLET_SMALL, false);
						//Show reflection effect
						bullet.ShowReflectEffect(shieldPiece.GetPosXY());
						bullet.hitCount = 2;
					}
					else
					{
						bulletsLogic.Shoot(bullet.GetPosXY(), -bullet.direction, gameObject, MainBulletType.ENEMY_BULLET_SMALL, false);
						//Show reflection effect
						bullet.ShowReflectEffect(bullet.GetPosXY());
						bullet.hitCount = 2;
					}
				}
				//Hit
				return true;
			}
			//Not hit
			return false;
		}
		//Without shield
		else
		{
			return base.TakeDamage(damage, contact, source);
		}
	}
}
}
