using UnityEngine;

namespace Game
{
public class MainEnemy_Rubber : MainEnemy
{
	//Keep it empty
	
	protected override void Shoot()
	{
	}
	
	public override bool TakeDamage(int damage, EnemyPiece contact, GameObject source)
	{
		MainBullet bullet = source.GetComponent<MainBullet>();
		if(bullet != null)
		{
			// A bullet owned by this piece returns false. Bounce bullets from other enemies spawn
			// a small bullet with x mirrored, as off a vertical surface.
			if(contact.gameObject == bullet.parentObject)
			{
				//Bounce
				return false;
			}
			else if(bullet.IsBounceBullet() && !bullet.IsFriendlyBullet())
			{
				//Generate small bullet if it comes from a different enemy
				bulletsLogic.Shoot(bullet.GetPosXY(), 
								   new Vector2(-bullet.direction.x, bullet.direction.y), contact.gameObject, 
								   MainBulletType.ENEMY_BULLET_SMALL, false);
				//Show bounce effect
				bullet.ShowBounceEffect(bullet.GetPosXY());
			}
		}
		//Ignore bullet
		return true;
	}
}
}
