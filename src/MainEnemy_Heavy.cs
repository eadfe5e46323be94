/*
 * Fires two aimed bullets 0.3 seconds apart from a coroutine. The aim is worked out again before
 * the second shot, so it follows the ship's new position. It fires whether or not the enemy is
 * moving.
 */
using UnityEngine;
using System.Collections;
using Base;

namespace Game
{
public class MainEnemy_Heavy : MainEnemy
{
	protected override void Shoot()
	{
		StartCoroutine("ShootBullets");
	}
	
	private IEnumerator ShootBullets()
	{
		//Calculate direction
		Vector2 dir = (mainStage.ship.GetPosXY() - barrel.GetPosXY()).normalized;
		//Shoot
		bulletsLogic.Shoot(barrel.GetPosXY(), dir, gameObject, enemyData.bulletType, true);
		yield return new WaitForSeconds(0.3f);
		//Calculate direction
		dir = (mainStage.ship.GetPosXY() - barrel.GetPosXY()).normalized;
		//Shoot
		bulletsLogic.Shoot(barrel.GetPosXY(), dir, gameObject, enemyData.bulletType, true);
	}
}
}
