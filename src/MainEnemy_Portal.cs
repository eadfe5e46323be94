using UnityEngine;
using Base;

namespace Game
{
public class MainEnemy_Portal : MainEnemy
{
	[HideInInspector]
	public MainEnemy_Portal otherPortal;
	
	public override void ResetEnemy()
	{
		base.ResetEnemy();
		// A partner still linked from before is let go, so that it can pair again.
		if(otherPortal != null && otherPortal.otherPortal == this) otherPortal.otherPortal = null;
		otherPortal = null;
		//Find all portals
		MainEnemy_Portal[] portals = GameObject.FindObjectsOfType<MainEnemy_Portal>();
		//Link up the portals between them
		foreach(MainEnemy_Portal portal in portals)
		{
			// Links both ways with the first other portal still unpaired, so portals pair off two
			// by two and an odd one keeps null.
			if(portal != this && portal.otherPortal == null)
			{
				otherPortal = portal;
				portal.otherPortal = this;
				break;
			}
		}
	}
	
	//Rotate
	protected override void FixedUpdate()
	{
		base.FixedUpdate();
		//Move
		if(!paused)
		{
			// With a 0.02 s step and both factors at 1, this adds 1.2 per step.
			SetRotZ(Time.fixedDeltaTime * speedFactor * speedModifier * 60.0f, true);
		}
	}
	
	protected override void Shoot()
	{
	}
	
	public override bool TakeDamage(int damage, EnemyPiece contact, GameObject source)
	{
		MainBullet bullet = source.GetComponent<MainBullet>();
		// Only ship bullets are relayed: a copy leaves the partner's barrel in the same direction,
		// owned by the partner.
		if(bullet != null && bullet.IsShipBullet() && otherPortal != null)
		{
			//Send a copy via the other portal
			bulletsLogic.Shoot(otherPortal.barrel.GetPosXY(), bullet.direction, otherPortal.gameObject, bullet.type, false);
			return true;
		}
		else
		{
			return false;
		}
	}
}
}
