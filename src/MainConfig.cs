/*
 * Holds inspector-editable tuning values for the main stage, grouped by headers. MainStage reads
 * them through config.mainConfig.
 */
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class MainConfig
    {
        [Header("Patterns")]
        public int minPatternCount;
        public int maxPatternCount;
        /// <summary>
        /// MainStage.InitStage copies this into stageData.waitForEnemiesToStartPattern; the two
        /// names are spelled differently.
        /// </summary>
        public bool waitForEnemiesToStarPattern;
        public float waitTimeAfterEachPattern;

        [Header("Stage")]
        public float backgroundSpeed;

        [Header("Ship")]
        public float shotChargeMaxTime;
        /// <summary>
        /// Paid once when charging starts. It also acts as the per-second drain while charging,
        /// multiplied by laser_AmmoNeeded in laser style.
        /// </summary>
        public float ammoPerShot;
        public float ammoRechargeRate;
        /// <summary>
        /// Seconds after firing before ammo starts to refill.
        /// </summary>
        public float ammoRechargeCooldown;
        /// <summary>
        /// Shield spent per scaled second while the shield is held.
        /// </summary>
        public float shieldDrainRate;
        public float shieldRechargeRate;
        /// <summary>
        /// Seconds after the last draining frame before the shield starts to refill.
        /// </summary>
        public float shieldRechargeCooldown;
        public int enemyLoops_medium;
        public int enemyLoops_large;

        [Header("Bullets")]
        public int bullet_enemy_damage;
        public float bullet_enemy_speed;
        public int bullet_enemySmall_damage;
        public float bullet_enemySmall_speed;
        public int bullet_friendly_damage;
        public float bullet_friendly_speed;
        public int bullet_friendlySmall_damage;
        public float bullet_friendlySmall_speed;
        public int bullet_charger_damage;
        public int bullet_teleporter_damage;
        public float bullet_teleporter_speed;
        public int bullet_ship1_damage;
        public float bullet_ship1_speed;
        public int bullet_ship2_damage;
        public float bullet_ship2_speed;
        public int bullet_laser1_damage;
        public int bullet_laser2_damage;

        [Header("EnemyData")]
        public int enemy_reflector_shieldCooldown;
        public int enemy_reflector_shieldDuration;
        public int enemy_teleporter_warpCooldown;
        public float enemy_teleporter_warpTime;
        public float enemy_cannon_barrelSpeed;
        public float enemy_cannon_minAngle;
        public float enemy_cannon_maxAngle;
        public int enemy_boss_spinSpeed;
        public int enemy_boss_bulletQuantity;
        public float enemy_fieldUp_speedModifier;
        public float enemy_fieldDown_speedModifier;
        public float enemy_star_divisions;

        [Header("Loop Ships")]
        public EnemyData enemy_scout_data;
        public EnemyData enemy_light_data;
        public EnemyData enemy_medium_data;
        public EnemyData enemy_teleporter_data;
        public EnemyData enemy_spinner_data;
        public EnemyData enemy_reflector_data;
        public EnemyData enemy_heavy_data;

        [Header("Static Ships")]
        public EnemyData enemy_static_data;
        public EnemyData enemy_catapult_data;
        public EnemyData enemy_charger_data;

        [Header("Props")]
        public EnemyData enemy_cannon_data;
        public EnemyData enemy_splitter_data;
        public EnemyData enemy_portal_data;
        public EnemyData enemy_rune_data;
        public EnemyData enemy_boss_data;

        [Header("Obstacles")]
        public EnemyData enemy_fieldUp_data;
        public EnemyData enemy_fieldDown_data;
        public EnemyData enemy_rock_data;
        public EnemyData enemy_wall_data;
        public EnemyData enemy_star_data;
        public EnemyData enemy_rubber_data;
    }
}
