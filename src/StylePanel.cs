/*
 * Mode picker that lets the player browse six entries, the tutorial plus five StyleType modes, and
 * start a match in the chosen one. Show points current at the entry matching
 * matchData.match_style. RefreshData shows either that entry or a locked placeholder, depending on
 * experience level or game completion. Select writes the style, hides the panel, opens the level
 * and starts the stage.
 */
using UnityEngine;
using UnityEngine.UI;
using Base;

namespace Game
{
	public class StylePanel : LevelMonoBehaviour
	{
		public Sprite lockedSprite;

		public Image visual;
		public Text descriptionText;
		public GameObject previousButton;
		public GameObject nextButton;
		public GameObject selectButton;

		private int current;
		/// <summary>
		/// Entries are 0 tutorial, 1 standard, 2 laser, 3 one dimension, 4 patient and 5 infinite;
		/// Show, RefreshData and Select all use this numbering.
		/// </summary>
		private int max = 6;

		public void Show(bool show)
		{
			if(show)
			{
				// The tutorial entry 0 is never preselected; STANDARD and any unlisted style open
				// on entry 1.
				switch(matchData.match_style)
				{
					case StyleType.STANDARD:
					{
						current = 1;
					}
					break;
					case StyleType.LASER:
					{
						current = 2;
					}
					break;
					case StyleType.ONEDIMENSION:
					{
						current = 3;
					}
					break;
					case StyleType.PATIENT:
					{
						current = 4;
					}
					break;
					case StyleType.INFINITE:
					{
						current = 5;
					}
					break;
					default:
					{
						current = 1;
					}
					break;
				}
				
				RefreshData();

				gameObject.TransitionIn();
			}
			else
			{
				gameObject.TransitionOut();
			}
		}

		/// <summary>
		/// Moves between entries, stopping at 0 and max - 1; locked entries can still be browsed.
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
		/// Every case sets selectButton, and locked entries switch it off, so the activeSelf check
		/// in Select is what stops a locked mode from being chosen.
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

			switch(current)
			{
				case 0:
				{
					visual.sprite = config.styleConfig.tutorial_icon;
					descriptionText.text = config.styleConfig.tutorial_description.GetText();

					selectButton.SetActive(true);
				}
				break;
				case 1:
				{
					visual.sprite = config.styleConfig.standard_icon;
					descriptionText.text = config.styleConfig.standard_description.GetText();

					selectButton.SetActive(true);
				}
				break;
				case 2:
				{
					// Laser, one dimension and patient unlock when the player's current experience
					// level reaches their configured level.
					if(globalData.GetCurrentExpLevel() >= config.styleConfig.laser_expLevelNeeded)
					{
						visual.sprite = config.styleConfig.laser_icon;
						descriptionText.text = config.styleConfig.laser_description.GetText();

						selectButton.SetActive(true);
					}
					else
					{
						ShowLocked();
					}
				}
				break;
				case 3:
				{
					if(globalData.GetCurrentExpLevel() >= config.styleConfig.oneDimension_expLevelNeeded)
					{
						visual.sprite = config.styleConfig.oneDimension_icon;
						descriptionText.text = config.styleConfig.oneDimension_description.GetText();

						selectButton.SetActive(true);
					}
					else
					{
						ShowLocked();
					}
				}
				break;
				case 4:
				{
					if(globalData.GetCurrentExpLevel() >= config.styleConfig.patient_expLevelNeeded)
					{
						visual.sprite = config.styleConfig.patient_icon;
						descriptionText.text = config.styleConfig.patient_description.GetText();
						
						selectButton.SetActive(true);
					}
					else
					{
						ShowLocked();
					}
				}
				break;
				case 5:
				{
					// Infinite unlocks on globalData.gameFinished instead of on experience level.
					if(globalData.gameFinished)
					{
						visual.sprite = config.styleConfig.infinite_icon;
						descriptionText.text = config.styleConfig.infinite_description.GetText();
						
						selectButton.SetActive(true);
					}
					else
					{
						ShowLocked();
					}
				}
				break;
			}

			visual.gameObject.TransitionIn();
			descriptionText.gameObject.TransitionIn();
		}

		/// <summary>
		/// Placeholder for a locked entry: lock sprite, no description, no select button.
		/// </summary>
		private void ShowLocked()
		{
			visual.sprite = lockedSprite;

			descriptionText.text = string.Empty;

			selectButton.SetActive(false);
		}

		/// <summary>
		/// Returns to the main menu without changing match_style.
		/// </summary>
		public void GoBack()
		{
			SoundManager.instance.PlaySound(audioLogic.buttonPress);

			uiLogic.ShowMainMenuPanel();
		}

		public void Select()
		{
			if(selectButton.activeSelf)
			{
				SoundManager.instance.PlaySound(audioLogic.buttonPress);

				switch(current)
				{
					// The tutorial plays in STANDARD style with a fresh TutorialData, so analytics
					// reports it as STANDARD.
					case 0://tutorial
					{
						matchData.match_style = StyleType.STANDARD;

						matchData.tutorialData = new TutorialData();
					}
					break;
					case 1://standard
					{
						matchData.match_style = StyleType.STANDARD;
					}
					break;
					case 2://laser
					{
						matchData.match_style = StyleType.LASER;
					}
					break;
					case 3://one dimension
					{
						matchData.match_style = StyleType.ONEDIMENSION;
					}
					break;
					case 4://patient
					{
						matchData.match_style = StyleType.PATIENT;
					}
					break;
					case 5://infinite
					{
						matchData.match_style = StyleType.INFINITE;
					}
					break;
				}

				// The panel is hidden and the level shown, then the stage is marked started and
				// the start is recorded with the final style.
				Show(false);

				uiLogic.ShowLevel();

				levelLogic.mainStage.stageData.stageStarted = true;

				AnalyticsManager.StartGame(matchData.match_style);
			}
		}
	}
}
