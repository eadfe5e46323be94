/*
 * A ScriptableObject asset holding one text per supported language; GetText returns the field
 * matching TextLogic's current language.
 */
using UnityEngine;

namespace Game {

	[CreateAssetMenu(fileName = "TextTranslation", menuName = "Texts/Translation", order = 1)]
	public class TextTranslation : ScriptableObject {

		[TextArea]
		public string en = string.Empty;
		[TextArea]
		public string es = string.Empty;
		[TextArea]
		public string pt = string.Empty;
		[TextArea]
		public string ru = string.Empty;
		[TextArea]
		public string ja = string.Empty;
		[TextArea]
		public string ch = string.Empty;

		public string GetText() {
			if (TextLogic.instance != null) {
				switch (TextLogic.instance.currentLanguage) {
					case TextLanguage.EN:
						return en;
					case TextLanguage.ES:
						return es;
					case TextLanguage.PT:
						return pt;
					case TextLanguage.RU:
						return ru;
					case TextLanguage.JA:
						return ja;
					case TextLanguage.CH:
						return ch;
				}
			}
			// Falls back to English when no TextLogic instance exists or the current language has
			// no matching case.
			return en;
		}

	}

}
