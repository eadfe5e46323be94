/*
 * A non-shooting enemy that splits each ship bullet into two bullets of the same type, fired from
 * its barrel in opposite directions; other sources return false.
 */
using UnityEngine;
using Base;

namespace Game
{
public class MainEnemy_Splitter : MainEnemy
{
	//Keep it empty
	
	protected override void Shoot()
	{
	}
	
	public override bool TakeDamage(int damage, EnemyPiece contact, GameObject source)
	{
		MainBullet bullet = source.GetComponent<MainBullet>();
		if(bullet != null && bullet.IsShipBullet())
		{
			//Orientation
			Vector2 dir;
			// A bullet moving mostly sideways splits into one going up and one going down;
			// otherwise the pair goes left and right.
			if(Mathf.Abs(bullet.direction.x) > Mathf.Abs(bullet.direction.y))
			{
				dir = new Vector2(0.0f, 1.0f);
			}
			else
			{
				dir = new Vector2(1.0f, 0.0f);
			}
			//Shoot new bullets
			bulletsLogic.Shoot(barrel.GetPosXY(), dir, gameObject, bullet.type, false);
			bulletsLogic.Shoot(barrel.GetPosXY(), -dir, gameObject, bullet.type, false);
			//Hit
			return true;
		}
		//Ignore bullet
		return false;
	}
}
}
