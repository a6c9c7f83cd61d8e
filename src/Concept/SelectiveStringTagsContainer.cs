namespace Brarorix.Concept
{
    /// <summary>
    /// The named lists of values a SelectiveString field may take; each field name is a group
    /// name.
    /// </summary>
    public static class SelectiveStringTagsContainer
    {
        public static string[] MobNames =
        {
            "BaseEnemy",
            "Pedestrian"
        };

        /// <summary>
        /// The game's scenes, as the scene loader knows them.
        /// </summary>
        public static string[] SceneNames =
        {
            "InitScene",
            "Menu",
            "RoundMainT1_Tutorial",
            "RoundMainT1_1",
            "RoundMainT1_2",
            "RoundMainT1_3",
            "RoundMainT1_4",
            "RoundMainT1_5",
            "RoundMainT1_6",
            "RoundMainT1_7",
            "RoundMainT1_8",
            "RoundMainT1_9",
            "RoundMainT1_10",
            "RoundMainT1_11",
            "RoundMainT1_12",
            "RoundMainT1_13",
            "RoundMainT1_14",
            "RoundMainT1_15",
            "RoundMainT1_16",
            "RoundMainT1_17",
            "RoundMainT1_18",
            "RoundMainT1_19",
            "RoundMainT1_20",
            "RoundMainT1_21",
            "RoundMainT1_22",
            "RoundMainT1_23",
            "RoundMainT1_24",
            "RoundMainT1_Boss",
            "RoundSupportT1_1",
            "RoundSupportT1_2",
            "RoundSupportT1_3",
            "RoundSupportT1_4",
            "RoundSupportT1_5",
            "LocationSceneAlpha",
            "LocationSceneAlphaInteriorHall",
            "LocationSceneAlphaInteriorRoom",
            "ChallengeScenario"
        };

        public static string[] SoundTypes =
        {
            "Enemy/Dying",
            "Hit/BulletHit",
            "Hit/Enemy",
            "Music/MenuMusic",
            "SpawnFx/Simple",
            "UI/ButtonClick"
        };

        /// <summary>
        /// Effect type names live in the effect assets, not in code, so none are listed yet.
        /// </summary>
        public static string[] VisualEffect =
        {
        };

        /// <summary>
        /// The keys of the tutorial agents on the game view's controls, which the scenarios name.
        /// </summary>
        public static string[] TutorialUIElements =
        {
            "LookPad",
            "ShootButton"
        };
    }
}
