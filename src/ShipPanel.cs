using UnityEngine;
using UnityEngine.UI;
using Base;

namespace Game
{
	/// <summary>
	/// Ship picker, one slot per entry of config.shipConfigs; a ship unlocks at its experience
	/// level.
	/// </summary>
	public class ShipPanel : LevelMonoBehaviour
	{
		public Sprite lockedSprite;

		public Image visual;
		public GameObject previousButton;
		public GameObject nextButton;
		public GameObject selectButton;

		private int current;

		public void Show(bool show)
		{
			if(show)
			{
				// Opens on the ship in use.
				current = globalData.selectedShip;

				RefreshData();

				gameObject.TransitionIn();
			}
			else
			{
				gameObject.TransitionOut();
			}
		}

		public void Previous()
		{
			if(current > 0)
			{
				SoundManager.instance.PlaySound(audioLogic.buttonPress);

				current--;

				RefreshData();
			}
		}

		public void Next()
		{
			if(current < config.shipConfigs.Count - 1)
			{
				SoundManager.instance.PlaySound(audioLogic.buttonPress);

				current++;

				RefreshData();
			}
		}

		/// <summary>
		/// A locked ship shows the lock and hides the select button, so Select ignores it.
		/// </summary>
		private void RefreshData()
		{
			previousButton.SetActive(current > 0);
			nextButton.SetActive(current < config.shipConfigs.Count - 1);

			if(globalData.GetCurrentExpLevel() >= config.shipConfigs[current].expLevelNeeded)
			{
				visual.sprite = config.shipConfigs[current].icon;

				selectButton.SetActive(true);
			}
			else
			{
				visual.sprite = lockedSprite;

				selectButton.SetActive(false);
			}

			visual.gameObject.TransitionIn();
		}

		public void GoBack()
		{
			SoundManager.instance.PlaySound(audioLogic.buttonPress);

			uiLogic.ShowMainMenuPanel();
		}

		/// <summary>
		/// The choice is saved, and the match waiting behind the menu is made again so that it
		/// starts with this ship's stats and sprites.
		/// </summary>
		public void Select()
		{
			// An inactive select button means the ship is locked.
			if(selectButton.activeSelf)
			{
				SoundManager.instance.PlaySound(audioLogic.buttonPress);

				globalData.selectedShip = current;
				globalData.SaveGlobalData();

				levelLogic.InitMatchData();

				uiLogic.ShowMainMenuPanel();
			}
		}
	}
}
