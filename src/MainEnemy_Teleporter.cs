/*
 * Moves like the base enemy but now and then skips ahead on its path by adding the configured warp
 * time to movingTime.
 */
using UnityEngine;

namespace Game
{
public class MainEnemy_Teleporter : MainEnemy
{
	protected float warpCooldown;
	
	public override void ResetEnemy()
	{
		base.ResetEnemy();
		//Warp
		warpCooldown = 0.0f;
	}
	
	protected override void Move()
	{
		//Warp stuff
		warpCooldown += (Time.fixedDeltaTime * speedFactor * speedModifier);
		// A jump needs the cooldown to have passed, more than 0.3 of path time left after the
		// jump, and movingTime already past 0.3.
		if(warpCooldown > config.mainConfig.enemy_teleporter_warpCooldown && 
		   movingTotalTime - 0.3f - movingTime > config.mainConfig.enemy_teleporter_warpTime && 
		   movingTime > 0.3f)
		{
			movingTime += config.mainConfig.enemy_teleporter_warpTime;
			warpCooldown = 0.0f;
		}
		//Move
		base.Move();
	}
}
}
