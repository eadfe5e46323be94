/*
 * Uses the base shot only while the enemy is not moving.
 */
using UnityEngine;

namespace Game
{
public class MainEnemy_Static : MainEnemy
{
	protected override void Shoot()
	{
		if(!moving)
		{
			//Normal shoot
			base.Shoot();
		}
	}
}
}
