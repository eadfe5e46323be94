/*
 * Runs the lifecycle of one game stage as a subclassable component. ResetStage prepares the shared
 * StageData and shuffles the pattern lists. InitStage sets up the ship and scenery and starts the
 * UpdateWaves coroutine, which waits for the start, plays pending tutorials, picks and spawns
 * enemy patterns, then waits for the board to clear and moves on. Spawning goes through StageData:
 * patterns expand into a timed enemiesToAdd queue checked against patternTime, which Update
 * advances only while unpaused and started. ForceEndStage and CleanStage cut this chain by
 * stopping coroutines and pending Invoke calls.
 */
using Base;
using System.Collections;
using System.Collections.Generic;

namespace Game {
	using UnityEngine;

		public abstract class StageBase : LevelMonoBehaviour {

		public StageType stageType;
		public ShipBase ship;
		public EnemyPatternList enemyPatterns;
		public StageBackground background;
		public ParticleSystem airParticles;

		/// <summary>
		/// Created lazily by ResetStage; InitStage, CleanStage and Update dereference it without a
		/// null check, so ResetStage has to run first.
		/// </summary>
		[HideInInspector]
		public StageData stageData;

		/// <summary>
		/// Clearing the usage counts lets GetEnemyPattern's least-used preference start fresh, and
		/// shuffling both lists makes ties, which keep the earliest match, fall differently after
		/// each reset.
		/// </summary>
		public virtual void ResetStage() {
			if (stageData == null) {
				stageData = new StageData();
			}
			stageData.usedEnemyGroups.Clear ();
			stageData.usedEnemyCategories.Clear ();
			stageData.usedEnemyTemplates.Clear ();

			Utils.ShufflePatternsList(enemyPatterns.patterns);
			Utils.ShufflePatternsList(enemyPatterns.specialPatterns);

			CleanStage();
		}

		/// <summary>
		/// CleanStage drops anything left from a previous run and deactivates the object, so
		/// SetActive(true) must come before StartCoroutine, since Unity will not start a coroutine
		/// on an inactive GameObject; UpdateWaves is started by name, so the string must match the
		/// method.
		/// </summary>
		public virtual void InitStage() {
			CleanStage();
			background.TransitionBackgroundIn();
			ship.UpdateSprite ();
			ship.StopFlashEffect ();
			ship.SetPosY(uiLogic.configUI.shipPositionY, false);
			ship.piece.SetActive (false);
			ship.piece.TransitionIn ();
			if (ship.trailParticles1 != null) {
				ship.trailParticles1.Play ();
			}
			airParticles.Play ();
			gameObject.SetActive(true);
			matchData.match_invincibleTime = 0;
			uiLogic.hudPanel.HideLevelText ();
			uiLogic.HideTutorialPanel ();
			StartCoroutine ("UpdateWaves");
		}

		/// <summary>
		/// Clears enemies and every prop, persistent ones included, and hides the ship piece, but
		/// leaves the object active; the full CleanStage happens in NextStage.
		/// </summary>
		protected virtual void EndStage() {
			RemoveActiveEnemies ();
			RemoveActiveProps (true);
			stageData.stageStarted = false;
			if (ship.trailParticles1 != null) {
				ship.trailParticles1.Stop ();
			}
			ship.piece.TransitionOut ();
		}

		/// <summary>
		/// With game_subLevelsPerLevel 4, MAIN sub-levels 0 to 2 go to another stage type unless
		/// the style is ONEDIMENSION, while sub-level 3 sets the outgoing main background and then
		/// advances the main stage. ONEDIMENSION below the last sub-level goes to NextMainStage
		/// without the switch sound, and non-MAIN stages return to the main stage.
		/// </summary>
		protected virtual void NextStage() {
			CleanStage ();
			if (stageType == StageType.MAIN) {
				if (matchData.match_subLevel < config.game_subLevelsPerLevel - 1 && matchData.match_style != StyleType.ONEDIMENSION) {
					levelLogic.NextOtherStage ();
					SoundManager.instance.PlaySound (AudioLogic.instance.stageSwitch);
				} else {
					if(matchData.match_subLevel >= config.game_subLevelsPerLevel - 1){
						levelLogic.mainBackgroundOut.SetData ();
						SoundManager.instance.PlaySound (AudioLogic.instance.stageSwitch);
					}
					levelLogic.NextMainStage ();
				}
			} else {
				levelLogic.NextMainStage ();
				SoundManager.instance.PlaySound (AudioLogic.instance.stageSwitch);
			}
		}

		/// <summary>
		/// Coroutines and pending Invoke calls stop before the flags reset, so no wave step or
		/// delayed EndStage/NextStage runs on a cleaned stage; leftUsed and rightUsed are cleared
		/// here, and the tutorial waits depend on them.
		/// </summary>
		protected virtual void CleanStage() {
			StopAllCoroutines();
			CancelInvoke();

			airParticles.Stop ();
			stageData.totalCoins = 0;
			stageData.leftUsed = false;
			stageData.rightUsed = false;
			stageData.leftPressed = false;
			stageData.rightPressed = false;
			stageData.stageStarted = false;
			background.TransitionBackgroundOut();
			RemoveActiveEnemies();
			RemoveActiveProps(true);
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Cancels the wave chain and earlier delays, then schedules by name: a victory outside
		/// INFINITE style shows the win panel after 0.5 s, and anything else ends the stage at 0.5
		/// s and advances at 1 s, the same 0.5 s gap WrapUpStage uses.
		/// </summary>
		public virtual void ForceEndStage(bool victory) {
			StopAllCoroutines();
			CancelInvoke();
			if (victory && matchData.match_style != StyleType.INFINITE) {
				Invoke ("ShowVictory", 0.5f);
			} else {
				Invoke ("EndStage", 0.5f);
				Invoke ("NextStage", 1f);
			}
		}

		protected virtual void ShowVictory() {
			uiLogic.ShowGameOverPanel(true);
		}

		protected virtual void ShowDefeat() {
			uiLogic.ShowGameOverPanel(false);
		}

		/// <summary>
		/// patternTime is the clock SpawnPattern compares enemy times against, scaled by
		/// speedFactor, so pausing or an unstarted stage freezes spawning; the Hold methods repeat
		/// every frame while a press flag is set.
		/// </summary>
		protected virtual void Update() {
			if (!paused && stageData.stageStarted) {
				stageData.patternTime += Time.deltaTime * speedFactor;
				if (stageData.leftPressed) {
					HoldLeft();
				}
				if (stageData.rightPressed) {
					HoldRight();
				}
			}
		}

		/// <summary>
		/// PoolEnemy must not add to or remove from activeEnemies, because the foreach walks that
		/// list directly and a List changed mid-loop throws.
		/// </summary>
		protected void RemoveActiveEnemies() {
			foreach(EnemyBase enemy in stageData.activeEnemies){
				enemy.PoolEnemy();
			}
			stageData.activeEnemies.Clear();
		}

		protected void AddEnemy(EnemyBase enemy) {
			stageData.activeEnemies.Add(enemy);
		}

		public void RemoveEnemy(EnemyBase enemy) {
			stageData.activeEnemies.Remove(enemy);
		}

		public void AddProp(EnemyBase prop) {
			stageData.activeProps.Add(prop);
		}

		public void RemoveProp(EnemyBase prop) {
			stageData.activeProps.Remove(prop);
		}

		/// <summary>
		/// Builds a replacement list rather than removing in place, so the loop never edits the
		/// list it walks; with removePersistent false, props flagged isPersistent (rune entries,
		/// via SpawnPattern) survive and the rest transition out.
		/// </summary>
		protected void RemoveActiveProps(bool removePersistent) {
			List<EnemyBase> newActiveProps = new List<EnemyBase> ();
			foreach(EnemyBase prop in stageData.activeProps){
				if (!removePersistent && prop.enemyData.isPersistent) {
					newActiveProps.Add (prop);
				} else {
					prop.TransitionPiecesOut ();
				}
			}
			stageData.activeProps = newActiveProps;
		}

		/// <summary>
		/// Each phase is awaited before the next starts, so the four never overlap.
		/// </summary>
		protected IEnumerator UpdateWaves(){
			yield return StartCoroutine ("WaitToStartWave");
			yield return StartCoroutine ("ShowTutorials");
			yield return StartCoroutine ("SpawnEnemies");
			yield return StartCoroutine ("WrapUpStage");
		}

		/// <summary>
		/// Non-MAIN stages start themselves after 1.5 s, while MAIN polls every 0.1 s until another
		/// caller sets stageStarted, then hides HUD elements and waits 1 s more.
		/// </summary>
		protected virtual IEnumerator WaitToStartWave(){
			yield return new WaitForSeconds(1.5f);
			if (stageType != StageType.MAIN) {
				stageData.stageStarted = true;
			}
			while(!stageData.stageStarted){
				yield return new WaitForSeconds(0.1f);
			}
			uiLogic.hudPanel.HideElements ();
			yield return new WaitForSeconds(1f);
		}

		protected virtual IEnumerator ShowTutorials() {
			// A fresh queue each run; SpawnRune later adds to this same list, and the next
			// SpawnPattern drains it.
			stageData.enemiesToAdd = new List<EnemyToAdd> ();
			// Each tutorial runs only if this match has not finished it, and the global flag is
			// written and saved only when it was still false.
			if (stageType == StageType.CIRCLE && !matchData.tutorialData.stageCircleCompleted) {
				uiLogic.tutorialPanel.ShowCirclePanel ();
				yield return new WaitForSeconds (uiLogic.configUI.waitTutorialTime);
				// Both directions must have been pressed since the stage started; PressLeft and
				// PressRight latch these flags.
				while(!stageData.leftUsed || !stageData.rightUsed){
					yield return new WaitForSeconds (0.1f);
				}
				matchData.tutorialData.stageCircleCompleted = true;
				if (!globalData.tutorialData.stageCircleCompleted) {
					globalData.tutorialData.stageCircleCompleted = true;
					globalData.SaveGlobalData ();
				}
				uiLogic.HideTutorialPanel ();
			}
			else if (stageType == StageType.DODGE && !matchData.tutorialData.stageDodgeCompleted) {
				uiLogic.tutorialPanel.ShowDodgePanel ();
				yield return new WaitForSeconds (uiLogic.configUI.waitTutorialTime);
				while(!stageData.leftUsed || !stageData.rightUsed){
					yield return new WaitForSeconds (0.1f);
				}
				matchData.tutorialData.stageDodgeCompleted = true;
				if (!globalData.tutorialData.stageDodgeCompleted) {
					globalData.tutorialData.stageDodgeCompleted = true;
					globalData.SaveGlobalData ();
				}
				uiLogic.HideTutorialPanel ();
			}
			else if (stageType == StageType.MIRROR && !matchData.tutorialData.stageMirrorCompleted) {
				uiLogic.tutorialPanel.ShowMirrorPanel ();
				yield return new WaitForSeconds (uiLogic.configUI.waitTutorialTime);
				while(!stageData.leftUsed || !stageData.rightUsed){
					yield return new WaitForSeconds (0.1f);
				}
				matchData.tutorialData.stageMirrorCompleted = true;
				if (!globalData.tutorialData.stageMirrorCompleted) {
					globalData.tutorialData.stageMirrorCompleted = true;
					globalData.SaveGlobalData ();
				}
				uiLogic.HideTutorialPanel ();
			}
			else if (stageType == StageType.MAIN) {
				if (!matchData.tutorialData.stageMainHoldCompleted) {
					uiLogic.tutorialPanel.ShowMainHoldPanel ();
					yield return new WaitForSeconds (8f);
					matchData.tutorialData.stageMainHoldCompleted = true;
					if (!globalData.tutorialData.stageMainHoldCompleted) {
						globalData.tutorialData.stageMainHoldCompleted = true;
						globalData.SaveGlobalData ();
					}
					uiLogic.HideTutorialPanel ();
					yield return new WaitForSeconds (1f);
				}
				if (!matchData.tutorialData.stageMainShootCompleted) {
					uiLogic.tutorialPanel.ShowMainShootPanel ();
					EnemyPattern ep = GetEnemyPattern (0, EnemyPatternFilter.SHOOT_TUTORIAL);
					yield return StartCoroutine ("SpawnPattern", ep);
					while(stageData.activeEnemies.Count > 0){
						yield return new WaitForSeconds (0.1f);
					}
					matchData.tutorialData.stageMainShootCompleted = true;
					if (!globalData.tutorialData.stageMainShootCompleted) {
						globalData.tutorialData.stageMainShootCompleted = true;
						globalData.SaveGlobalData ();
					}
					uiLogic.HideTutorialPanel ();
					yield return new WaitForSeconds (1f);
				}
				if (!matchData.tutorialData.stageMainShieldCompleted) {
					uiLogic.tutorialPanel.ShowMainShieldPanel ();
					EnemyPattern ep = GetEnemyPattern (0, EnemyPatternFilter.SHIELD_TUTORIAL);
					yield return StartCoroutine ("SpawnPattern", ep);
					while(stageData.activeEnemies.Count > 0){
						yield return new WaitForSeconds (0.1f);
					}
					matchData.tutorialData.stageMainShieldCompleted = true;
					if (!globalData.tutorialData.stageMainShieldCompleted) {
						globalData.tutorialData.stageMainShieldCompleted = true;
						globalData.SaveGlobalData ();
					}
					uiLogic.HideTutorialPanel ();
					yield return new WaitForSeconds (1f);
				}
				if (!matchData.tutorialData.stageMainBarsCompleted) {
					uiLogic.tutorialPanel.ShowMainBarsPanel ();
					yield return new WaitForSeconds (8f);
					matchData.tutorialData.stageMainBarsCompleted = true;
					if (!globalData.tutorialData.stageMainBarsCompleted) {
						globalData.tutorialData.stageMainBarsCompleted = true;
						globalData.SaveGlobalData ();
					}
					uiLogic.HideTutorialPanel ();
					yield return new WaitForSeconds (1f);
				}
				// Appears only on the last sub-level, e.g. sub-level 3 when game_subLevelsPerLevel
				// is 4; its props are cleared afterwards, persistent ones included.
				if (!matchData.tutorialData.stageMainChargeCompleted && matchData.match_subLevel == config.game_subLevelsPerLevel - 1) {
					uiLogic.tutorialPanel.ShowMainChargePanel ();
					EnemyPattern ep = GetEnemyPattern (0, EnemyPatternFilter.CHARGE_TUTORIAL);
					yield return StartCoroutine ("SpawnPattern", ep);
					while(stageData.activeEnemies.Count > 0){
						yield return new WaitForSeconds (0.1f);
					}
					matchData.tutorialData.stageMainChargeCompleted = true;
					if (!globalData.tutorialData.stageMainChargeCompleted) {
						globalData.tutorialData.stageMainChargeCompleted = true;
						globalData.SaveGlobalData ();
					}
					uiLogic.HideTutorialPanel ();
					RemoveActiveProps (true);
					yield return new WaitForSeconds (1f);
				}
				uiLogic.HideTutorialPanel ();
			}
		}

		protected virtual IEnumerator SpawnEnemies() {	
			// Intensity is refreshed first because both the pattern count and the difficulty
			// window depend on it.
			matchData.UpdateIntensity();
			if (stageType == StageType.MAIN) {
				// MAIN sub-levels 0 to 2 show the level text; higher ones queue the rune pattern
				// instead, which spawns with the first pattern because SpawnPattern drains the
				// whole queue.
				if (matchData.match_subLevel < 3) {
					uiLogic.hudPanel.ShowLevelText ();
					yield return new WaitForSeconds (uiLogic.configUI.waitLevelTextTime);
					uiLogic.hudPanel.HideLevelText ();
				} else {
					SpawnRune ();
				}
			}
			List<EnemyPattern> eps = new List<EnemyPattern>();
			stageData.totalCoins = 0;
			int patternCount = GetPatternCount(matchData.match_intensity);
			// All patterns are chosen before any spawns, so totalCoins is known up front; a null
			// pick is skipped and leaves fewer patterns. Sub-level 3 uses rune-fill filters keyed
			// by match level, or the tutorial filter before the first level is completed.
			for (int i = 0; i < patternCount; i++) {
				EnemyPattern eP;
				if (matchData.match_subLevel == 3) {
					EnemyPatternFilter runeFilter;
					if (!matchData.tutorialData.firstLevelCompleted) {
						runeFilter = EnemyPatternFilter.RUNE_FILL_TUTORIAL;	
					} else {
						switch (matchData.match_level) {
							case 0:
								runeFilter = EnemyPatternFilter.RUNE_FILL_NORMAL_0;	
								break;
							case 1:
								runeFilter = EnemyPatternFilter.RUNE_FILL_NORMAL_1;	
								break;
							case 2:
								runeFilter = EnemyPatternFilter.RUNE_FILL_NORMAL_2;	
								break;
							case 3:
								runeFilter = EnemyPatternFilter.RUNE_FILL_NORMAL_3;	
								break;
							case 4:
								if (matchData.match_style == StyleType.INFINITE) {
									runeFilter = EnemyPatternFilter.RUNE_FILL_NORMAL_4;	
								} else {
									runeFilter = EnemyPatternFilter.RUNE_FILL_BOSS;	
								}
								break;
							default:
								runeFilter = EnemyPatternFilter.RUNE_FILL_NORMAL_5;	
								break;
						}
					}
					eP = GetEnemyPattern (0, runeFilter);
				} else {
					eP = GetEnemyPattern (matchData.match_intensity, EnemyPatternFilter.LEVEL_NORMAL);	
				}
				if (eP != null) {
					eps.Add (eP);
					for (int j = 0; j < eP.e.Count; j++) {
						EnemyData ed = config.GetEnemyData(enemyPatterns.enemies[eP.e[j].e].type);
						// Adds the enemy's coins times the entry's c, e.g. 2 coins with c of 3
						// adds 6.
						stageData.totalCoins += ed.coins * eP.e[j].c;
					}
				}
				// Yields between picks, so a large count, such as the 100 used on sub-level 3, is
				// spread across frames.
				yield return new WaitForSeconds(0.001f);
			}
			// Patterns play in turn: the SwitchedPattern hook fires, the pattern spawns fully, the
			// loop optionally waits for the board to clear, non-persistent props go, and
			// waitTimeAfterEachPattern elapses.
			foreach (EnemyPattern ep in eps) {
				SwitchedPattern ();
				yield return StartCoroutine ("SpawnPattern", ep);
				while (stageData.waitForEnemiesToStartPattern && stageData.activeEnemies.Count > 0) {
					yield return new WaitForSeconds (0.1f);
				}
				RemoveActiveProps (false);
				yield return new WaitForSeconds (stageData.waitTimeAfterEachPattern);
			}
		}

		/// <summary>
		/// Expands each entry into c queued enemies at time w + b × index, e.g. w 1, b 0.5 and c 3
		/// give 1, 1.5 and 2 seconds; the ternary yields plain w for index 0, as b × 0 would.
		/// </summary>
		protected virtual IEnumerator SpawnPattern(EnemyPattern ep) {
			for (int enemyIndex = 0; enemyIndex < ep.e.Count; enemyIndex++) {
				for(int enemyCount = 0; enemyCount < ep.e[enemyIndex].c; enemyCount++){
					WaveEnemyData wed = ep.e[enemyIndex];
					EnemyToAdd newEnemy = new EnemyToAdd ();
					newEnemy.enemyBase = enemyPatterns.enemies[wed.e];
					newEnemy.infinteLoop = (ep.f != EnemyPatternFilter.LEVEL_NORMAL);
					newEnemy.value = ep.v;
					// A negative p leaves path null, and SpawnEnemy receives it that way.
					if (ep.e[enemyIndex].p >= 0) {
						newEnemy.path = enemyPatterns.paths[wed.p];
					}
					newEnemy.time = wed.w + (enemyCount == 0? 0 : wed.b * enemyCount);
					stageData.enemiesToAdd.Add (newEnemy);
				}
			}
			// The clock resets after queueing, so every queued entry, rune ones included, is timed
			// from this moment.
			stageData.patternTime = 0f;
			// Polls every 0.01 s and spawns each entry whose time has come; due entries are
			// removed after the foreach, since removing during it would throw. The coroutine ends
			// only when the queue is empty, including entries queued outside this call.
			while (stageData.enemiesToAdd.Count > 0) {
				List<EnemyToAdd> toRemove = new List<EnemyToAdd> ();
				foreach (EnemyToAdd eta in stageData.enemiesToAdd) {
					if (eta.time <= stageData.patternTime) {
						List<EnemyBase> newEnemies = SpawnEnemy (eta.enemyBase, eta.path, eta.infinteLoop, eta.value);
						foreach (EnemyBase enemy in newEnemies) {
							// Props go to activeProps and animate in; everything else becomes an
							// active enemy that WrapUpStage and the tutorials wait on.
							if (enemy.enemyData.isProp) {
								AddProp (enemy);
								enemy.TransitionPiecesIn ();
							} else {
								AddEnemy (enemy);
							}
							if (eta.isPersistent) {
								enemy.enemyData.isPersistent = true;
							}
						}
						toRemove.Add (eta);
					}
				}
				foreach (EnemyToAdd eta in toRemove) {
					stageData.enemiesToAdd.Remove (eta);
				}
				yield return new WaitForSeconds (0.01f);
			}
		}

		/// <summary>
		/// The result is iterated without a null check, so an implementation returns an empty list
		/// when nothing spawns.
		/// </summary>
		protected abstract List<EnemyBase> SpawnEnemy(EnemyBase enemyBase, EnemyPath path, bool infiniteLoop, int value);

		/// <summary>
		/// Waits until activeEnemies is empty (props do not count), ends the stage, pauses 0.5 s,
		/// then advances.
		/// </summary>
		protected virtual IEnumerator WrapUpStage() {
			while(stageData.activeEnemies.Count > 0){
				yield return new WaitForSeconds (0.1f);
			}
			EndStage();
			yield return new WaitForSeconds (0.5f);
			NextStage ();
		}

		/// <summary>
		/// Only queues entries, flagged persistent so RemoveActiveProps(false) keeps them between
		/// patterns; they spawn in the next SpawnPattern call. Level 4 picks the boss variant
		/// except in INFINITE style.
		/// </summary>
		protected virtual void SpawnRune() {
			EnemyPatternFilter runeFilter;
			if (!matchData.tutorialData.firstLevelCompleted) {
				runeFilter = EnemyPatternFilter.RUNE_TUTORIAL;	
			} else {
				switch (matchData.match_level) {
					case 0:
						runeFilter = EnemyPatternFilter.RUNE_NORMAL_0;	
						break;
					case 1:
						runeFilter = EnemyPatternFilter.RUNE_NORMAL_1;	
						break;
					case 2:
						runeFilter = EnemyPatternFilter.RUNE_NORMAL_2;	
						break;
					case 3:
						runeFilter = EnemyPatternFilter.RUNE_NORMAL_3;	
						break;
					case 4:
						if (matchData.match_style == StyleType.INFINITE) {
							runeFilter = EnemyPatternFilter.RUNE_NORMAL_4;	
						} else {
							runeFilter = EnemyPatternFilter.RUNE_BOSS;	
						}
						break;
					default:
						runeFilter = EnemyPatternFilter.RUNE_NORMAL_5;	
						break;
				}
			}
			EnemyPattern eP = GetEnemyPattern(0, runeFilter);
			for (int enemyIndex = 0; enemyIndex < eP.e.Count; enemyIndex++) {
				for(int enemyCount = 0; enemyCount < eP.e[enemyIndex].c; enemyCount++){
					EnemyToAdd newEnemy = new EnemyToAdd ();
					newEnemy.enemyBase = enemyPatterns.enemies[eP.e[enemyIndex].e];
					if (eP.e[enemyIndex].p > -1) {
						newEnemy.path = enemyPatterns.paths[eP.e[enemyIndex].p];
					}
					newEnemy.time = eP.e[enemyIndex].w + (enemyCount == 0? 0 : eP.e[enemyIndex].b * enemyCount);
					newEnemy.isPersistent = true;
					stageData.enemiesToAdd.Add (newEnemy);
				}
			}
		}

		/// <summary>
		/// Empty hook that SpawnEnemies calls before each pattern.
		/// </summary>
		protected virtual void SwitchedPattern() {

		}

		/// <summary>
		/// Filters on a difficulty window: f maps the intensity range onto the pattern set's
		/// difficulty range, max is the value at this intensity and min the value three steps
		/// lower. With difficulties 0 to 100 over intensities 0 to 10, f is 10 and intensity 5
		/// gives 20 to 50; intensity 0 accepts every d.
		/// </summary>
		protected EnemyPattern GetEnemyPattern(int intensity, EnemyPatternFilter filter){
			float f = (enemyPatterns.maxDifficulty - enemyPatterns.minDifficulty) / (float)(config.game_maxIntensity - config.game_minIntensity);
			float max = enemyPatterns.minDifficulty + (intensity - config.game_minIntensity) * f;
			float min = enemyPatterns.minDifficulty + (intensity - 3 - config.game_minIntensity) * f;
			EnemyPattern result = null;
			List<EnemyPattern> eps;
			if (filter == EnemyPatternFilter.LEVEL_NORMAL) {
				eps = enemyPatterns.patterns;
			} else {
				eps = enemyPatterns.specialPatterns;
			}
			// The least-used group wins, then the least-used category, then the least-used
			// template; on a full tie the earlier pattern stays, so the shuffle order decides.
			foreach (EnemyPattern ep in eps) {
				if (ep.f == filter) {
					if (intensity == 0 || (min <= ep.d && ep.d <= max)) {
						if (result == null || stageData.GetUsedGroupsCount(ep.g) < stageData.GetUsedGroupsCount(result.g)) {
							result = ep;	
						} else if (stageData.GetUsedGroupsCount(ep.g) == stageData.GetUsedGroupsCount(result.g)) {
							if (stageData.GetUsedCategoriesCount(ep.c) < stageData.GetUsedCategoriesCount(result.c)) {
								result = ep;	
							} else if (stageData.GetUsedCategoriesCount(ep.c) == stageData.GetUsedCategoriesCount(result.c) && stageData.GetUsedTemplateCount(ep.t) < stageData.GetUsedTemplateCount(result.t)) {
								result = ep;	
							}
						}
					}
				}
			}
			// Counting the choice in all three tables steers later calls this stage toward other
			// groups, categories and templates.
			if (result != null) {
				if (stageData.usedEnemyGroups.ContainsKey(result.g)) {
					stageData.usedEnemyGroups [result.g] ++;
				} else {
					stageData.usedEnemyGroups.Add (result.g, 1);
				}
				if (stageData.usedEnemyCategories.ContainsKey(result.c)) {
					stageData.usedEnemyCategories [result.c] ++;
				} else {
					stageData.usedEnemyCategories.Add (result.c, 1);
				}
				if (stageData.usedEnemyTemplates.ContainsKey(result.t)) {
					stageData.usedEnemyTemplates [result.t] ++;
				} else {
					stageData.usedEnemyTemplates.Add (result.t, 1);
				}
				return result;
			}
			// With no match it retries three steps lower, e.g. 7, then 4, then 1, and gives up
			// with null at 3 or below.
			if (intensity <= 3) {
				return null;
			} else {
				return GetEnemyPattern (intensity - 3, filter);
			}
		}

		/// <summary>
		/// The count range comes from the stage type's config; any other stage type leaves both
		/// bounds at 0.
		/// </summary>
		protected int GetPatternCount(int intensity) {
			int result = 0;
			int minPatternCount = 0;
			int maxPatternCount = 0;
			switch(stageType){
				case StageType.MAIN:
					minPatternCount = config.mainConfig.minPatternCount;
					maxPatternCount = config.mainConfig.maxPatternCount;
					break;
				case StageType.DODGE:
					minPatternCount = config.dodgeConfig.minPatternCount;
					maxPatternCount = config.dodgeConfig.maxPatternCount;
					break;
				case StageType.MIRROR:
					minPatternCount = config.mirrorConfig.minPatternCount;
					maxPatternCount = config.mirrorConfig.maxPatternCount;
					break;
				case StageType.CIRCLE:
					minPatternCount = config.circleConfig.minPatternCount;
					maxPatternCount = config.circleConfig.maxPatternCount;
					break;
			}
			// The ratio is rounded before the lerp, so the count lands on one bound: intensity 4
			// of 10 gives 0.4, rounded to 0, the minimum, while 6 of 10 rounds to 1, the maximum.
			float f = Mathf.RoundToInt((float)intensity / (float)config.game_maxIntensity);
			f = Mathf.Clamp01 (f);
			result = Mathf.RoundToInt (Mathf.Lerp (minPatternCount, maxPatternCount, f));
			// ONEDIMENSION scales by 1.5, so 4 becomes 6, and sub-level 3 then overrides
			// everything with 100.
			if (matchData.match_style == StyleType.ONEDIMENSION) {
				result = Mathf.RoundToInt (result * 1.5f);
			}
			if (matchData.match_subLevel == 3) {
				result = 100;
			}
			return result;
		}

		/// <summary>
		/// Presses count only once the stage has started; the Used flags stay set until CleanStage,
		/// and the tutorial waits read them.
		/// </summary>
		public virtual void PressLeft() {
			if (stageData.stageStarted) {
				stageData.leftPressed = true;
				stageData.leftUsed = true;
			}
		}

		public virtual void PressRight() {
			if (stageData.stageStarted) {
				stageData.rightPressed = true;
				stageData.rightUsed = true;
			}
		}

		public virtual void HoldLeft() {
			
		}

		public virtual void HoldRight() {
			
		}

		/// <summary>
		/// Releases are ignored while the stage is not started, so a press held across the stop
		/// stays set until CleanStage clears it.
		/// </summary>
		public virtual void ReleaseLeft() {
			if (stageData.stageStarted) {
				stageData.leftPressed = false;
			}
		}

		public virtual void ReleaseRight() {
			if (stageData.stageStarted) {
				stageData.rightPressed = false;
			}
		}

	}

}
