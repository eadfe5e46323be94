/*
 * Holds the current language in a static singleton set in Awake, along with translation assets
 * assigned in the inspector. Changing language stores the new value, then tells every TextLabel
 * found in the scene to refresh; FindObjectsOfType returns only active objects, so inactive labels
 * catch up through their own OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game {

	public class TextLogic : MonoBehaviour {
		public static TextLogic instance = null;
		public TextLanguage currentLanguage;

		[Header("Translations")]
		public TextTranslation GameOver_Defeat_Title_Label;
		public TextTranslation GameOver_Victory_Title_Label;
		public TextTranslation GameOver_Score_Label;
		public TextTranslation GameOver_StyleHighscore_Label;
		public TextTranslation GameOver_ToNextReward_Label;
		public TextTranslation GameOver_MaxLevelReached_Label;
		public TextTranslation Settings_SoundOn_Label;
		public TextTranslation Settings_SoundOff_Label;
		public TextTranslation Shop_healHealth_Label;
		public TextTranslation Shop_maxHealth_Label;
		public TextTranslation Level_Label;

		public void Awake() {
			instance = this;
			Init ();
		}

		public void Init() {
			ChangeLanguage (currentLanguage);
		}

		public void ChangeLanguage(TextLanguage newLanguage) {
			currentLanguage = newLanguage;
			TextLabel[] textLabels = FindObjectsOfType<TextLabel> ();
			foreach (TextLabel tl in textLabels) {
				tl.UpdateText ();
			}
		}


	}

}
