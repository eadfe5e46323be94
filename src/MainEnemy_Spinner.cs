/*
 * Fires a five-bullet fan at the ship each time Shoot is called, with no check on whether the
 * enemy is moving.
 */
using UnityEngine;
using Base;

namespace Game
{
public class MainEnemy_Spinner : MainEnemy
{
	protected override void Shoot()
	{
		//Calculate direction
		Vector2 dir = (mainStage.ship.GetPosXY() - barrel.GetPosXY()).normalized;
		//Angle
		float angle = Mathf.Atan2(dir.y, dir.x);
		//Directions
		Vector2 dir2 = new Vector2(Mathf.Cos(angle + Mathf.PI/8), Mathf.Sin(angle + Mathf.PI/8));
		Vector2 dir3 = new Vector2(Mathf.Cos(angle - Mathf.PI/8), Mathf.Sin(angle - Mathf.PI/8));
		Vector2 dir4 = new Vector2(Mathf.Cos(angle + Mathf.PI/8 * 2), Mathf.Sin(angle + Mathf.PI/8 * 2));
		// PI/8 is 22.5 degrees, so the shots sit at 0, ±22.5 and ±45 degrees from the aimed line,
		// a 90-degree spread in all.
		Vector2 dir5 = new Vector2(Mathf.Cos(angle - Mathf.PI/8 * 2), Mathf.Sin(angle - Mathf.PI/8 * 2));
		//Shoot
		bulletsLogic.Shoot(barrel.GetPosXY(), dir, gameObject, enemyData.bulletType, true);
		bulletsLogic.Shoot(barrel.GetPosXY(), dir2, gameObject, enemyData.bulletType, false);
		bulletsLogic.Shoot(barrel.GetPosXY(), dir3, gameObject, enemyData.bulletType, false);
		bulletsLogic.Shoot(barrel.GetPosXY(), dir4, gameObject, enemyData.bulletType, false);
		bulletsLogic.Shoot(barrel.GetPosXY(), dir5, gameObject, enemyData.bulletType, false);
	}
}
}
