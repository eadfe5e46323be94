/*
 * Drives a damage overlay's alpha: TakeDamage jumps it to 1 and shows the object, then FixedUpdate
 * eases it toward 0.5 while ship health is 1 in a MAIN stage, or toward 0 otherwise, and hides the
 * object once it reaches 0.
 */
using Base;
using UnityEngine;

namespace Game {
	public class DamageAlert : LevelMonoBehaviour {
		
		public CanvasGroup canvasGroup;
		
		private void FixedUpdate() {
			if (!paused) {
				float targetAlpha = 0;
				if (matchData.ship_health == 1 && levelLogic.currentStage != null && levelLogic.currentStage.stageType == StageType.MAIN) {
					targetAlpha = 0.5f;
				}
				if (canvasGroup.alpha != targetAlpha) {
					// Moves one alpha unit per second, so a fresh hit fades from 1 to 0 in about a
					// second.
					canvasGroup.alpha = Mathf.MoveTowards (canvasGroup.alpha, targetAlpha, Time.deltaTime);	
				}
				if (canvasGroup.alpha == 0 && targetAlpha == 0) {
					gameObject.SetActive (false);
				}
			}	
		}

		public void TakeDamage() {
			canvasGroup.alpha = 1;
			gameObject.SetActive (true);
		}

		public void ResetDamage() {
			canvasGroup.alpha = 0;
			gameObject.SetActive (false);
		}

	}

}
