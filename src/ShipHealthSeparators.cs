/*
 * Draws ship_maxHealth - 1 divider marks evenly across this rect's width, rebuilding them only
 * when the maximum changes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
	public class ShipHealthSeparators : LevelMonoBehaviour
	{
		public GameObject separatorPrefab;

		private List<GameObject> separators = new List<GameObject>();

		public void UpdateSeparators()
		{
			// Rebuilds only when the count is wrong. With ship_maxHealth 4 and a width of 300,
			// three separators sit at x = 75, 150 and 225.
			if(matchData.ship_maxHealth - 1 != separators.Count)
			{
				RectTransform rect = GetComponent<RectTransform>();

				foreach(GameObject separator in separators)
				{
					Destroy(separator);
				}

				separators.Clear();

				for(int x = 1; x < matchData.ship_maxHealth; x++)
				{
					GameObject separator_object = Instantiate(separatorPrefab, transform);

					RectTransform separator_rect = separator_object.GetComponent<RectTransform>();

					separator_rect.anchoredPosition = new Vector2(x * (rect.rect.width / matchData.ship_maxHealth), 0);
					separator_rect.localScale = Vector3.one;

					separators.Add(separator_object);
				}
			}
		}
	}
}
