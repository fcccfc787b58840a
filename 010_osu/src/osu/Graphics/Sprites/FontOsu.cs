/*
 * Icon-font glyph codes in three generations, each starting at 0xE000. A member without a value
 * takes the previous member's value plus one. Declaration order and value order can therefore
 * differ, and each explicit value starts a new run.
 */
namespace osu.Graphics.Sprites
{
    enum FontOsu
    {
        /// <summary>
        /// Every member after the first is implicit, and Options is the 58th member, so it equals
        /// 0xE000 + 57 = 0xE039.
        /// </summary>
        ModeOsu = 0xE000, ModeMania, ModeCtb, ModeTaiko, ModeCircle,
        CirExit, CirOsu, Direct, Bat, Bubble, Headphones,
        FourK, FiveK, SixK, SevenK, EightK,
        Hourglass, Dice, Bomb, Spinner, SafetyNet,
        OsuE, OsuN, OsuH, OsuI, OsuX,
        TaikoE, TaikoN, TaikoH, TaikoI, TaikoX,
        CtbE, CtbN, CtbH, CtbI, CtbX,
        ManiaE, ManiaN, ManiaH, ManiaI, ManiaX,
        StyleMouse, StyleTablet, StyleKeyboard, StyleTouch,
        ThumbUp, BubblePop, Heart, HeartBreak, Flame, MagGlass,
        Editor, CirLeft, CirRight, Charts, Solo, Multi, Options
    }

    enum FontOsu2016
    {
        fa_osu_osu_o = 0xE000, fa_osu_mania_o, fa_osu_fruits_o, fa_osu_taiko_o,
        fa_osu_filled_circle, fa_osu_cross_o, fa_osu_logo, fa_osu_chevron_down_o,
        /// <summary>
        /// Runs can appear out of value order: edit_o through gear fill 0xE033 to 0xE039, and bat
        /// then goes back to 0xE008, right after chevron_down_o at 0xE007.
        /// </summary>
        fa_osu_edit_o = 0xE033, fa_osu_left_o, fa_osu_right_o, fa_osu_charts, fa_osu_solo, fa_osu_multi, fa_osu_gear,
        fa_osu_bat = 0xE008, fa_osu_bubble,
        fa_osu_bubble_pop = 0xE02E,
        fa_osu_dice = 0xE011,
        fa_osu_heart1 = 0xE02F, fa_osu_heart1_break, fa_osu_hot, fa_osu_list_search,
        fa_osu_playstyle_tablet = 0xE02A,
        fa_osu_playstyle_mouse = 0xE029,
        fa_osu_playstyle_keyboard = 0xE02B, fa_osu_playstyle_touch,
        fa_osu_easy_osu = 0xE015, fa_osu_normal_osu, fa_osu_hard_osu, fa_osu_insane_osu, fa_osu_expert_osu,
        fa_osu_easy_taiko, fa_osu_normal_taiko, fa_osu_hard_taiko, fa_osu_insane_taiko, fa_osu_expert_taiko,
        fa_osu_easy_fruits, fa_osu_normal_fruits, fa_osu_hard_fruits, fa_osu_insane_fruits, fa_osu_expert_fruits,
        fa_osu_easy_mania, fa_osu_normal_mania, fa_osu_hard_mania, fa_osu_insane_mania, fa_osu_expert_mania,
        /// <summary>
        /// Sixteen mod glyphs run from 0xE03A to perfect at 0xE049, starting just after the gear
        /// run ends.
        /// </summary>
        fa_osu_mod_autopilot = 0xE03A, fa_osu_mod_auto, fa_osu_mod_cinema, fa_osu_mod_doubletime,
        fa_osu_mod_easy, fa_osu_mod_flashlight, fa_osu_mod_halftime, fa_osu_mod_hardrock,
        fa_osu_mod_hidden, fa_osu_mod_nightcore, fa_osu_mod_nofail, fa_osu_mod_relax,
        fa_osu_mod_spunout, fa_osu_mod_suddendeath, fa_osu_mod_target, fa_osu_mod_perfect
    }

    enum FontOsu2024
    {
        /// <summary>
        /// Rows anchor near multiples of 0x10 and leave gaps, so no member has 0xE000 or 0xE00A.
        /// </summary>
        accuracy = 0xE002, addControlPoint, approachRate, audio,
        beatmap = 0xE001,
        bpm = 0xE006, calendar, changelogA, changelogB,
        chat = 0xE010, checkCircle, circles, collapseA, ellipsisVertical, ellipsisHorizontal,
        distanceNnap, discord, details, delete,
        debug = 0xE020, dailyChallenge, crown, crossCircle, cross, convertToStream,
        collections, expandA, expandB, featuredArtistA,
        featuredArtistCircle = 0xE030, finish, gameplayA, gameplayB, gameplayC,
        @global, graphics, gridSnap, hare, heart,
        next = 0xE040, news,
        /// <summary>
        /// newComboA and newComboB are set explicitly in swapped order. music needs its own value
        /// of 0xE044, because following newComboB implicitly would give 0xE043 and duplicate
        /// newComboA.
        /// </summary>
        newComboA = 0xE043,
        newComboB = 0xE042,
        music = 0xE044, modIconExtender, modIcon, megaphone, maintenance, length,
        input = 0xE050, hpDrain, home, notification, nextCircle, online,
        overallDifficulty, play, player, playerFollow,
        prev = 0xE060, prevCircle, ranking, rulesets, search, select,
        tortoise, thumbsUp, team, streams,
        storyboard = 0xE070, star, spinners, sound, sliders,
        skinA = 0xE076,
        skinB = 0xE075,
        /// <summary>
        /// size is pinned to 0xE077 for the same reason: after skinB at 0xE075 it would otherwise
        /// be 0xE076 and match skinA.
        /// </summary>
        size = 0xE077, settings, tournament,
        twitter = 0xE080, userInterface, whistle, wiki
    }
}
