/*
 * Charges before firing. A shoot request starts a coroutine that shows charging particles for one
 * second, then plays a charged sound and effect, and after half a second fires one aimed bullet.
 * Each stage checks moving again, so if the enemy starts moving the shot is dropped.
 */
using UnityEngine;
using System.Collections;
using Base;

namespace Game
{
public class MainEnemy_Charger : MainEnemy
{
	public GameObject chargingParticles;
	
	public override void ResetEnemy()
	{
		base.ResetEnemy();
		// Turns off particles that a charge may have left showing.
		chargingParticles.SetActive(false);
	}
	
	protected override void Shoot()
	{
		if(!moving)
		{
			StartCoroutine("ShootBullets");
		}
	}
	
	private IEnumerator ShootBullets()
	{
		//Charging particles
		chargingParticles.SetActive(true);
		yield return new WaitForSeconds(1.0f);
		chargingParticles.SetActive(false);
		//Charged!
		if(!moving)
		{
			//Charged sound
			SoundManager.instance.PlaySound(audioLogic.enemyLaserCharged);
			//Charged particles
			particlesLogic.ShowParticles(particlesLogic.enemyLaserCharged, barrel.GetPosXY(), 
										 color1, color2);
			yield return new WaitForSeconds(0.5f);
			//ball launch!
			if(!moving)
			{
				//Calculate direction
				Vector2 dir = (mainStage.ship.GetPosXY() - barrel.GetPosXY()).normalized;
				//Shoot
				bulletsLogic.Shoot(barrel.GetPosXY(), dir, gameObject, enemyData.bulletType, true);
			}
		}
	}
}
}
