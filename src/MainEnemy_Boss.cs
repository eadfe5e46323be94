using UnityEngine;
using Base;

namespace Game
{
public class MainEnemy_Boss : MainEnemy
{
	/// <summary>
	/// Degrees turned since the reset; the ring of bullets turns with it.
	/// </summary>
	protected float spinAngle;
	
	public override void ResetEnemy()
	{
		base.ResetEnemy();
		spinAngle = 0.0f;
	}
	
	//Rotate
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		if(!paused)
		{
			float step = Time.fixedDeltaTime * speedFactor * speedModifier * config.mainConfig.enemy_boss_spinSpeed;
			spinAngle += step;
			SetRotZ(step, true);
		}
	}
	
	/// <summary>
	/// A ring of enemy_boss_bulletQuantity bullets, evenly spaced; only the first plays the sound.
	/// </summary>
	protected override void Shoot()
	{
		int quantity = config.mainConfig.enemy_boss_bulletQuantity;
		for(int i = 0; i < quantity; ++i)
		{
			float angle = spinAngle * Mathf.PI / 180.0f + i * Mathf.PI * 2.0f / quantity;
			Vector2 dir = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
			bulletsLogic.Shoot(GetPosXY(), dir, gameObject, enemyData.bulletType, i == 0);
		}
	}
	
	public override bool TakeDamage(int damage, EnemyPiece contact, GameObject source)
	{
		MainBullet bullet = source.GetComponent<MainBullet>();
		// As the rune: only friendly bullets hurt it, other sources are taken in untouched.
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
	
	/// <summary>
	/// Killing the boss wins the game: the stage ends with a victory.
	/// </summary>
	public override void Kill()
	{
		base.Kill();
		//Sound
		SoundManager.instance.PlaySound(audioLogic.enemyDestroyRune);
		//End stage
		mainStage.ForceEndStage(true);
	}
}
}
