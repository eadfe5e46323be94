/*
 * A field that never shoots and cannot be damaged; it changes the speed of whatever passes through
 * its trigger. Enemies inside take the configured modifier. Bullets moving up (positive y) take
 * the modifier and all other bullets take its inverse. Leaving the field restores 1.
 */
using UnityEngine;

namespace Game
{
public class MainEnemy_FieldUp : MainEnemy
{
	//KEEP IT EMPTY:

	protected override void Shoot()
	{
	}
	
	public override bool TakeDamage(int damage, EnemyPiece contact, GameObject source)
	{
		return false;
	}
	
	private void OnTriggerEnter2D(Collider2D collision)
	{
		//Verifications
		MainEnemy enemy = collision.GetComponent<MainEnemy>();
		if(enemy != null)
		{
			enemy.speedModifier = config.mainConfig.enemy_fieldUp_speedModifier;
		}
		else
		{
			MainBullet bullet = collision.GetComponent<MainBullet>();
			if(bullet != null)
			{
				float modifier = config.mainConfig.enemy_fieldUp_speedModifier;
				// With a modifier of 2, a bullet moving up goes at double speed and one moving
				// down or sideways at half.
				bullet.SetSpeedModifier((bullet.direction.y > 0.0f)? modifier : (1.0f / modifier));
			}
		}
	}
	
	private void OnTriggerExit2D(Collider2D collision)
	{
		//Verifications
		MainEnemy enemy = collision.GetComponent<MainEnemy>();
		if(enemy != null)
		{
			enemy.speedModifier = 1.0f;
		}
		else
		{
			MainBullet bullet = collision.GetComponent<MainBullet>();
			if(bullet != null)
			{
				bullet.SetSpeedModifier(1.0f);
			}
		}
	}
}
}
