/*
 * Refreshes the attached UI Text from its translation asset on enable and on language changes,
 * doing nothing before TextLogic exists.
 */
using Base;
using UnityEngine.UI;

namespace Game {

	public class TextLabel : BaseMonoBehaviour {

		public TextTranslation textTranslation;

		void OnEnable() {
			UpdateText ();
		}

		public void UpdateText() {
			if (textTranslation != null && TextLogic.instance != null) {
				GetComponent<Text> ().text = textTranslation.GetText ();
			}
		}

	}

}
