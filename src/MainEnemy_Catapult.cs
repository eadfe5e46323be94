/*
 * Fires a three-bullet fan from the barrel toward the ship, but only while the enemy is not
 * moving: one aimed shot plus one to each side.
 */
using UnityEngine;
using Base;

namespace Game
{
public class MainEnemy_Catapult : MainEnemy
{
	protected override void Shoot()
	{
		if(!moving)
		{
			//Calculate direction
			Vector2 dir = (mainStage.ship.GetPosXY() - barrel.GetPosXY()).normalized;
			//Angle
			float angle = Mathf.Atan2(dir.y, dir.x);
			//Directions
			Vector2 dir2 = new Vector2(Mathf.Cos(angle + Mathf.PI/6), Mathf.Sin(angle + Mathf.PI/6));
			// PI/6 radians is 30 degrees, so the side shots sit 30 degrees either side of the
			// aimed line.
			Vector2 dir3 = new Vector2(Mathf.Cos(angle - Mathf.PI/6), Mathf.Sin(angle - Mathf.PI/6));
			//Shoot
			bulletsLogic.Shoot(barrel.GetPosXY(), dir, gameObject, enemyData.bulletType, true);
			bulletsLogic.Shoot(barrel.GetPosXY(), dir2, gameObject, enemyData.bulletType, false);
			bulletsLogic.Shoot(barrel.GetPosXY(), dir3, gameObject, enemyData.bulletType, false);
		}
	}
}
}
