namespace osu
{
    /// <summary>
    /// The screens the game can switch between; GameBase.ChangeMode creates the component for each.
    /// </summary>
    public enum OsuModes
    {
        Menu,
        Edit,
        Play,
        Exit,
        SelectEdit,
        SelectPlay,
        SelectDrawings,
        Rank,
        Update,
        Busy,
        Unknown,
        Lobby,
        MatchSetup,
        SelectMulti,
        RankingVs,
        OnlineSelection,
        OptionsOffsetWizard,
        RankingTagCoop,
        RankingTeam,
        Options,
        OptionsSkin,
        UpdateSkin,
        Special,
        FilteredColonThree,
        DailyChallenge,
        Blackjack,
        BejeweledModeSelector,
        BejeweledGameComponent,
        BejeweledLeaderboard,
        GaldaRexClicker,
        GaldaRexClickerLeaderboard,
        Quit
    }

    /// <summary>
    /// The older name set for the same screens; each value routes to the OsuModes value of the same name.
    /// </summary>
    public enum GameStates
    {
        Menu,
        Edit,
        Play,
        SelectEdit,
        SelectPlay,
        Rank,
        Options,
        Quit
    }

    public enum FadeStates
    {
        Idle,
        In,
        Out,
        WaitingLoad,
        FadeIn = In
    }
}
