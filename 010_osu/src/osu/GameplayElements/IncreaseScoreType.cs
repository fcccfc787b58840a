/*
 * What a judgement is worth. A hit's value divided by 25 is its combo bonus weight (Hit300 variants 12,
 * Hit100 4, Hit50 2; ticks, repeats and spins none); values above zero keep the combo going, Miss (zero)
 * and below break it. The m, k and g variants end a combo: mu, katu and geki (GekiAddition turns a 300
 * into its geki). Fruit ticks are the droplets of the fruits mode; tiny ones and their misses leave combo
 * and health alone. The mania stage names its judgements Hit320 and Geki (300g), Three, Katu (the 200,
 * 100k), Norm and Fifty.
 */
namespace osu.GameplayElements
{
    public enum IncreaseScoreType
    {
        FruitTickTinyMiss = -4,
        Ignore = -3,
        MissHpOnlyNoCombo = -2,
        MissHpOnly = -1,
        Miss = 0,
        SliderTick = 1,
        SliderRepeat = 2,
        SpinnerSpin = 3,
        SpinnerSpinPoints = 4,
        SpinnerBonus = 5,
        FruitTick = 6,
        FruitTickTiny = 7,
        GekiAddition = 3,
        Hit50 = 50,
        Hit50m,
        Hit50k,
        Hit50g,
        Hit100 = 100,
        Hit100m,
        Hit100k,
        Hit100g,
        Hit300 = 300,
        Hit300m,
        Hit300k,
        Hit300g,
        Hit300substract,
        Hit320 = Hit300g,
        Geki = Hit300g,
        Three = Hit300,
        Katu = Hit100k,
        Norm = Hit100,
        Fifty = Hit50,

        // Named by the device link's hit handler (BPIntegration) only: no judgement of this client gives them.
        MissMania = 1000,
        MissManiaHoldBreak,
        NonScoreModifiers,
        BaseHitValuesOnly,
        HitValuesOnly,
        MuAddition,
        KatuAddition,
        ComboAddition,
        SliderEnd,
        TaikoDrumRoll,
        TaikoLargeHitBoth,
        TaikoDenDenHit,
        TaikoDenDenComplete,
        TaikoLargeHitFirst,
        TaikoLargeHitSecond,
        ManiaHit50,
        ManiaHit100,
        ManiaHit200,
        ManiaHit300,
        ManiaHit300g
    }
}
