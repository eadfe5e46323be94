/*
 * Pools and launches the projectiles for a level. Init must run before Shoot or either pool
 * method, because it creates one stack of idle bullets per bullet type and the list of bullets in
 * flight. Shoot pops an idle bullet of the requested type or instantiates that type's prefab. It
 * then sets damage and speed from the main config, activates and launches the bullet, optionally
 * plays a sound, and records it as active. PoolBullet and PoolActiveBullets deactivate bullets and
 * push each one onto the stack for its own type, so later shots reuse them.
 */
using System.Collections.Generic;
using Base;
using UnityEngine;

namespace Game
{
public class BulletsLogic : LevelMonoBehaviour
{
	/// <summary>
	/// Set in Awake; it holds the most recently woken instance.
	/// </summary>
	public static BulletsLogic instance = null;

	public MainBullet enemyBullet;

	public MainBullet enemySmallBullet;

	public MainBullet frienlyBullet;

	public MainBullet frienlySmallBullet;

	public MainBullet mainCharger;

	public MainBullet mainTelerporter;

	public MainBullet mainShip1;

	public MainBullet mainShip2;

	public MainBullet mainLaser1;

	public MainBullet mainLaser2;

	/// <summary>
	/// Idle bullets keyed by type. A bullet is filed under its own type field, so each prefab's
	/// type must match the case that spawns it for the bullet to return to the same stack.
	/// </summary>
	Dictionary<MainBulletType, Stack<MainBullet>> bullets;

	/// <summary>
	/// Bullets that are currently out; this is the set PoolActiveBullets recalls.
	/// </summary>
	List<MainBullet> activeBullets;

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// Shoot and the pool methods index this dictionary directly, so a type missing here throws
	/// KeyNotFoundException. Calling Init again replaces the stacks and the list, and any earlier
	/// bullets are no longer tracked.
	/// </summary>
	public void Init(){
		bullets = new Dictionary<MainBulletType, Stack<MainBullet>>();
		bullets.Add(MainBulletType.ENEMY_BULLET, new Stack<MainBullet>());
		bullets.Add(MainBulletType.ENEMY_BULLET_SMALL, new Stack<MainBullet>());
		bullets.Add(MainBulletType.FRIENDLY_BULLET, new Stack<MainBullet>());
		bullets.Add(MainBulletType.FRIENDLY_BULLET_SMALL, new Stack<MainBullet>());
		bullets.Add(MainBulletType.CHARGER, new Stack<MainBullet>());
		bullets.Add(MainBulletType.TELEPORTER, new Stack<MainBullet>());
		bullets.Add(MainBulletType.SHIP1, new Stack<MainBullet>());
		bullets.Add(MainBulletType.SHIP2, new Stack<MainBullet>());
		bullets.Add(MainBulletType.LASER1, new Stack<MainBullet>());
		bullets.Add(MainBulletType.LASER2, new Stack<MainBullet>());

		activeBullets = new List<MainBullet>();
	}

	public MainBullet Shoot(Vector2 startPos, Vector2 dir, GameObject parentObject, MainBulletType bulletType, bool playSound){
		MainBullet mainBullet = null;
		// Default sound for the enemy, friendly, charger and teleporter types; lasers switch to
		// bulletMainLaser and ships to bulletMainShip.
		var sound = audioLogic.bulletEnemy;

		var damage = 0;

		var speed = 0.0f;

		// Reuse comes first: the most recently pooled bullet of this type is popped, and a prefab
		// is instantiated only when the stack is empty.
		if(bullets[bulletType].Count > 0){
			mainBullet = bullets[bulletType].Pop();
		}

		switch(bulletType){
			case MainBulletType.ENEMY_BULLET:
				if(mainBullet == null){
					mainBullet = Instantiate(enemyBullet).GetComponent<MainBullet>();
				}

				damage = config.mainConfig.bullet_enemy_damage;

				speed = config.mainConfig.bullet_enemy_speed;

			break;

			case MainBulletType.ENEMY_BULLET_SMALL:
				if(mainBullet == null){
					mainBullet = Instantiate(enemySmallBullet).GetComponent<MainBullet>();
				}

				damage = config.mainConfig.bullet_enemySmall_damage;

				speed = config.mainConfig.bullet_enemySmall_speed;
			break;

			case MainBulletType.FRIENDLY_BULLET:
				if(mainBullet == null){
					mainBullet = Instantiate(frienlyBullet).GetComponent<MainBullet>();
				}

				damage = config.mainConfig.bullet_friendly_damage;

				speed = config.mainConfig.bullet_friendly_speed;
			break;

			case MainBulletType.FRIENDLY_BULLET_SMALL:
				if(mainBullet == null){
					mainBullet = Instantiate(frienlySmallBullet).GetComponent<MainBullet>();
				}

				damage = config.mainConfig.bullet_friendlySmall_damage;

				speed = config.mainConfig.bullet_friendlySmall_speed;
			break;

			case MainBulletType.LASER1:
				if(mainBullet == null){
					mainBullet = Instantiate(mainLaser1).GetComponent<MainBullet>();
				}

				sound = audioLogic.bulletMainLaser;

				damage = config.mainConfig.bullet_laser1_damage;

				// Lasers and the charger take no speed from config; 0 is passed on to SetVelocity.
				speed = 0;
			break;

			case MainBulletType.LASER2:
				if(mainBullet == null){
					mainBullet = Instantiate(mainLaser2).GetComponent<MainBullet>();
				}

				sound = audioLogic.bulletMainLaser;

				damage = config.mainConfig.bullet_laser2_damage;

				speed = 0;
			break;

			case MainBulletType.CHARGER:
				if(mainBullet == null){
					mainBullet = Instantiate(mainCharger).GetComponent<MainBullet>();
				}

				damage = config.mainConfig.bullet_charger_damage;

				speed = 0;
			break;

			case MainBulletType.SHIP1:
				if(mainBullet == null){
					mainBullet = Instantiate(mainShip1).GetComponent<MainBullet>();
				}

				sound = audioLogic.bulletMainShip;

				damage = config.mainConfig.bullet_ship1_damage;

				speed = config.mainConfig.bullet_ship1_speed;
			break;

			case MainBulletType.SHIP2:
				if(mainBullet == null){
					mainBullet = Instantiate(mainShip2).GetComponent<MainBullet>();
				}

				sound = audioLogic.bulletMainShip;

				damage = config.mainConfig.bullet_ship2_damage;

				speed = config.mainConfig.bullet_ship2_speed;
			break;

			case MainBulletType.TELEPORTER:
				if(mainBullet == null){
					mainBullet = Instantiate(mainTelerporter).GetComponent<MainBullet>();
				}

				damage = config.mainConfig.bullet_teleporter_damage;

				speed = config.mainConfig.bullet_teleporter_speed;
			break;
		}


		// A type with no case above reaches this point with damage 0, speed 0 and, if its stack
		// was empty, a null bullet.
		mainBullet.parentObject = parentObject;
		
		// Reparenting under this object applies to pooled and newly created bullets alike.
		mainBullet.gameObject.transform.SetParent(this.transform);

		mainBullet.SetPosXY(startPos, false);

		mainBullet.damage = damage;

		mainBullet.gameObject.SetActive(true);

		mainBullet.ResetBullet();

		mainBullet.SetVelocity(speed, dir);

		if(playSound){
			SoundManager.instance.PlaySound(sound);
		}

		// The bullet is registered as active only after setup; PoolActiveBullets sees it from now
		// until PoolBullet removes it.
		activeBullets.Add(mainBullet);

		return mainBullet;
	}

	/// <summary>
	/// Returns one bullet to its pool. Pooling the same bullet twice pushes it twice, so two later
	/// shots could receive the same object.
	/// </summary>
	public void PoolBullet(MainBullet mainBullet){
		mainBullet.gameObject.SetActive(false);

		bullets[mainBullet.type].Push(mainBullet);

		activeBullets.Remove(mainBullet);
	}

	public void PoolActiveBullets(){
		// The loop iterates a copy because it removes from activeBullets, and changing a list
		// during foreach over it throws InvalidOperationException.
		List<MainBullet> tmp = new List<MainBullet>(activeBullets);

		foreach(var bullet in tmp){
			// Unlike PoolBullet, this path shows each bullet's discard effect at its current
			// position before hiding it.
			bullet.ShowDiscardEffect(bullet.GetPosXY());

			bullet.gameObject.SetActive(false);

			bullets[bullet.type].Push(bullet);

			activeBullets.Remove(bullet);
		}
	}
}
}
