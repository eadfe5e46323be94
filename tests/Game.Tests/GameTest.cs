using System;
using System.IO;
using Example;
using Game;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Each test plays on a fresh scene, a fresh prefs folder and a fixed random seed; what the game
    /// prints is kept in output.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        static readonly TextWriter console = Console.Out;
        protected readonly StringWriter output = new StringWriter();
        protected readonly string prefsFolder = Directory.CreateTempSubdirectory("game-tests").FullName;
        protected LevelLogic level;

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", prefsFolder);
            Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
            Console.SetOut(output);
        }

        protected MatchData match { get { return level.matchData; } }
        protected GlobalData global { get { return level.globalData; } }
        protected UILogic ui { get { return UILogic.instance; } }

        /// <summary>Starts the game as a player does, and lets the start-up finish.</summary>
        protected LevelLogic Start(bool develop = false)
        {
            EngineLoop.Reset();
            UnityEngine.Random.InitState(1);
            level = GameScene.Build(develop);
            Wait(1f);
            return level;
        }

        /// <summary>
        /// A start after the first game: the tutorials are saved as done, so the main menu opens.
        /// </summary>
        protected LevelLogic StartAfterTutorial(bool develop = false)
        {
            Start();
            TutorialData t = global.tutorialData;
            t.stageMainHoldCompleted = t.stageMainShootCompleted = t.stageMainShieldCompleted = true;
            t.stageMainBarsCompleted = t.stageMainChargeCompleted = t.firstLevelCompleted = true;
            t.stageDodgeCompleted = t.stageMirrorCompleted = t.stageCircleCompleted = true;
            global.SaveGlobalData();
            return Start(develop);
        }

        protected void Wait(float seconds)
        {
            EngineLoop.Run(seconds);
        }

        /// <summary>Holds a key for the given seconds, then lets it go.</summary>
        protected void Hold(KeyCode key, float seconds)
        {
            EngineLoop.Press(key);
            Wait(seconds);
            EngineLoop.Release(key);
            Wait(1f / 60f);
        }

        /// <summary>A tap on a button of the named object.</summary>
        protected void Send(string objectName, string method, object arg = null)
        {
            GameObject.Find(objectName).SendMessage(method, arg);
            Wait(0.5f);
        }

        protected bool Shown(string objectName)
        {
            GameObject go = GameObject.Find(objectName);
            return go != null && go.activeInHierarchy;
        }

        protected string Printed { get { return output.ToString(); } }

        public void Dispose()
        {
            EngineLoop.Reset();
            Console.SetOut(console);
            Directory.Delete(prefsFolder, true);
        }
    }
}
