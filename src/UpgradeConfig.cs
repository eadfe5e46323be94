/*
 * Holds shop and coin tuning: coins per sublevel and coins lost in other stages, a limit and price
 * for max health, ammo and shield, the heal price, and the ammo and shield percentages.
 */
using UnityEngine;

namespace Game
{
	[System.Serializable]
	public class UpgradeConfig
	{
		[Header("Coins")]
			public int coins_perSubLevel;
			public int coins_lostCoinsOtherStages;

		[Header("Max Health")]
			public int maxHealth_limit;
			public int maxHealth_price;

			public int heal_price;

		[Header("Max Ammo")]
			public float maxAmmo_percent;
			public int maxAmmo_limit;
			public int maxAmmo_price;

		[Header("Max Shield")]
			public float maxShield_percent;
			public int maxShield_limit;
			public int maxShield_price;
	}
}
