using Base;

namespace Game
{
    /// <summary>
    /// Base of the game's behaviours: shortcuts to the scene's logic objects and to the current
    /// match, read fresh on each use so they follow LevelLogic's current data.
    /// </summary>
    public class LevelMonoBehaviour : BaseMonoBehaviour
    {
        protected LevelLogic levelLogic { get { return LevelLogic.instance; } }
        protected UILogic uiLogic { get { return UILogic.instance; } }
        protected MatchData matchData { get { return LevelLogic.instance.matchData; } }
        protected GlobalData globalData { get { return LevelLogic.instance.globalData; } }
        protected ConfigLevel config { get { return LevelLogic.instance.config; } }
        protected AudioLogic audioLogic { get { return AudioLogic.instance; } }
        protected BulletsLogic bulletsLogic { get { return BulletsLogic.instance; } }
        protected EnemiesLogic enemiesLogic { get { return EnemiesLogic.instance; } }
        protected ParticlesLogic particlesLogic { get { return ParticlesLogic.instance; } }
        protected TextLogic textLogic { get { return TextLogic.instance; } }

        /// <summary>
        /// The StateManager's pause flag; game logic stands still while it is set.
        /// </summary>
        protected bool paused { get { return StateManager.instance.paused; } }

        /// <summary>
        /// The match's speed factor, which scales movement, timers and bullet speed.
        /// </summary>
        protected float speedFactor { get { return LevelLogic.instance.matchData.match_speedFactor; } }
    }
}
