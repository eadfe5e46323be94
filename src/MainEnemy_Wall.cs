/*
 * A non-shooting barrier that only SHIP2 and LASER2 bullets can damage. Other bullets show a
 * wall-hit effect, and every source, bullet or not, is reported as a hit.
 */
using UnityEngine;

namespace Game
{
public class MainEnemy_Wall : MainEnemy
{
	//KEEP IT EMPTY:

	protected override void Shoot()
	{
	}
	
	public override bool TakeDamage(int damage, EnemyPiece contact, GameObject source)
	{
		//Check bullet
		MainBullet bullet = source.GetComponent<MainBullet>();
		if(bullet != null)
		{
			if(bullet.type == MainBulletType.SHIP2 || bullet.type == MainBulletType.LASER2)
			{
				//Hit
				return base.TakeDamage(damage, contact, source);
			}
			//Hit wall
			bullet.ShowHitWallEffect(bullet.GetPosXY());
		}
		//Ignore bullet:
		return true;
	}
}
}
