/*
 * Offers the player a choice of three randomly drawn runes between stages and applies the chosen
 * one to matchData. Show first uses EnoughRunes to check that at least three runes are still
 * eligible; if not, it skips the panel and marks the stage started. Otherwise GetRunes fills the
 * runes list, Previous and Next move the current index through it, RefreshData draws the current
 * rune, and Select writes the rune's flag and side effects before hiding the panel and starting
 * the stage. Rune ids 0 to 9 are shared by the eligibility checks, the display switch and the
 * apply switch, so all of them must stay in step.
 */
using UnityEngine;
using UnityEngine.UI;
using Base;
using System.Collections.Generic;

namespace Game
{
	public class RunePanel : LevelMonoBehaviour
	{
		public Image visual;
		public Text descriptionText;
		public GameObject previousButton;
		public GameObject nextButton;
		public GameObject selectButton;

		/// <summary>
		/// Index into runes of the rune on display, kept between 0 and max - 1 by Previous and
		/// Next.
		/// </summary>
		private int current;
		/// <summary>
		/// Number of runes offered; it is also the count EnoughRunes requires and the length
		/// GetRunes builds.
		/// </summary>
		private int max = 3;

		/// <summary>
		/// Rune ids drawn by GetRunes, distinct within one draw; RefreshData and Select read
		/// runes[current].
		/// </summary>
		private List<int> runes;

		public void Show(bool show)
		{
			if(show)
			{
				// GetRunes keeps drawing until it has max eligible runes, so it is only called
				// after this check passes.
				if(EnoughRunes())
				{
					current = 0;
					// Select does nothing while this button is inactive.
					selectButton.SetActive(false);

					selectButton.TransitionIn();
					GetRunes();
					RefreshData();

					gameObject.TransitionIn();
				}
				else
				{
					// Too few runes are left to fill the offer, so the panel is skipped and the
					// stage starts at once.
					levelLogic.mainStage.stageData.stageStarted = true;
				}
			}
			else
			{
				gameObject.TransitionOut();
			}
		}

		/// <summary>
		/// Builds the offer by rejection sampling: each draw maps Random.value to one of ten equal
		/// buckets, bucket k standing for rune k, and draws again until it lands on a rune that is
		/// not yet picked and is still eligible. For example, 0.37 fails the first three tests and
		/// lands in bucket 3, giving rune 3 unless that rune is already listed or
		/// rune_enemiesExplode is set. The loop only ends once max runes are found, so it depends
		/// on the EnoughRunes check.
		/// </summary>
		public void GetRunes()
		{
			// Ten buckets give each rune an equal 1/10 share; a value of exactly 1 fits no bucket
			// and simply draws again.
			int chance = 10;

			runes = new List<int>();

			for(int x = 0; x < max; x++)
			{
				int rune = -1;

				do
				{
					float randomValue = Random.value;

					if(randomValue < 1f / chance)
					{
						if(!runes.Contains(0) && !matchData.rune_doubleReflect)
						{
							rune = 0;
						}
					}
					else if(randomValue < 2f / chance)
					{
						if(!runes.Contains(1) && !matchData.rune_doubleHit)
						{
							rune = 1;
						}
					}
					else if(randomValue < 3f / chance)
					{
						if(!runes.Contains(2) && !matchData.rune_absorbAmmo)
						{
							rune = 2;
						}
					}
					else if(randomValue < 4f / chance)
					{
						if(!runes.Contains(3) && !matchData.rune_enemiesExplode)
						{
							rune = 3;
						}
					}
					else if(randomValue < 5f / chance)
					{
						if(!runes.Contains(4) && !matchData.rune_halfChargeTime)
						{
							rune = 4;
						}
					}
					else if(randomValue < 6f / chance)
					{
						// Heal is offered only outside INFINITE style and only when ship_health is
						// exactly 1.
						if(!runes.Contains(5) && matchData.match_style != StyleType.INFINITE && !matchData.rune_heal && matchData.ship_health == 1)
						{
							rune = 5;
						}
					}
					else if(randomValue < 7f / chance)
					{
						// Max health is offered only outside INFINITE style, and only while
						// ship_maxHealth has not risen above the selected ship's startHealth.
						if(!runes.Contains(6) && matchData.match_style != StyleType.INFINITE && !matchData.rune_maxHealth && matchData.ship_maxHealth <= config.shipConfigs[globalData.selectedShip].startHealth)
						{
							rune = 6;
						}
					}
					else if(randomValue < 8f / chance)
					{
						if(!runes.Contains(7) && !matchData.rune_spawnBullets)
						{
							rune = 7;
						}
					}
					else if(randomValue < 9f / chance)
					{
						if(!runes.Contains(8) && !matchData.rune_extraShield)
						{
							rune = 8;
						}
					}
					else if(randomValue < 10f / chance)
					{
						// Needs both the shield and ammo upgrades to be at or below the ship's
						// start values.
						if(!runes.Contains(9) && !matchData.rune_maxAmmoShield && matchData.upgrade_maxShield <= config.shipConfigs[globalData.selectedShip].startShield && matchData.upgrade_maxAmmo <= config.shipConfigs[globalData.selectedShip].startAmmo)
						{
							rune = 9;
						}
					}
				}
				while(rune < 0);

				runes.Add(rune);
			}
		}

		/// <summary>
		/// Counts the runes GetRunes could accept. These conditions must stay identical to the
		/// branches in GetRunes; otherwise the count could pass while fewer runes are drawable, and
		/// the draw loop would never end.
		/// </summary>
		private bool EnoughRunes()
		{
			int currentRunes = 0;

			if(!matchData.rune_doubleReflect) currentRunes++;
			if(!matchData.rune_doubleHit) currentRunes++;
			if(!matchData.rune_absorbAmmo) currentRunes++;
			if(!matchData.rune_enemiesExplode) currentRunes++;
			if(!matchData.rune_halfChargeTime) currentRunes++;
			if(matchData.match_style != StyleType.INFINITE && !matchData.rune_heal && matchData.ship_health == 1) currentRunes++;
			if(matchData.match_style != StyleType.INFINITE && !matchData.rune_maxHealth && matchData.ship_maxHealth <= config.shipConfigs[globalData.selectedShip].startHealth) currentRunes++;
			if(!matchData.rune_maxAmmoShield && matchData.upgrade_maxShield <= config.shipConfigs[globalData.selectedShip].startShield && matchData.upgrade_maxAmmo <= config.shipConfigs[globalData.selectedShip].startAmmo) currentRunes++;
			if(!matchData.rune_spawnBullets) currentRunes++;
			if(!matchData.rune_extraShield) currentRunes++;

			return currentRunes >= max;
		}

		/// <summary>
		/// Steps back through the offer; at index 0 nothing happens and no sound plays.
		/// </summary>
		public void Previous()
		{
			if(current > 0)
			{
				SoundManager.instance.PlaySound(audioLogic.buttonPress);

				current--;

				RefreshData();
			}
		}

		/// <summary>
		/// Steps forward, stopping at max - 1, the last drawn rune.
		/// </summary>
		public void Next()
		{
			if(current < max - 1)
			{
				SoundManager.instance.PlaySound(audioLogic.buttonPress);

				current++;

				RefreshData();
			}
		}

		/// <summary>
		/// Shows the arrows only where there is a rune to move to, then loads the icon and
		/// localized description for runes[current]. An id outside 0 to 9 leaves the previous
		/// visuals in place.
		/// </summary>
		private void RefreshData()
		{
			if(current > 0)
			{
				previousButton.SetActive(true);
			}
			else
			{
				previousButton.SetActive(false);
			}

			if(current < max - 1)
			{
				nextButton.SetActive(true);
			}
			else
			{
				nextButton.SetActive(false);
			}

			switch(runes[current])
			{
				case 0:
				{
					visual.sprite = config.runeConfig.doubleReflect_icon;
					descriptionText.text = config.runeConfig.doubleReflect_description.GetText();
				}
				break;
				case 1:
				{
					visual.sprite = config.runeConfig.doubleHit_icon;
					descriptionText.text = config.runeConfig.doubleHit_description.GetText();
				}
				break;
				case 2:
				{
					visual.sprite = config.runeConfig.absorbAmmo_icon;
					descriptionText.text = config.runeConfig.absorbAmmo_description.GetText();
				}
				break;
				case 3:
				{
					visual.sprite = config.runeConfig.enemiesExplode_icon;
					descriptionText.text = config.runeConfig.enemiesExplode_description.GetText();
				}
				break;
				case 4:
				{
					visual.sprite = config.runeConfig.halfChargeTime_icon;
					descriptionText.text = config.runeConfig.halfChargeTime_description.GetText();
				}
				break;
				case 5:
				{
					visual.sprite = config.runeConfig.heal_icon;
					descriptionText.text = config.runeConfig.heal_description.GetText();
				}
				break;
				case 6:
				{
					visual.sprite = config.runeConfig.maxHealth_icon;
					descriptionText.text = config.runeConfig.maxHealth_description.GetText();
				}
				break;
				case 7:
				{
					visual.sprite = config.runeConfig.spawnBullets_icon;
					descriptionText.text = config.runeConfig.spawnBullets_description.GetText();
				}
				break;
				case 8:
				{
					visual.sprite = config.runeConfig.extraShield_icon;
					descriptionText.text = config.runeConfig.extraShield_description.GetText();
				}
				break;
				case 9:
				{
					visual.sprite = config.runeConfig.maxAmmoShield_icon;
					descriptionText.text = config.runeConfig.maxAmmoShield_description.GetText();
				}
				break;
			}

			visual.gameObject.TransitionIn();
			descriptionText.gameObject.TransitionIn();

		}

		/// <summary>
		/// Applies the shown rune only when the select button is active: it sets the rune's
		/// matchData flag, then hides the panel and starts the stage.
		/// </summary>
		public void Select()
		{
			if(selectButton.activeSelf)
			{
				// Runes 5 and 6 play shipHeal inside their own cases instead of the rune sound.
				if(runes[current] != 5 && runes[current] != 6)
				{
					SoundManager.instance.PlaySound(audioLogic.selectRune);
				}

				switch(runes[current])
				{
					case 0:
					{
						matchData.rune_doubleReflect = true;
					}
					break;
					case 1:
					{
						matchData.rune_doubleHit = true;
					}
					break;
					case 2:
					{
						matchData.rune_absorbAmmo = true;
					}
					break;
					case 3:
					{
						matchData.rune_enemiesExplode = true;
					}
					break;
					case 4:
					{
						matchData.rune_halfChargeTime = true;
					}
					break;
					case 5:
					{
						matchData.rune_heal = true;

						// Negative damage of 2, paired with the heal sound.
						levelLogic.mainStage.TakeDamage(-2);

						SoundManager.instance.PlaySound(audioLogic.shipHeal);
					}
					break;
					case 6:
					{
						matchData.rune_maxHealth = true;
						// The max health upgrade is raised and pushed through UpdateShipData
						// before TakeDamage(-1), so the new maximum is in place first.
						matchData.upgrade_maxHealth++;

						levelLogic.UpdateShipData();

						levelLogic.mainStage.TakeDamage(-1);

						SoundManager.instance.PlaySound(audioLogic.shipHeal);
					}
					break;
					case 7:
					{
						matchData.rune_spawnBullets = true;
					}
					break;
					case 8:
					{
						matchData.rune_extraShield = true;
					}
					break;
					case 9:
					{
						matchData.rune_maxAmmoShield = true;
						// Raises the ammo and shield upgrades together, then refreshes the ship
						// data.
						matchData.upgrade_maxAmmo++;
						matchData.upgrade_maxShield++;

						levelLogic.UpdateShipData();
					}
					break;
				}

				Show(false);
				
				levelLogic.mainStage.stageData.stageStarted = true;
			}
		}
	}
}
