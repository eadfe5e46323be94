/*
 * One ConfigLevel.shipConfigs entry: icon, colour, three damage-state sprites, unlock experience
 * level and starting stats.
 */
using UnityEngine;

namespace Game
{
	[System.Serializable]
	public class ShipsConfig
	{
		public Sprite icon;
		public Color backColor;
		public Sprite healthySprite;
		public Sprite damagedSprite;
		public Sprite veryDamagedSprite;

		public int expLevelNeeded;

		public int startHealth;
		public int startShield;
		public int startAmmo;
	}
}
