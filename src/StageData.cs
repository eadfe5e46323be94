/*
 * Holds the mutable state of one stage run: input flags, timing, the queued and active enemies and
 * props, and per-key usage counts that pattern selection reads to prefer less-used groups,
 * categories and templates. The three count lookups return 0 for keys never recorded, so callers
 * need no ContainsKey check.
 */
using System.Collections.Generic;

namespace Game {

	public class StageData {
		public bool leftPressed;
		public bool rightPressed;
		public bool leftUsed;
		public bool rightUsed;
		public bool stageStarted;
		public bool waitForEnemiesToStartPattern;
		public float waitTimeAfterEachPattern;
		public int totalCoins;
		public float patternTime;

		public Dictionary<int, int> usedEnemyGroups = new Dictionary<int, int>();
		public Dictionary<int, int> usedEnemyCategories = new Dictionary<int, int>();
		public Dictionary<int, int> usedEnemyTemplates = new Dictionary<int, int>();
		public List<EnemyBase> activeEnemies = new List<EnemyBase>();
		public List<EnemyBase> activeProps = new List<EnemyBase>();
		public List<EnemyToAdd> enemiesToAdd = new List<EnemyToAdd>();

		public int GetUsedGroupsCount(int i){
			if (usedEnemyGroups.ContainsKey (i)) {
				return usedEnemyGroups [i];
			}
			return 0;
		}

		public int GetUsedCategoriesCount(int i){
			if (usedEnemyCategories.ContainsKey (i)) {
				return usedEnemyCategories [i];
			}
			return 0;
		}

		public int GetUsedTemplateCount(int i){
			if (usedEnemyTemplates.ContainsKey (i)) {
				return usedEnemyTemplates [i];
			}
			return 0;
		}
	}

}
