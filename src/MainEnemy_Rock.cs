/*
 * A non-shooting enemy that only friendly bullets can damage; any other source is ignored but
 * still reported as a hit by returning true.
 */
using UnityEngine;

namespace Game
{
public class MainEnemy_Rock : MainEnemy
{
	//Keep it empty

	protected override void Shoot()
	{
	}
	
	public override bool TakeDamage(int damage, EnemyPiece contact, GameObject source)
	{
		MainBullet bullet = source.GetComponent<MainBullet>();
		if(bullet != null && bullet.IsFriendlyBullet())
		{
			return base.TakeDamage(damage, contact, source);
		}
		else
		{
			//Ignore bullet
			return true;
		}
	}
}
}
