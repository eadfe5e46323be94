/*
 * Settings screen whose sound button label follows globalData.soundOn; the language and main menu
 * buttons are forwarded to uiLogic.
 */
using UnityEngine;
using UnityEngine.UI;
using Base;

namespace Game
{
	public class SettingsPanel : LevelMonoBehaviour
	{
		public Text soundButtonText;

		public void Show(bool show)
		{
			if(show)
			{
				UpdateSoundText();

				gameObject.TransitionIn();
			}
			else
			{
				gameObject.TransitionOut();
			}
		}

		/// <summary>
		/// The label is refreshed after toggling so it shows the new state.
		/// </summary>
		public void ChangeSound()
		{
			globalData.ChangeSound();

			UpdateSoundText();
		}

		public void ShowLanguagePanel()
		{
			uiLogic.ShowLanguagePanel();
		}

		public void ShowMainMenu()
		{
			uiLogic.ShowMainMenuPanel();
		}

		public void UpdateSoundText()
		{
			if(globalData.soundOn)
			{
				soundButtonText.text = textLogic.Settings_SoundOn_Label.GetText();
			}
			else
			{
				soundButtonText.text = textLogic.Settings_SoundOff_Label.GetText();
			}
		}
	}
}
