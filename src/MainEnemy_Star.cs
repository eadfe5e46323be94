/*
 * A non-shooting enemy whose active pieces each spin on every physics step while the game is not
 * paused. Any bullet that passes CauseEffectBullet makes it fire a full ring of its own bullets
 * from its centre, starting at a random angle. Every source counts as a hit.
 */
using UnityEngine;

namespace Game
{
public class MainEnemy_Star : MainEnemy
{
	//Keep it empty

	protected override void Shoot()
	{
	}
	
	//Rotate
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		//Move
		if(!paused)
		{
			foreach(EnemyPiece piece in pieces)
			{
				if(piece.gameObject.activeSelf)
				{
					piece.SetRotZ(Time.fixedDeltaTime * speedFactor * speedModifier * 60.0f, true);
				}
			}
		}
	}
	
	public override bool TakeDamage(int damage, EnemyPiece contact, GameObject source)
	{
		MainBullet bullet = source.GetComponent<MainBullet>();
		if(bullet != null && bullet.CauseEffectBullet())
		{
			//Angle
			float angle = Random.value * Mathf.PI * 2.0f;
			float divisions = config.mainConfig.enemy_star_divisions;
			//Shoot in all directions!
			for(int i = 0; i < divisions; ++i)
			{
				//Calculate direction
				Vector2 dir = new Vector2(Mathf.Cos(angle + i*Mathf.PI * 2.0f / divisions), 
										  Mathf.Sin(angle + i*Mathf.PI * 2.0f / divisions));
				//Shoot
				bulletsLogic.Shoot(GetPosXY(), dir, gameObject, enemyData.bulletType, false);
			}
			//Show metal effect
			bullet.ShowHitMetalEffect(bullet.GetPosXY());
		}
		//Hit
		return true;
	}
}
}
