/*
 * Holds the inspector-assigned sounds used during a level, grouped into music, bullets, enemies,
 * ship, stage and UI. Awake stores the component in the static instance. Other code reads these
 * fields and passes them to SoundManager; BulletsLogic, for example, picks its shot sound from
 * them.
 */
using UnityEngine;
using Base;

namespace Game
{
public class AudioLogic : LevelMonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it stays null until an AudioLogic has woken, and it holds the last one to
	/// wake.
	/// </summary>
	public static AudioLogic instance = null;

	[Header("Music")]
	public BaseAudioElement songMainStage;
	public BaseAudioElement songOtherStage;

	[Header("Bullet Effects")]
	public BaseAudioElement bulletEnemy;
	public BaseAudioElement bulletMainShip;
	public BaseAudioElement bulletMainLaser;

	[Header("Enemies")]
	public BaseAudioElement enemyBounce;
	public BaseAudioElement enemyDestroy;
	public BaseAudioElement enemyDestroyRune;
	public BaseAudioElement enemyHit;
	public BaseAudioElement enemyHitWall;
	public BaseAudioElement enemyHitMetal;
	public BaseAudioElement enemyReflect;
	public BaseAudioElement enemyLaserCharged;

	[Header("Ship")]
	public BaseAudioElement shipCharge;
	public BaseAudioElement shipDestroy;
	public BaseAudioElement shipHeal;
	public BaseAudioElement shipHit;
	public BaseAudioElement shipLoseCoins;
	public BaseAudioElement shipShield;
	public BaseAudioElement shipShieldAbsorb;
	public BaseAudioElement shipShieldReflect;
	public BaseAudioElement shipExtraShieldHit;
	public BaseAudioElement shipExtraShieldRecharged;
	public BaseAudioElement shipCircleMove;
	public BaseAudioElement shipDodgeMove;
	public BaseAudioElement shipNotEnoughShield;
	public BaseAudioElement shipNotEnoughAmmo;

	[Header("Stage")]
	public BaseAudioElement stageSwitch;
	public BaseAudioElement victory;
	public BaseAudioElement gameOver;

	[Header("UI")]
	public BaseAudioElement buttonPress;
	public BaseAudioElement selectRune;
	public BaseAudioElement shopBuy;
	public BaseAudioElement notEnoughCoins;

	/// <summary>
	/// Awake runs before Start for objects loaded with the scene, so code reading instance from
	/// Start onward finds it set.
	/// </summary>
	void Awake () {
		instance = this;
	}
}
}
