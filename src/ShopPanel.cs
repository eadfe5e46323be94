/*
 * Between-stage shop where coins buy healing or extra max health, max shield and max ammo.
 * RefreshData works out each item's price, button sprite and bar pieces from matchData and config,
 * and stores the canbuy flags. Select reads those flags, so it relies on the last RefreshData, and
 * it calls RefreshData again after every purchase. Continue hides the panel and starts the current
 * stage.
 */
using UnityEngine;
using UnityEngine.UI;
using Base;
using System.Collections.Generic;

namespace Game
{
	public class ShopPanel : LevelMonoBehaviour
	{
		public BaseCounterLabelUI coinCounter;

		public Text healthLabel;

		public Image healthBuyButton;
		public Image shieldBuyButton;
		public Image ammoBuyButton;

		public Sprite enoughBuySprite;
		public Sprite notEnoughBuySprite;

		public Text healthCoinText;
		public Text shieldCoinText;
		public Text ammoCoinText;

		public Sprite barSprite;
		public Sprite barDamagedSprite;
		public Sprite disabledBarSprite;

		public List<Image> healthPieces;
		public List<Image> shieldPieces;
		public List<Image> ammoPieces;

		public GameObject closeButton;

		/// <summary>
		/// Prices set by RefreshData and charged by Select; the health price switches between the
		/// heal price and the max upgrade price.
		/// </summary>
		private int upgradeHealthPrice;
		private int upgradeShieldPrice;
		private int upgradeAmmoPrice;

		/// <summary>
		/// True only when the item is offered and affordable; all three are reset at the start of
		/// each RefreshData.
		/// </summary>
		private bool canbuyHealth;
		private bool canbuyShield;
		private bool canbuyAmmo;

		public void Show(bool show)
		{
			if(show)
			{
				gameObject.TransitionIn();

				closeButton.SetActive(false);
				closeButton.TransitionIn();

				RefreshData();
			}
			else
			{
				gameObject.TransitionOut();
			}
		}

		public void Continue()
		{
			SoundManager.instance.PlaySound(audioLogic.buttonPress);

			Show(false);

			levelLogic.currentStage.stageData.stageStarted = true;
		}

		private void RefreshData()
		{
			canbuyHealth = false;
			canbuyShield = false;
			canbuyAmmo = false;

			//Health
			if(matchData.ship_health < matchData.upgrade_maxHealth)//heal
			{
				// Below the upgraded maximum the item heals; at full health it sells one more max
				// point instead.
				upgradeHealthPrice = config.upgradeConfig.heal_price;
				
				healthLabel.text = textLogic.Shop_healHealth_Label.GetText();
			}
			else//max
			{
				upgradeHealthPrice = config.upgradeConfig.maxHealth_price;

				healthLabel.text = textLogic.Shop_maxHealth_Label.GetText();
			}
			
			// Hidden once ship_health reaches maxHealth_limit, and always in INFINITE style;
			// otherwise it is shown, with the sprite marking whether the coins cover the price.
			if(matchData.ship_health >= config.upgradeConfig.maxHealth_limit || matchData.match_style == StyleType.INFINITE)
			{
				healthBuyButton.gameObject.SetActive(false);
			}
			else if(matchData.GetCoins() < upgradeHealthPrice)
			{
				healthBuyButton.gameObject.SetActive(true);
				healthBuyButton.sprite = notEnoughBuySprite;
			}
			else
			{
				healthBuyButton.gameObject.SetActive(true);
				healthBuyButton.sprite = enoughBuySprite;
				
				canbuyHealth = true;
			}

			healthCoinText.text = upgradeHealthPrice.ToString();

			// Example: ship_health 2, upgrade_maxHealth 4 and five pieces give full, full,
			// damaged, damaged, disabled.
			for(int x = 0; x < healthPieces.Count; x++)
			{
				if(x < matchData.ship_health)
				{
					healthPieces[x].sprite = barSprite;
				}
				else if(x < matchData.upgrade_maxHealth)
				{
					healthPieces[x].sprite = barDamagedSprite;
				}
				else
				{
					healthPieces[x].sprite = disabledBarSprite;
				}
			}
			
			//Shield
			upgradeShieldPrice = config.upgradeConfig.maxShield_price;

			// Same three states as health: hidden at the limit, the not-enough sprite if
			// unaffordable, otherwise buyable.
			if(matchData.upgrade_maxShield >= config.upgradeConfig.maxShield_limit)
			{	
				shieldBuyButton.gameObject.SetActive(false);
			}
			else if(matchData.GetCoins() < upgradeShieldPrice)
			{
				shieldBuyButton.gameObject.SetActive(true);
				shieldBuyButton.sprite = notEnoughBuySprite;
			}
			else
			{
				shieldBuyButton.gameObject.SetActive(true);
				shieldBuyButton.sprite = enoughBuySprite;

				canbuyShield = true;
			}
			
			shieldCoinText.text = upgradeShieldPrice.ToString();

			for(int x = 0; x < shieldPieces.Count; x++)
			{
				if(x < matchData.upgrade_maxShield)
				{
					shieldPieces[x].sprite = barSprite;
				}
				else
				{
					shieldPieces[x].sprite = disabledBarSprite;
				}
			}
			
			//Ammo
			upgradeAmmoPrice = config.upgradeConfig.maxAmmo_price;

			// Same pattern for ammo.
			if(matchData.upgrade_maxAmmo >= config.upgradeConfig.maxAmmo_limit)
			{	
				ammoBuyButton.gameObject.SetActive(false);
			}
			else if(matchData.GetCoins() < upgradeAmmoPrice)
			{
				ammoBuyButton.gameObject.SetActive(true);
				ammoBuyButton.sprite = notEnoughBuySprite;
			}
			else
			{
				ammoBuyButton.gameObject.SetActive(true);
				ammoBuyButton.sprite = enoughBuySprite;

				canbuyAmmo = true;
			}
			
			ammoCoinText.text = upgradeAmmoPrice.ToString();

			for(int x = 0; x < ammoPieces.Count; x++)
			{
				if(x < matchData.upgrade_maxAmmo)
				{
					ammoPieces[x].sprite = barSprite;
				}
				else
				{
					ammoPieces[x].sprite = disabledBarSprite;
				}
			}
		}

		/// <summary>
		/// n selects the item: 0 is health, 1 is shield, and any other value is ammo. Each branch
		/// charges the price cached by RefreshData, then RefreshData runs again to update prices,
		/// flags and bars for the new coin total.
		/// </summary>
		public void Select(int n)
		{
			if(n == 0)//health
			{
				if(canbuyHealth)
				{
					matchData.GainCoins(-upgradeHealthPrice);
					
					// At full health the purchase becomes a max upgrade; the maximum is raised and
					// applied before TakeDamage(-1).
					if(matchData.ship_health == matchData.upgrade_maxHealth)//upgrade
					{
						matchData.upgrade_maxHealth++;

						levelLogic.UpdateShipData();
					}

					levelLogic.mainStage.TakeDamage(-1);

					// Health plays the heal sound rather than shopBuy.
					SoundManager.instance.PlaySound(audioLogic.shipHeal);
				}
				else
				{
					SoundManager.instance.PlaySound(audioLogic.notEnoughCoins);
				}
			}
			else if(n == 1)//shield
			{
				if(canbuyShield)
				{
					SoundManager.instance.PlaySound(audioLogic.shopBuy);

					matchData.GainCoins(-upgradeShieldPrice);

					matchData.upgrade_maxShield++;

					levelLogic.UpdateShipData();
				}
				else
				{
					SoundManager.instance.PlaySound(audioLogic.notEnoughCoins);
				}
			}
			else//ammo
			{
				if(canbuyAmmo)
				{
					SoundManager.instance.PlaySound(audioLogic.shopBuy);

					matchData.GainCoins(-upgradeAmmoPrice);

					matchData.upgrade_maxAmmo++;

					levelLogic.UpdateShipData();
				}
				else
				{
					SoundManager.instance.PlaySound(audioLogic.notEnoughCoins);
				}
			}

			RefreshData();
		}


	}
}
