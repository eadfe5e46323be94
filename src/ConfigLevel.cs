/*
 * Stores a level's tuning as a ScriptableObject asset created from the Config/Level menu. It
 * covers the intensity and speed settings, the level structure, the ship list, and nested configs
 * for upgrades, runes, styles and each stage. GetEnemyData maps an enemy type to its EnemyData.
 * The dodge, mirror and circle obstacle types get a new EnemyData holding only a speed. Main-stage
 * types start from a template in mainConfig, and the case then sets the bullet type they fire and
 * the isProp and isPersistent flags.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	[CreateAssetMenu(fileName = "Config", menuName = "Config/Level", order = 1)]
	public class ConfigLevel : ScriptableObject
	{
		[Header("Game")]
			[Header("Intensity")]
			public int game_startIntensity;
			public int game_intensityPerLevel;

			public int game_minIntensity;
			public int game_maxIntensity;

			public float game_startSpeedFactor;
			public float game_endSpeedFactor;

			[Header("Levels")]
			public int game_subLevelsPerLevel;
			public List<int> game_expLevels;

			public float game_invincibleTime;

		[Header("Ships")]
			public List<ShipsConfig> shipConfigs;

		[Header("Upgrades")]
			public UpgradeConfig upgradeConfig;

		[Header("Runes")]
			public RuneConfig runeConfig;

		[Header("Style")]
			public StyleConfig styleConfig;

		[Header("Main Stage")]
			public MainConfig mainConfig;

		[Header("Dodge Stage")]
			public DodgeConfig dodgeConfig;

		[Header("Mirror Stage")]
			public MirrorConfig mirrorConfig;

		[Header("Circle Stage")]
			public CircleConfig circleConfig;

		/// <summary>
		/// Returns null for any EnemyType that has no case.
		/// </summary>
		public EnemyData GetEnemyData(EnemyType type){
			EnemyData enemyData = null;

			switch(type){
				// The three obstacle types carry only a speed; every other EnemyData field keeps
				// its default.
				case EnemyType.CIRCLE_OBSTACLE: enemyData = new EnemyData{
						speed = circleConfig.enemy_bullet_speed
					};
				break;
				case EnemyType.DODGE_OBSTACLE: enemyData = new EnemyData{
						speed = dodgeConfig.enemy_obstacle_speed
					};
				break;
				case EnemyType.MIRROR_OBSTACLE: enemyData = new EnemyData{
						speed = mirrorConfig.enemy_obstacle_speed
					};
				break;
				// Main-stage types start from the result of CopyData on the mainConfig template,
				// and the case then sets fields on that result.
				case EnemyType.MAIN_SPINNER: enemyData = mainConfig.enemy_spinner_data.CopyData();
					enemyData.bulletType = MainBulletType.ENEMY_BULLET;
				break;
				// Cases that set no bulletType keep whatever the template carried; the cannon, for
				// example, only sets isProp.
				case EnemyType.MAIN_CANNON: enemyData = mainConfig.enemy_cannon_data.CopyData();
					enemyData.isProp = true;
				break;
				case EnemyType.MAIN_CATAPULT: enemyData = mainConfig.enemy_catapult_data.CopyData();
					enemyData.bulletType = MainBulletType.ENEMY_BULLET;
				break;
				case EnemyType.MAIN_CHARGER: enemyData = mainConfig.enemy_charger_data.CopyData();
					enemyData.bulletType = MainBulletType.CHARGER;
				break;
				case EnemyType.MAIN_FIELDUP: enemyData = mainConfig.enemy_fieldUp_data.CopyData();
					enemyData.isProp = true;
				break;
				case EnemyType.MAIN_FIELDDOWN: enemyData = mainConfig.enemy_fieldDown_data.CopyData();
					enemyData.isProp = true;
				break;
				case EnemyType.MAIN_HEAVY: enemyData = mainConfig.enemy_heavy_data.CopyData();
					enemyData.bulletType = MainBulletType.ENEMY_BULLET_SMALL;
				break;
				case EnemyType.MAIN_LIGHT: enemyData = mainConfig.enemy_light_data.CopyData();
					enemyData.bulletType = MainBulletType.ENEMY_BULLET_SMALL;
				break;
				case EnemyType.MAIN_MEDIUM: enemyData = mainConfig.enemy_medium_data.CopyData();
					enemyData.bulletType = MainBulletType.ENEMY_BULLET_SMALL;
				break;
				case EnemyType.MAIN_STAR: enemyData = mainConfig.enemy_star_data.CopyData();
					enemyData.isProp = true;
					enemyData.bulletType = MainBulletType.ENEMY_BULLET_SMALL;
				break;
				case EnemyType.MAIN_PORTAL: enemyData = mainConfig.enemy_portal_data.CopyData();
					enemyData.isProp = true;
				break;
				case EnemyType.MAIN_REFLECTOR: enemyData = mainConfig.enemy_reflector_data.CopyData();
					enemyData.bulletType = MainBulletType.ENEMY_BULLET_SMALL;
				break;
				case EnemyType.MAIN_ROCK: enemyData = mainConfig.enemy_rock_data.CopyData();
					enemyData.isProp = true;
				break;
				case EnemyType.MAIN_RUBBER: enemyData = mainConfig.enemy_rubber_data.CopyData();
					enemyData.isProp = true;
				break;
				// Only the rune and the boss are marked persistent, and the boss is the one type
				// that sets a bullet type, isPersistent and isProp together.
				case EnemyType.MAIN_RUNE: enemyData = mainConfig.enemy_rune_data.CopyData();
					enemyData.isPersistent = true;
					enemyData.isProp = true;
				break;
				case EnemyType.MAIN_BOSS: enemyData = mainConfig.enemy_boss_data.CopyData();
					enemyData.bulletType = MainBulletType.ENEMY_BULLET;
					enemyData.isPersistent = true;
					enemyData.isProp = true;
				break;
				// The scout is returned as the template copy with no override.
				case EnemyType.MAIN_SCOUT: enemyData = mainConfig.enemy_scout_data.CopyData();
				break;
				case EnemyType.MAIN_SPLITTER: enemyData = mainConfig.enemy_splitter_data.CopyData();
					enemyData.isProp = true;
				break;
				case EnemyType.MAIN_STATIC: enemyData = mainConfig.enemy_static_data.CopyData();
					enemyData.bulletType = MainBulletType.ENEMY_BULLET;
				break;
				case EnemyType.MAIN_TELEPORTER: enemyData = mainConfig.enemy_teleporter_data.CopyData();
					enemyData.bulletType = MainBulletType.TELEPORTER;
				break;
				case EnemyType.MAIN_WALL: enemyData = mainConfig.enemy_wall_data.CopyData();
					enemyData.isProp = true;
				break;
			}

			return enemyData;
		}
	}
}
