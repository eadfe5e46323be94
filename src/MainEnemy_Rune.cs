/*
 * A spinning, non-shooting enemy that only friendly bullets can damage. Its rotation moves on each
 * physics step, scaled by the speed factors, and stops while paused. Destroying it plays its own
 * sound and forces the stage to end.
 */
using UnityEngine;

namespace Game
{
public class MainEnemy_Rune : MainEnemy
{
	protected override void Shoot()
	{
		//Keep it empty
	}	
	
	//Rotate
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		//Move
		if(!paused)
		{
			SetRotZ(Time.fixedDeltaTime * speedFactor * speedModifier * 60.0f, true);
		}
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
	
	public override void Kill()
	{
		base.Kill();
		//Sound
		SoundManager.instance.PlaySound(audioLogic.enemyDestroyRune);
		//End stage
		mainStage.ForceEndStage(false);
	}
}
}
