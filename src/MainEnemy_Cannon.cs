using UnityEngine;
using Base;

namespace Game
{
public class MainEnemy_Cannon : MainEnemy
{
	/// <summary>
	/// Barrel angle in degrees, 0 along +x and -90 straight down; it swings between
	/// enemy_cannon_minAngle and enemy_cannon_maxAngle.
	/// </summary>
	protected float barrelAngle;
	protected bool barrelRising;
	
	public override void ResetEnemy()
	{
		base.ResetEnemy();
		barrelAngle = config.mainConfig.enemy_cannon_minAngle;
		barrelRising = true;
		UpdateBarrel();
	}
	
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		//Swing
		if(!paused)
		{
			float step = Time.fixedDeltaTime * speedFactor * speedModifier * config.mainConfig.enemy_cannon_barrelSpeed;
			barrelAngle += barrelRising ? step : -step;
			// Turns back at each limit.
			if(barrelAngle >= config.mainConfig.enemy_cannon_maxAngle)
			{
				barrelAngle = config.mainConfig.enemy_cannon_maxAngle;
				barrelRising = false;
			}
			else if(barrelAngle <= config.mainConfig.enemy_cannon_minAngle)
			{
				barrelAngle = config.mainConfig.enemy_cannon_minAngle;
				barrelRising = true;
			}
			UpdateBarrel();
		}
	}
	
	/// <summary>
	/// The barrel sprite points along +y, hence the minus 90, as for bullets.
	/// </summary>
	private void UpdateBarrel()
	{
		barrel.SetRotZ(barrelAngle - 90.0f, false);
	}
	
	/// <summary>
	/// Fires along the barrel instead of at the ship.
	/// </summary>
	protected override void Shoot()
	{
		float angle = barrelAngle * Mathf.PI / 180.0f;
		Vector2 dir = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
		bulletsLogic.Shoot(barrel.GetPosXY(), dir, gameObject, enemyData.bulletType, true);
	}
}
}
