/*
 * Holds the inspector data for each rune: an icon and translated description for every rune.
 * Absorb ammo, enemies explode, spawn bullets and extra shield also carry one tuning number each.
 * It is System.Serializable, so it is edited inline wherever ConfigLevel exposes its runeConfig
 * field.
 */
using UnityEngine;

namespace Game
{
	[System.Serializable]
	public class RuneConfig
	{
		[Header("DoubleReflect")]
			public Sprite doubleReflect_icon;
			public TextTranslation doubleReflect_description;

		[Header("DoubleHit")]
			public Sprite doubleHit_icon;
			public TextTranslation doubleHit_description;

		[Header("Absorb Ammo")]
			public Sprite absorbAmmo_icon;
			public TextTranslation absorbAmmo_description;
			public float absorbAmmo_percent;

		[Header("EnemiesExplode")]
			public Sprite enemiesExplode_icon;
			public TextTranslation enemiesExplode_description;
			public int enemiesExplode_bulletCount;

		[Header("Half Charge Time")]
			public Sprite halfChargeTime_icon;
			public TextTranslation halfChargeTime_description;

		[Header("Heal 2 Health")]
			public Sprite heal_icon;
			public TextTranslation heal_description;

		[Header("Max Health")]
			public Sprite maxHealth_icon;
			public TextTranslation maxHealth_description;

		[Header("Max Ammo & Shield")]
			public Sprite maxAmmoShield_icon;
			public TextTranslation maxAmmoShield_description;

		[Header("Spawn Bullets")]
			public Sprite spawnBullets_icon;
			public TextTranslation spawnBullets_description;
			public int spanwBullets_bulletCount;

		[Header("Extra Shield")]
			public Sprite extraShield_icon;
			public TextTranslation extraShield_description;
			public float extraShield_cooldown;
	}
}
