namespace Game
{
    /// <summary>
    /// Which tutorial steps are done. Saved inside GlobalData; each match works on its own copy
    /// (GlobalData.CopyTutorialData).
    /// </summary>
    [System.Serializable]
    public class TutorialData
    {
        public bool stageMainHoldCompleted;
        public bool stageMainShootCompleted;
        public bool stageMainShieldCompleted;
        public bool stageMainBarsCompleted;
        public bool stageMainChargeCompleted;
        public bool stageDodgeCompleted;
        public bool stageMirrorCompleted;
        public bool stageCircleCompleted;
        public bool firstLevelCompleted;
    }
}
