/*
 * Runs the hat shop screen of the bird minigame. The constructor builds every preview, button and
 * text sprite once, hidden, and Show and Hide switch their alpha. Mouse clicks arrive through
 * sprite OnClick handlers, while keyboard and gamepad input arrive through HandleInput, which
 * moves a focus cursor between four positions and calls the same handlers. Buying or equipping a
 * hat reads and writes the floppy coin balance and unlock flags in GaldaRexDatabase and the
 * current hat in ConfigManager, then reruns the Refresh methods so buttons, text and the coin
 * counter match. A separate exchange popup converts osu! coins above a 100-coin reserve into
 * floppy coins; while it is open it takes all input and the store buttons are made unclickable.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Configuration;
using osu.Constants;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.GameModes.Play.Rulesets.GaldaRexClicker;
using osu_common;
using ColourHelper = GeckoEngine.Helpers.ColourHelper;

namespace FloppyBord
{
    /// <summary>
    /// Holds one shop screen for the FloppyBord game it is given. Every sprite is added to the
    /// static FloppyBord.SpriteManager as soon as it is created, so that manager has to exist
    /// before this is constructed.
    /// </summary>
    class FloppyBordStore
    {
        /// <summary>
        /// Used to preview hats on the game's bird and to leave the shop for the title screen or a
        /// new level.
        /// </summary>
        private readonly FloppyBord game;

        private readonly pTexture bodyTexture;
        private readonly pTexture beakTexture;
        private readonly pTexture normalOverlayTexture;
        /// <summary>
        /// Index 0 is null; RefreshPreview only reads index 1, in the Normal colour mode.
        /// </summary>
        private readonly pTexture[] classicBirdMidflapTextures;
        /// <summary>
        /// Index 0 is null for No Hat and indices 1 to 20 line up with hatNames and hatCoinCosts;
        /// MoveSelection wraps around this array's length.
        /// </summary>
        private readonly pTexture[] hatTextures;
        /// <summary>
        /// Indexed by digit value and filled in the constructor; used to draw the osu! coin count.
        /// </summary>
        private readonly pTexture[] osuDigitTextures = new pTexture[10];

        private readonly pSprite previewBodySprite;
        private readonly pSprite previewBeakSprite;
        private readonly pSprite previewOverlaySprite;
        private readonly pSprite previewHatSprite;
        private readonly pSprite leftArrowSprite;
        private readonly pSprite rightArrowSprite;
        private readonly pSprite actionButtonSprite;
        private readonly pSprite menuButtonSprite;
        private readonly pSprite retryButtonSprite;
        private readonly pSprite exchangeButtonSprite;
        private readonly pText titleText;
        private readonly pText hatNameText;
        private readonly pText costText;
        private readonly pSprite osuCoinSprite;
        private readonly pTexture osuMinusTexture;
        /// <summary>
        /// Pool of digit sprites for the coin counter. It only grows, and sprites past the current
        /// digit count are hidden rather than removed.
        /// </summary>
        private readonly List<pSprite> osuCoinDigitSprites = new List<pSprite>();

        /// <summary>
        /// Floppy coin price for each hat index. Index 0 costs nothing, and GetHatCoinCost also
        /// returns 0 for any index outside this table.
        /// </summary>
        private readonly int[] hatCoinCosts = new int[]
        {
            0, 25, 50, 50, 75, 75, 100, 125, 150, 175, 200, 225, 250, 275, 300, 325, 350, 375, 400, 500, 1000
        };

        /// <summary>
        /// RefreshText reads these directly with selectedHatIndex, so there must be one entry for
        /// every hatTextures slot (21 here).
        /// </summary>
        private readonly string[] hatNames = new string[]
        {
            "No Hat",
            "Bronze Crown",
            "Cap",
            "Straw Hat",
            "Christmas",
            "Redditor",
            "Sliver Crown",
            "Chef",
            "Apple",
            "Mushroom",
            "Gold Crown",
            "Halo",
            "Sprout",
            "Pipe",
            "Platinum crown",
            "Bow",
            "UFO",
            "Amogus",
            "Block Game Sheep",
            "Mr. Ladybug Antennae",
            "Mini Bird"
        };

        /// <summary>
        /// Each entry trades OsuCost osu! coins for FloppyGain floppy coins. RefreshExchangePopup
        /// counts anything above half the cost as bonus, so these four show bonuses of 0, 5, 20 and
        /// 50.
        /// </summary>
        private readonly ExchangeOption[] exchangeOptions = new ExchangeOption[]
        {
            new ExchangeOption(50, 25),
            new ExchangeOption(100, 55),
            new ExchangeOption(250, 145),
            new ExchangeOption(500, 300)
        };

        /// <summary>
        /// Index into hatTextures, hatNames and hatCoinCosts; GetValidatedSelectedHatIndex and the
        /// wrap in MoveSelection keep it within 0 to 20.
        /// </summary>
        private int selectedHatIndex;
        /// <summary>
        /// Set by Show. It decides whether the retry button is visible, whether controller focus
        /// can reach it, and whether Menu moves left to make room for it.
        /// </summary>
        private bool allowRetry;
        /// <summary>
        /// The last count RefreshOsuCoinDisplay drew, starting at -1 before any draw; it lets the
        /// method skip the layout when nothing changed.
        /// </summary>
        private int displayedOsuCoins = -1;
        private readonly pSprite exchangePanelSprite;
        private readonly pSprite exchangeLeftArrowSprite;
        private readonly pSprite exchangeRightArrowSprite;
        private readonly pSprite exchangeBackButtonSprite;
        private readonly pSprite exchangeConfirmButtonSprite;
        private readonly pText exchangePopupTitleText;
        private readonly pText exchangePopupAmountText;
        private readonly pText exchangePopupBonusText;
        private readonly pText exchangePopupUsableText;
        /// <summary>
        /// While true, HandleInput passes everything to HandleExchangePopupInput and the popup
        /// sprite handlers are allowed to act.
        /// </summary>
        private bool exchangePopupOpen;
        /// <summary>
        /// Index into exchangeOptions shown in the popup; it wraps at both ends.
        /// </summary>
        private int selectedExchangeIndex;
        /// <summary>
        /// 0 is the arrow row, where the amount is chosen; 1 is the Back/Convert button row.
        /// </summary>
        private int selectedExchangePopupRow;
        /// <summary>
        /// Only used on row 1: 0 is Back and 1 is Convert.
        /// </summary>
        private int selectedExchangePopupButton;
        /// <summary>
        /// osu! coins the exchange never spends. GetUsableOsuCoins subtracts this amount, and the
        /// popup text repeats the number.
        /// </summary>
        private const int OsuCoinReserve = 100;
        /// <summary>
        /// Set every time the popup closes, which includes calls from Show and Hide, so a confirm
        /// press still held from the previous screen or from the popup is not read again.
        /// HandleInput clears it once Space, Enter and gamepad button 0 are all released.
        /// </summary>
        private bool suppressConfirmUntilRelease;
        /// <summary>
        /// Change this only through SetControllerPosition, which turns a Retry request into Menu
        /// when retry is off and redraws the focus scaling.
        /// </summary>
        private StoreControllerPosition controllerPosition = StoreControllerPosition.Carousel;

        /// <summary>
        /// Focus slots for keyboard and gamepad navigation: the hat carousel (both arrows plus
        /// buy/equip), then Menu and Retry on one row, then Exchange below them.
        /// </summary>
        private enum StoreControllerPosition
        {
            Carousel = 1,
            Menu = 2,
            Retry = 3,
            Exchange = 4
        }

        /// <summary>
        /// Loads all textures and creates every sprite with alpha 0 and its click handler attached,
        /// then calls Hide so the starting state matches a closed shop. Positions stay at zero
        /// until Layout runs in Show.
        /// </summary>
        public FloppyBordStore(FloppyBord game)
        {
            this.game = game;

            bodyTexture = SkinManager.Load(@"floppybord-normalbird-body", true, false, true, SkinSource.All);
            beakTexture = SkinManager.Load(@"floppybord-normalbird-beak", true, false, true, SkinSource.All);
            normalOverlayTexture = SkinManager.Load(@"floppybord-normalbird-overlay-midflap", true, false, true, SkinSource.All);
            classicBirdMidflapTextures = new pTexture[]
            {
                null,
                SkinManager.Load(@"floppybord-yellowbird-midflap", true, false, true, SkinSource.All),
                SkinManager.Load(@"floppybord-redbird-midflap", true, false, true, SkinSource.All),
                SkinManager.Load(@"floppybord-bluebird-midflap", true, false, true, SkinSource.All)
            };
            hatTextures = new pTexture[]
            {
                null,
                SkinManager.Load(@"floppybord-hat-1", true, false, true, SkinSource.All),
                SkinManager.Load(@"floppybord-hat-2", true, false, true, SkinSource.All),
                SkinManager.Load(@"floppybord-hat-3", true, false, true, SkinSource.All),
                SkinManager.Load(@"floppybord-hat-4", true, false, true, SkinSource.All),
                SkinManager.Load(@"floppybord-hat-5", true, false, true, SkinSource.All),
                SkinManager.Load(@"floppybord-hat-6", true, false, true, SkinSource.All),
                SkinManager.Load(@"floppybord-hat-7", true, false, true, SkinSource.All),
                SkinManager.Load(@"floppybord-hat-8", true, false, true, SkinSource.All),
                SkinManager.Load(@"floppybord-hat-9", true, false, true, SkinSource.All),
                SkinManager.Load(@"floppybord-hat-10", true, false, true, SkinSource.All),
                SkinManager.Load(@"floppybord-hat-11", true, false, true, SkinSource.All),
                SkinManager.Load(@"floppybord-hat-12", true, false, true, SkinSource.All),
                SkinManager.Load(@"floppybord-hat-13", true, false, true, SkinSource.All),
                SkinManager.Load(@"floppybord-hat-14", true, false, true, SkinSource.All),
                SkinManager.Load(@"floppybord-hat-15", true, false, true, SkinSource.All),
                SkinManager.Load(@"floppybord-hat-16", true, false, true, SkinSource.All),
                SkinManager.Load(@"floppybord-hat-17", true, false, true, SkinSource.All),
                SkinManager.Load(@"floppybord-hat-18", true, false, true, SkinSource.All),
                SkinManager.Load(@"floppybord-hat-19", true, false, true, SkinSource.All),
                SkinManager.Load(@"floppybord-hat-20", true, false, true, SkinSource.All)
            };

            // The four preview layers share one centre and one scale; their depths 0.6, 0.605,
            // 0.61 and 0.615 order them body, beak, overlay, hat.
            previewBodySprite = new pSprite(bodyTexture, FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.6f, true, Color.White);
            // A custom origin at the texture centre makes each layer scale and sit around the same
            // point.
            previewBodySprite.OriginPosition = new Vector2(bodyTexture.Width / 2f, bodyTexture.Height / 2f);
            previewBodySprite.CurrentAlpha = 0f;
            FloppyBord.SpriteManager.Add(previewBodySprite);

            previewBeakSprite = new pSprite(beakTexture, FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.605f, true, Color.White);
            previewBeakSprite.OriginPosition = new Vector2(beakTexture.Width / 2f, beakTexture.Height / 2f);
            previewBeakSprite.CurrentAlpha = 0f;
            FloppyBord.SpriteManager.Add(previewBeakSprite);

            previewOverlaySprite = new pSprite(normalOverlayTexture, FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.61f, true, Color.White);
            previewOverlaySprite.OriginPosition = new Vector2(normalOverlayTexture.Width / 2f, normalOverlayTexture.Height / 2f);
            previewOverlaySprite.CurrentAlpha = 1f;
            FloppyBord.SpriteManager.Add(previewOverlaySprite);

            // The overlay texture is only a placeholder here; RefreshPreview swaps in the selected
            // hat's texture or hides this sprite.
            previewHatSprite = new pSprite(normalOverlayTexture, FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.615f, true, Color.White);
            previewHatSprite.OriginPosition = new Vector2(normalOverlayTexture.Width / 2f, normalOverlayTexture.Height / 2f);
            previewHatSprite.CurrentAlpha = 0f;
            FloppyBord.SpriteManager.Add(previewHatSprite);

            // Both carousel arrows use the same directional texture, and the right arrow is
            // mirrored with FlipHorizontally.
            leftArrowSprite = new pSprite(SkinManager.Load(@"floppybord-button-directional", true, false, true, SkinSource.All), FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.64f, true, Color.White);
            leftArrowSprite.OriginPosition = new Vector2(leftArrowSprite.Texture.Width / 2f, leftArrowSprite.Texture.Height / 2f);
            leftArrowSprite.CurrentAlpha = 0f;
            leftArrowSprite.IsClickable = true;
            leftArrowSprite.OnClick += LeftArrowSprite_OnClick;
            // On hover the button scales from DisplayScale to 5% larger between times 0 and 80.
            // RefreshControllerFocusVisuals uses the same factor for controller focus.
            leftArrowSprite.HoverEffect = new Transformation(TransformationType.Scale, FloppyBord.DisplayScale, FloppyBord.DisplayScale * 1.05f, 0, 80, EasingTypes.Out);
            FloppyBord.SpriteManager.Add(leftArrowSprite);

            rightArrowSprite = new pSprite(SkinManager.Load(@"floppybord-button-directional", true, false, true, SkinSource.All), FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.64f, true, Color.White);
            rightArrowSprite.OriginPosition = new Vector2(rightArrowSprite.Texture.Width / 2f, rightArrowSprite.Texture.Height / 2f);
            rightArrowSprite.SpriteEffect = SpriteEffects.FlipHorizontally;
            rightArrowSprite.CurrentAlpha = 0f;
            rightArrowSprite.IsClickable = true;
            rightArrowSprite.OnClick += RightArrowSprite_OnClick;
            rightArrowSprite.HoverEffect = new Transformation(TransformationType.Scale, FloppyBord.DisplayScale, FloppyBord.DisplayScale * 1.05f, 0, 80, EasingTypes.Out);
            FloppyBord.SpriteManager.Add(rightArrowSprite);

            // RefreshButtons replaces this texture with the equip or the buy image, depending on
            // whether the selected hat is owned.
            actionButtonSprite = new pSprite(SkinManager.Load(@"floppybord-button-equip-small", true, false, true, SkinSource.All), FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.64f, true, Color.White);
            actionButtonSprite.OriginPosition = new Vector2(actionButtonSprite.Texture.Width / 2f, actionButtonSprite.Texture.Height / 2f);
            actionButtonSprite.CurrentAlpha = 0f;
            actionButtonSprite.IsClickable = true;
            actionButtonSprite.OnClick += ActionButtonSprite_OnClick;
            actionButtonSprite.HoverEffect = new Transformation(TransformationType.Scale, FloppyBord.DisplayScale, FloppyBord.DisplayScale * 1.05f, 0, 80, EasingTypes.Out);
            FloppyBord.SpriteManager.Add(actionButtonSprite);

            menuButtonSprite = new pSprite(SkinManager.Load(@"floppybord-button-menu-small", true, false, true, SkinSource.All), FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.64f, true, Color.White);
            menuButtonSprite.OriginPosition = new Vector2(menuButtonSprite.Texture.Width / 2f, menuButtonSprite.Texture.Height / 2f);
            menuButtonSprite.CurrentAlpha = 0f;
            menuButtonSprite.IsClickable = true;
            menuButtonSprite.OnClick += MenuButtonSprite_OnClick;
            menuButtonSprite.HoverEffect = new Transformation(TransformationType.Scale, FloppyBord.DisplayScale, FloppyBord.DisplayScale * 1.05f, 0, 80, EasingTypes.Out);
            FloppyBord.SpriteManager.Add(menuButtonSprite);

            retryButtonSprite = new pSprite(SkinManager.Load(@"floppybord-button-retry-small", true, false, true, SkinSource.All), FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.64f, true, Color.White);
            retryButtonSprite.OriginPosition = new Vector2(retryButtonSprite.Texture.Width / 2f, retryButtonSprite.Texture.Height / 2f);
            retryButtonSprite.CurrentAlpha = 0f;
            retryButtonSprite.IsClickable = true;
            retryButtonSprite.OnClick += RetryButtonSprite_OnClick;
            retryButtonSprite.HoverEffect = new Transformation(TransformationType.Scale, FloppyBord.DisplayScale, FloppyBord.DisplayScale * 1.05f, 0, 80, EasingTypes.Out);
            FloppyBord.SpriteManager.Add(retryButtonSprite);

            // Opens the exchange popup; the popup's own Convert button reuses this texture.
            exchangeButtonSprite = new pSprite(SkinManager.Load(@"floppybord-button-convert-small", true, false, true, SkinSource.All), FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.64f, true, Color.White);
            exchangeButtonSprite.OriginPosition = new Vector2(exchangeButtonSprite.Texture.Width / 2f, exchangeButtonSprite.Texture.Height / 2f);
            exchangeButtonSprite.CurrentAlpha = 0f;
            exchangeButtonSprite.IsClickable = true;
            exchangeButtonSprite.OnClick += ExchangeButtonSprite_OnClick;
            exchangeButtonSprite.HoverEffect = new Transformation(TransformationType.Scale, FloppyBord.DisplayScale, FloppyBord.DisplayScale * 1.05f, 0, 80, EasingTypes.Out);
            FloppyBord.SpriteManager.Add(exchangeButtonSprite);

            // The three store texts are placed in window space by Layout rather than through
            // WorldToScreen.
            titleText = new pText("SHOP", 26, Vector2.Zero, 0.63f, true, Color.White);
            titleText.FontFace = General.FONT_FACE_04_03__;
            titleText.OriginType = OriginTypes.Centre;
            titleText.TextBold = true;
            titleText.TextShadow = true;
            titleText.CurrentAlpha = 0f;
            FloppyBord.SpriteManager.Add(titleText);

            hatNameText = new pText("", 18, Vector2.Zero, 0.63f, true, Color.White);
            hatNameText.FontFace = General.FONT_FACE_04_03__;
            hatNameText.OriginType = OriginTypes.Centre;
            hatNameText.TextBold = true;
            hatNameText.TextShadow = true;
            hatNameText.CurrentAlpha = 0f;
            FloppyBord.SpriteManager.Add(hatNameText);

            costText = new pText("", 14, Vector2.Zero, 0.63f, true, Color.White);
            costText.FontFace = General.FONT_FACE_04_03__;
            costText.OriginType = OriginTypes.Centre;
            costText.TextShadow = true;
            costText.CurrentAlpha = 0f;
            FloppyBord.SpriteManager.Add(costText);

            // The coin icon has a top-left origin, unlike the centred buttons, because
            // RefreshOsuCoinDisplay lays the icon and digits out left to right from their top-left
            // corners.
            osuCoinSprite = new pSprite(SkinManager.Load(@"coin", true, false, true, SkinSource.All), FieldTypes.Native, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0.64f, true, Color.White);
            osuCoinSprite.CurrentAlpha = 0f;
            FloppyBord.SpriteManager.Add(osuCoinSprite);
            // Textures are loaded by number, so osuDigitTextures[d] holds the image for digit d.
            for (int i = 0; i < 10; i++)
                osuDigitTextures[i] = SkinManager.Load(@"floppybord-number-" + i.ToString() + @"-small", true, false, true, SkinSource.All);
            osuMinusTexture = SkinManager.Load(@"floppybord-number-minus-small", true, false, true, SkinSource.All);

            // The popup sprites use depths 0.7 to 0.72, a separate and higher band than the store
            // controls at 0.6 to 0.64.
            exchangePanelSprite = new pSprite(SkinManager.Load(@"floppybord-panel", true, false, true, SkinSource.All), FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.7f, true, Color.White);
            exchangePanelSprite.OriginPosition = new Vector2(exchangePanelSprite.Texture.Width / 2f, exchangePanelSprite.Texture.Height / 2f);
            exchangePanelSprite.CurrentAlpha = 0f;
            FloppyBord.SpriteManager.Add(exchangePanelSprite);

            // The popup arrows step selectedExchangeIndex. Their IsClickable stays true after the
            // popup hides, which is why their handlers check exchangePopupOpen first.
            exchangeLeftArrowSprite = new pSprite(SkinManager.Load(@"floppybord-button-directional", true, false, true, SkinSource.All), FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.71f, true, Color.White);
            exchangeLeftArrowSprite.OriginPosition = new Vector2(exchangeLeftArrowSprite.Texture.Width / 2f, exchangeLeftArrowSprite.Texture.Height / 2f);
            exchangeLeftArrowSprite.CurrentAlpha = 0f;
            exchangeLeftArrowSprite.IsClickable = true;
            exchangeLeftArrowSprite.OnClick += ExchangeLeftArrowSprite_OnClick;
            exchangeLeftArrowSprite.HoverEffect = new Transformation(TransformationType.Scale, FloppyBord.DisplayScale, FloppyBord.DisplayScale * 1.05f, 0, 80, EasingTypes.Out);
            FloppyBord.SpriteManager.Add(exchangeLeftArrowSprite);

            exchangeRightArrowSprite = new pSprite(SkinManager.Load(@"floppybord-button-directional", true, false, true, SkinSource.All), FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.71f, true, Color.White);
            exchangeRightArrowSprite.OriginPosition = new Vector2(exchangeRightArrowSprite.Texture.Width / 2f, exchangeRightArrowSprite.Texture.Height / 2f);
            exchangeRightArrowSprite.SpriteEffect = SpriteEffects.FlipHorizontally;
            exchangeRightArrowSprite.CurrentAlpha = 0f;
            exchangeRightArrowSprite.IsClickable = true;
            exchangeRightArrowSprite.OnClick += ExchangeRightArrowSprite_OnClick;
            exchangeRightArrowSprite.HoverEffect = new Transformation(TransformationType.Scale, FloppyBord.DisplayScale, FloppyBord.DisplayScale * 1.05f, 0, 80, EasingTypes.Out);
            FloppyBord.SpriteManager.Add(exchangeRightArrowSprite);

            exchangeBackButtonSprite = new pSprite(SkinManager.Load(@"floppybord-button-back-small", true, false, true, SkinSource.All), FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.71f, true, Color.White);
            exchangeBackButtonSprite.OriginPosition = new Vector2(exchangeBackButtonSprite.Texture.Width / 2f, exchangeBackButtonSprite.Texture.Height / 2f);
            exchangeBackButtonSprite.CurrentAlpha = 0f;
            exchangeBackButtonSprite.IsClickable = true;
            exchangeBackButtonSprite.OnClick += ExchangeBackButtonSprite_OnClick;
            exchangeBackButtonSprite.HoverEffect = new Transformation(TransformationType.Scale, FloppyBord.DisplayScale, FloppyBord.DisplayScale * 1.05f, 0, 80, EasingTypes.Out);
            FloppyBord.SpriteManager.Add(exchangeBackButtonSprite);

            // The Convert button; RefreshExchangePopup turns its clickability and tint on or off
            // according to whether the selected option is affordable.
            exchangeConfirmButtonSprite = new pSprite(SkinManager.Load(@"floppybord-button-convert-small", true, false, true, SkinSource.All), FieldTypes.Native, OriginTypes.Custom, ClockTypes.Game, Vector2.Zero, 0.71f, true, Color.White);
            exchangeConfirmButtonSprite.OriginPosition = new Vector2(exchangeConfirmButtonSprite.Texture.Width / 2f, exchangeConfirmButtonSprite.Texture.Height / 2f);
            exchangeConfirmButtonSprite.CurrentAlpha = 0f;
            exchangeConfirmButtonSprite.IsClickable = true;
            exchangeConfirmButtonSprite.OnClick += ExchangeConfirmButtonSprite_OnClick;
            exchangeConfirmButtonSprite.HoverEffect = new Transformation(TransformationType.Scale, FloppyBord.DisplayScale, FloppyBord.DisplayScale * 1.05f, 0, 80, EasingTypes.Out);
            FloppyBord.SpriteManager.Add(exchangeConfirmButtonSprite);

            // The popup texts use the StandardNoScaleSnapTopCentre field and get an x of 0 in
            // Layout, so their horizontal placement comes from that field rather than from the
            // screen width.
            exchangePopupTitleText = new pText("EXCHANGE", 24, Vector2.Zero, 0.72f, true, Color.IndianRed);
            exchangePopupTitleText.Field = FieldTypes.StandardNoScaleSnapTopCentre;
            exchangePopupTitleText.FontFace = General.FONT_FACE_04_03__;
            exchangePopupTitleText.OriginType = OriginTypes.Centre;
            exchangePopupTitleText.TextBold = true;
            exchangePopupTitleText.TextShadow = true;
            exchangePopupTitleText.CurrentAlpha = 0f;
            FloppyBord.SpriteManager.Add(exchangePopupTitleText);

            exchangePopupAmountText = new pText("", 18, Vector2.Zero, 0.72f, true, Color.IndianRed);
            exchangePopupAmountText.Field = FieldTypes.StandardNoScaleSnapTopCentre;
            exchangePopupAmountText.FontFace = General.FONT_FACE_04_03__;
            exchangePopupAmountText.OriginType = OriginTypes.Centre;
            exchangePopupAmountText.TextBold = true;
            exchangePopupAmountText.TextShadow = true;
            exchangePopupAmountText.CurrentAlpha = 0f;
            FloppyBord.SpriteManager.Add(exchangePopupAmountText);

            exchangePopupBonusText = new pText("", 12, Vector2.Zero, 0.72f, true, Color.IndianRed);
            exchangePopupBonusText.Field = FieldTypes.StandardNoScaleSnapTopCentre;
            exchangePopupBonusText.FontFace = General.FONT_FACE_04_03__;
            exchangePopupBonusText.OriginType = OriginTypes.Centre;
            exchangePopupBonusText.TextShadow = true;
            exchangePopupBonusText.CurrentAlpha = 0f;
            FloppyBord.SpriteManager.Add(exchangePopupBonusText);

            exchangePopupUsableText = new pText("", 12, Vector2.Zero, 0.72f, true, Color.IndianRed);
            exchangePopupUsableText.Field = FieldTypes.StandardNoScaleSnapTopCentre;
            exchangePopupUsableText.FontFace = General.FONT_FACE_04_03__;
            exchangePopupUsableText.OriginType = OriginTypes.Centre;
            exchangePopupUsableText.TextShadow = true;
            exchangePopupUsableText.CurrentAlpha = 0f;
            FloppyBord.SpriteManager.Add(exchangePopupUsableText);

            // Hide also runs CloseExchangePopup and ClearBirdHatPreview, so construction leaves
            // suppressConfirmUntilRelease set and the bird's hat preview cleared.
            Hide();
        }

        /// <summary>
        /// Opens the shop, with allowRetry deciding whether Retry appears. The order matters:
        /// allowRetry is stored before Layout, which places Menu and Retry from it, and before the
        /// Refresh calls. CloseExchangePopup runs before SetControllerPosition so that leftover
        /// popup state is cleared and held confirm input is suppressed, and the focus still ends up
        /// on the carousel.
        /// </summary>
        public void Show(bool allowRetry)
        {
            // Clears the gamepad repeat state before the shop starts reading the D-pad.
            FloppyBord.ResetAllJoyRepeat();
            this.allowRetry = allowRetry;
            // A saved hat outside the table falls back to 0, and a saved hat that is locked falls
            // back to 1; see GetValidatedSelectedHatIndex.
            selectedHatIndex = GetValidatedSelectedHatIndex();
            CloseExchangePopup();
            SetControllerPosition(StoreControllerPosition.Carousel);
            Layout();
            RefreshPreview();
            RefreshButtons();
            RefreshText();
            RefreshOsuCoinDisplay();
            // Shows the selected hat on the game's bird as well as in the shop preview; Hide
            // undoes this through ClearBirdHatPreview.
            game.PreviewBirdHat(selectedHatIndex);

            // The body, beak, hat, action and exchange alphas are not set here; RefreshPreview and
            // RefreshButtons above set them from the colour mode, the hat index and the equip
            // state.
            titleText.CurrentAlpha = 1f;
            hatNameText.CurrentAlpha = 1f;
            costText.CurrentAlpha = 1f;
            previewOverlaySprite.CurrentAlpha = 1f;
            leftArrowSprite.CurrentAlpha = 1f;
            rightArrowSprite.CurrentAlpha = 1f;
            menuButtonSprite.CurrentAlpha = 1f;
            retryButtonSprite.CurrentAlpha = allowRetry ? 1f : 0f;
            osuCoinSprite.CurrentAlpha = 1f;
        }

        /// <summary>
        /// Hides every store sprite and the popup. CloseExchangePopup has to run first, because its
        /// RefreshButtons call makes the coin counter and buttons visible again; the alpha resets
        /// after it are what leave them hidden.
        /// </summary>
        public void Hide()
        {
            FloppyBord.ResetAllJoyRepeat();
            CloseExchangePopup();
            game.ClearBirdHatPreview();
            titleText.CurrentAlpha = 0f;
            hatNameText.CurrentAlpha = 0f;
            costText.CurrentAlpha = 0f;
            previewBodySprite.CurrentAlpha = 0f;
            previewBeakSprite.CurrentAlpha = 0f;
            previewOverlaySprite.CurrentAlpha = 0f;
            previewHatSprite.CurrentAlpha = 0f;
            leftArrowSprite.CurrentAlpha = 0f;
            rightArrowSprite.CurrentAlpha = 0f;
            actionButtonSprite.CurrentAlpha = 0f;
            menuButtonSprite.CurrentAlpha = 0f;
            retryButtonSprite.CurrentAlpha = 0f;
            exchangeButtonSprite.CurrentAlpha = 0f;
            osuCoinSprite.CurrentAlpha = 0f;
            // Covers every pooled digit sprite, including ones that were already hidden.
            for (int i = 0; i < osuCoinDigitSprites.Count; i++)
                osuCoinDigitSprites[i].CurrentAlpha = 0f;
        }

        /// <summary>
        /// Called while the shop is shown. At most one action fires per call, because each matching
        /// check returns. Keyboard keys are read with KeyPressed, and the D-pad goes through
        /// JoyPressedWithRepeat.
        /// </summary>
        public void HandleInput()
        {
            // While the popup is open it takes all input, including Escape, which then closes only
            // the popup.
            if (exchangePopupOpen)
            {
                HandleExchangePopupInput();
                return;
            }

            // Until Space, Enter and gamepad button 0 are all up, the store ignores every input,
            // Escape included, so a confirm carried over from Show or from closing the popup is
            // not also taken as a store action.
            if (suppressConfirmUntilRelease)
            {
                if (IsUiConfirmStillHeld())
                    return;
                suppressConfirmUntilRelease = false;
            }

            bool left = FloppyBord.KeyPressed(Keys.Left) || FloppyBord.JoyPressedWithRepeat(Keys.DPadLeft);
            bool right = FloppyBord.KeyPressed(Keys.Right) || FloppyBord.JoyPressedWithRepeat(Keys.DPadRight);
            bool up = FloppyBord.KeyPressed(Keys.Up) || FloppyBord.JoyPressedWithRepeat(Keys.DPadUp);
            bool down = FloppyBord.KeyPressed(Keys.Down) || FloppyBord.JoyPressedWithRepeat(Keys.DPadDown);
            bool confirm = FloppyBord.KeyPressed(Keys.Space) || FloppyBord.KeyPressed(Keys.Enter) || FloppyBord.JoyPressed(Keys.Button0);

            // Escape or gamepad button 1 leaves the shop the same way as the Menu button, whatever
            // the focus position.
            if (FloppyBord.KeyPressed(Keys.Escape) || FloppyBord.JoyPressed(Keys.Button1))
            {
                MenuButtonSprite_OnClick(this, EventArgs.Empty);
                return;
            }

            // Navigation map: from Carousel, down goes to Menu. From Menu, up goes to Carousel,
            // right to Retry and down to Exchange. From Retry, left goes to Menu, up to Carousel
            // and down to Exchange. From Exchange, up goes to Menu. Any other direction does
            // nothing.
            switch (controllerPosition)
            {
                case StoreControllerPosition.Carousel:
                    if (left)
                    {
                        MoveSelection(-1);
                        return;
                    }

                    if (right)
                    {
                        MoveSelection(1);
                        return;
                    }

                    if (down)
                    {
                        SetControllerPosition(StoreControllerPosition.Menu);
                        return;
                    }

                    // Confirm on the carousel calls the action handler even when the button sprite
                    // is not clickable; that handler checks ownership and coins again itself.
                    if (confirm)
                    {
                        ActionButtonSprite_OnClick(this, EventArgs.Empty);
                        return;
                    }
                    break;

                case StoreControllerPosition.Menu:
                    if (up)
                    {
                        SetControllerPosition(StoreControllerPosition.Carousel);
                        return;
                    }

                    // Retry can only be reached when allowRetry is set, and SetControllerPosition
                    // would also turn a Retry request into Menu.
                    if (right && allowRetry)
                    {
                        SetControllerPosition(StoreControllerPosition.Retry);
                        return;
                    }

                    if (down)
                    {
                        SetControllerPosition(StoreControllerPosition.Exchange);
                        return;
                    }

                    if (confirm)
                    {
                        MenuButtonSprite_OnClick(this, EventArgs.Empty);
                        return;
                    }
                    break;

                case StoreControllerPosition.Retry:
                    if (left)
                    {
                        SetControllerPosition(StoreControllerPosition.Menu);
                        return;
                    }

                    if (up)
                    {
                        SetControllerPosition(StoreControllerPosition.Carousel);
                        return;
                    }

                    if (down)
                    {
                        SetControllerPosition(StoreControllerPosition.Exchange);
                        return;
                    }

                    if (confirm)
                    {
                        RetryButtonSprite_OnClick(this, EventArgs.Empty);
                        return;
                    }
                    break;

                // From Exchange, up always returns to Menu, even when focus arrived there from
                // Retry.
                case StoreControllerPosition.Exchange:
                    if (up)
                    {
                        SetControllerPosition(StoreControllerPosition.Menu);
                        return;
                    }

                    if (confirm)
                    {
                        ExchangeButtonSprite_OnClick(this, EventArgs.Empty);
                        return;
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles input while the popup is open, in two rows. On row 0, left and right cycle the
        /// amount and down moves to the buttons. On row 1, left and right pick Back or Convert,
        /// confirm presses the picked button, and up goes back to row 0.
        /// </summary>
        private void HandleExchangePopupInput()
        {
            bool left = FloppyBord.KeyPressed(Keys.Left) || FloppyBord.JoyPressedWithRepeat(Keys.DPadLeft);
            bool right = FloppyBord.KeyPressed(Keys.Right) || FloppyBord.JoyPressedWithRepeat(Keys.DPadRight);
            bool up = FloppyBord.KeyPressed(Keys.Up) || FloppyBord.JoyPressedWithRepeat(Keys.DPadUp);
            bool down = FloppyBord.KeyPressed(Keys.Down) || FloppyBord.JoyPressedWithRepeat(Keys.DPadDown);
            bool confirm = FloppyBord.KeyPressed(Keys.Space) || FloppyBord.KeyPressed(Keys.Enter) || FloppyBord.JoyPressed(Keys.Button0);

            // Escape or button 1 closes the popup from either row, and CloseExchangePopup then
            // moves store focus to the Exchange button.
            if (FloppyBord.KeyPressed(Keys.Escape) || FloppyBord.JoyPressed(Keys.Button1))
            {
                CloseExchangePopup();
                return;
            }

            // Confirm does nothing on row 0. The popup always opens on this row, so a confirm
            // press carried over from the Exchange button cannot convert coins.
            if (selectedExchangePopupRow == 0)
            {
                if (left)
                {
                    // Wraps at the lower end: one step left from index 0 goes to the last option,
                    // which is index 3 with four options.
                    selectedExchangeIndex--;
                    if (selectedExchangeIndex < 0)
                        selectedExchangeIndex = exchangeOptions.Length - 1;
                    RefreshExchangePopup();
                    return;
                }

                if (right)
                {
                    selectedExchangeIndex++;
                    if (selectedExchangeIndex >= exchangeOptions.Length)
                        selectedExchangeIndex = 0;
                    RefreshExchangePopup();
                    return;
                }

                if (down)
                {
                    // Moving down to the button row always focuses Back first.
                    selectedExchangePopupRow = 1;
                    selectedExchangePopupButton = 0;
                    RefreshExchangePopup();
                    return;
                }

                return;
            }

            if (confirm)
            {
                // A successful Convert leaves the popup open, so several conversions can be made
                // one after another.
                if (selectedExchangePopupButton == 0)
                    ExchangeBackButtonSprite_OnClick(this, EventArgs.Empty);
                else
                    ExchangeConfirmButtonSprite_OnClick(this, EventArgs.Empty);
                return;
            }

            if (left)
            {
                selectedExchangePopupButton = 0;
                RefreshExchangePopup();
                return;
            }

            if (right)
            {
                selectedExchangePopupButton = 1;
                RefreshExchangePopup();
                return;
            }

            if (up)
            {
                selectedExchangePopupRow = 0;
                RefreshExchangePopup();
                return;
            }
        }

        /// <summary>
        /// Mouse path for the carousel arrows; it steps the selection the same way as the keyboard
        /// and the D-pad.
        /// </summary>
        private void LeftArrowSprite_OnClick(object sender, EventArgs e)
        {
            MoveSelection(-1);
        }

        private void RightArrowSprite_OnClick(object sender, EventArgs e)
        {
            MoveSelection(1);
        }

        /// <summary>
        /// Equips an owned hat, or buys and equips a locked one. Hat 0 counts as owned without a
        /// database check. A locked hat that costs more than the floppy coin balance returns with
        /// nothing changed. Example: with hat 4 (cost 75) selected and 60 coins nothing happens;
        /// with 80 coins the balance drops to 5, hat 4 is unlocked and stored as the current hat.
        /// </summary>
        private void ActionButtonSprite_OnClick(object sender, EventArgs e)
        {
            if (selectedHatIndex == 0 || GaldaRexDatabase.FloppyBordHatUnlocked(selectedHatIndex))
            {
                ConfigManager.sCurrentFloppyBordHat = selectedHatIndex;
                game.RefreshBirdAppearance();
            }
            else
            {
                int cost = GetHatCoinCost(selectedHatIndex);
                if (GaldaRexDatabase.FloppyBordCoins < cost)
                    return;

                GaldaRexDatabase.FloppyBordCoins -= cost;
                GaldaRexDatabase.UnlockFloppyBordHat(selectedHatIndex);
                ConfigManager.sCurrentFloppyBordHat = selectedHatIndex;
                game.RefreshBirdAppearance();
            }

            // Both branches change the equip state, so the button takes its dimmed equipped look
            // and the text reads Equipped.
            RefreshButtons();
            RefreshText();
        }

        private void ExchangeButtonSprite_OnClick(object sender, EventArgs e)
        {
            OpenExchangePopup();
        }

        /// <summary>
        /// Leaves the shop for the title screen and passes allowRetry on to EnterTitle.
        /// </summary>
        private void MenuButtonSprite_OnClick(object sender, EventArgs e)
        {
            Hide();
            game.EnterTitle(allowRetry);
        }

        /// <summary>
        /// Hides the shop and then starts a new level through EnterLevel(true).
        /// </summary>
        private void RetryButtonSprite_OnClick(object sender, EventArgs e)
        {
            Hide();
            game.EnterLevel(true);
        }

        /// <summary>
        /// The hidden popup sprites stay clickable after the popup closes, so each of these
        /// handlers checks exchangePopupOpen before acting.
        /// </summary>
        private void ExchangeLeftArrowSprite_OnClick(object sender, EventArgs e)
        {
            if (!exchangePopupOpen)
                return;

            selectedExchangeIndex--;
            if (selectedExchangeIndex < 0)
                selectedExchangeIndex = exchangeOptions.Length - 1;
            RefreshExchangePopup();
        }

        private void ExchangeRightArrowSprite_OnClick(object sender, EventArgs e)
        {
            if (!exchangePopupOpen)
                return;

            selectedExchangeIndex++;
            if (selectedExchangeIndex >= exchangeOptions.Length)
                selectedExchangeIndex = 0;
            RefreshExchangePopup();
        }

        private void ExchangeBackButtonSprite_OnClick(object sender, EventArgs e)
        {
            CloseExchangePopup();
        }

        /// <summary>
        /// Converts coins at the selected rate when the usable balance covers it. The store views
        /// are refreshed after the balances change. RefreshButtons makes the action and exchange
        /// buttons clickable again, so SetStoreButtonsInteractive(false) follows to keep the store
        /// behind the popup inert. RefreshExchangePopup runs last and updates the usable count and
        /// the Convert state.
        /// </summary>
        private void ExchangeConfirmButtonSprite_OnClick(object sender, EventArgs e)
        {
            if (!exchangePopupOpen)
                return;

            ExchangeOption selected = exchangeOptions[selectedExchangeIndex];
            if (!CanAffordExchangeOption(selectedExchangeIndex))
                return;

            // The osu! cost goes through the game's shared coin object, and the floppy balance
            // grows by the option's gain.
            osu.GameBase.Coins.UseCoins(selected.OsuCost);
            GaldaRexDatabase.FloppyBordCoins += selected.FloppyGain;

            RefreshButtons();
            RefreshText();
            RefreshOsuCoinDisplay();
            SetStoreButtonsInteractive(false);
            RefreshExchangePopup();
        }

        /// <summary>
        /// Steps the carousel by direction and wraps over hatTextures.Length: -1 from 0 gives 20,
        /// and +1 from 20 gives 0. The preview, buttons, text and the in-game hat preview all
        /// follow the new index.
        /// </summary>
        private void MoveSelection(int direction)
        {
            selectedHatIndex += direction;
            if (selectedHatIndex < 0)
                selectedHatIndex = hatTextures.Length - 1;
            else if (selectedHatIndex >= hatTextures.Length)
                selectedHatIndex = 0;

            RefreshPreview();
            RefreshButtons();
            RefreshText();
            game.PreviewBirdHat(selectedHatIndex);
        }

        /// <summary>
        /// Places every store and popup sprite. Positions are in FloppyBord world units converted
        /// by WorldToScreen and scaled with DisplayScale; the title, hat name and cost texts
        /// instead use osu.GameBase.WindowWidthScaled directly. It ends by reapplying focus
        /// scaling, because the scale assignments here reset the focused controls to normal size.
        /// </summary>
        private void Layout()
        {
            // The bird preview sits at the horizontal centre, 180 units down, at twice display
            // scale; the arrows sit 90 units to either side at the same height.
            Vector2 previewCenter = new Vector2(FloppyBord.Screen.X / 2f, 180f);
            float previewScale = FloppyBord.DisplayScale * 2f;

            previewBodySprite.CurrentPosition = FloppyBord.WorldToScreen(previewCenter);
            previewBodySprite.CurrentScale = previewScale;

            previewBeakSprite.CurrentPosition = FloppyBord.WorldToScreen(previewCenter);
            previewBeakSprite.CurrentScale = previewScale;

            previewOverlaySprite.CurrentPosition = FloppyBord.WorldToScreen(previewCenter);
            previewOverlaySprite.CurrentScale = previewScale;

            previewHatSprite.CurrentPosition = FloppyBord.WorldToScreen(previewCenter);
            previewHatSprite.CurrentScale = previewScale;

            leftArrowSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(FloppyBord.Screen.X / 2f - 90f, 180f));
            leftArrowSprite.CurrentScale = FloppyBord.DisplayScale;

            rightArrowSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(FloppyBord.Screen.X / 2f + 90f, 180f));
            rightArrowSprite.CurrentScale = FloppyBord.DisplayScale;

            actionButtonSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(FloppyBord.Screen.X / 2f, 315f));
            actionButtonSprite.CurrentScale = FloppyBord.DisplayScale;

            // With retry, Menu and Retry sit 55 units left and right of centre. Without it Menu is
            // centred, and Retry keeps its right-hand spot but stays hidden.
            float menuCenterX = FloppyBord.Screen.X / 2f;
            float retryCenterX = FloppyBord.Screen.X / 2f + 55f;
            if (allowRetry)
                menuCenterX = FloppyBord.Screen.X / 2f - 55f;

            menuButtonSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(menuCenterX, 390f));
            menuButtonSprite.CurrentScale = FloppyBord.DisplayScale;

            retryButtonSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(retryCenterX, 390f));
            retryButtonSprite.CurrentScale = FloppyBord.DisplayScale;

            actionButtonSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(FloppyBord.Screen.X / 2f, 315f));
            actionButtonSprite.CurrentScale = FloppyBord.DisplayScale;

            exchangeButtonSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(FloppyBord.Screen.X / 2f, 465f));
            exchangeButtonSprite.CurrentScale = FloppyBord.DisplayScale;

            titleText.CurrentPosition = new Vector2(osu.GameBase.WindowWidthScaled / 2f, 55f);
            hatNameText.CurrentPosition = new Vector2(osu.GameBase.WindowWidthScaled / 2f, 225f);
            costText.CurrentPosition = new Vector2(osu.GameBase.WindowWidthScaled / 2f, 255f);

            // The popup centre is 10 units below the middle of the screen. The panel is drawn at
            // four times display scale, the arrows 175 units to each side, and the buttons 55
            // units to each side and 75 units below centre.
            Vector2 popupCenter = new Vector2(FloppyBord.Screen.X / 2f, FloppyBord.Screen.Y / 2f + 10f);

            exchangePanelSprite.CurrentPosition = FloppyBord.WorldToScreen(popupCenter);
            exchangePanelSprite.CurrentScale = FloppyBord.DisplayScale * 4f;

            // Only y is set for the popup texts; see the field note in the constructor.
            exchangePopupTitleText.CurrentPosition = new Vector2(0f, FloppyBord.Screen.Y / 2f - 85f);
            exchangePopupAmountText.CurrentPosition = new Vector2(0f, FloppyBord.Screen.Y / 2f - 25f);
            exchangePopupBonusText.CurrentPosition = new Vector2(0f, FloppyBord.Screen.Y / 2f + 10f);
            exchangePopupUsableText.CurrentPosition = new Vector2(0f, FloppyBord.Screen.Y / 2f + 40f);

            exchangeLeftArrowSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(popupCenter.X - 175f, popupCenter.Y - 25f));
            exchangeLeftArrowSprite.CurrentScale = FloppyBord.DisplayScale;

            exchangeRightArrowSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(popupCenter.X + 175f, popupCenter.Y - 25f));
            exchangeRightArrowSprite.CurrentScale = FloppyBord.DisplayScale;

            exchangeBackButtonSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(popupCenter.X - 55f, popupCenter.Y + 75f));
            exchangeBackButtonSprite.CurrentScale = FloppyBord.DisplayScale;

            exchangeConfirmButtonSprite.CurrentPosition = FloppyBord.WorldToScreen(new Vector2(popupCenter.X + 55f, popupCenter.Y + 75f));
            exchangeConfirmButtonSprite.CurrentScale = FloppyBord.DisplayScale;
            RefreshControllerFocusVisuals();
        }

        /// <summary>
        /// Rebuilds the preview bird for the current colour mode and the selected hat. Normal mode
        /// shows one classic midflap texture alone; every other mode hides nothing and shows the
        /// tinted body and beak under the plain overlay.
        /// </summary>
        private void RefreshPreview()
        {
            FloppyBord.BirdColourMode colourMode = ConfigManager.sCurrentFloppyBordColourMode;

            if (colourMode == FloppyBord.BirdColourMode.Normal)
            {
                previewOverlaySprite.Texture = classicBirdMidflapTextures[1];
                previewOverlaySprite.OriginPosition = new Vector2(previewOverlaySprite.Texture.Width / 2f, previewOverlaySprite.Texture.Height / 2f);
                previewOverlaySprite.StartColour = Color.White;
                previewBodySprite.CurrentAlpha = 0f;
                previewBeakSprite.CurrentAlpha = 0f;
            }
            else
            {
                previewOverlaySprite.Texture = normalOverlayTexture;
                previewOverlaySprite.OriginPosition = new Vector2(previewOverlaySprite.Texture.Width / 2f, previewOverlaySprite.Texture.Height / 2f);
                previewOverlaySprite.StartColour = Color.White;
                previewBodySprite.CurrentAlpha = 1f;
                previewBeakSprite.CurrentAlpha = 1f;

                // Random mode previews fixed hues, 0.15 for the body and 0.08 for the beak, rather
                // than a random pick.
                if (colourMode == FloppyBord.BirdColourMode.Random)
                {
                    previewBodySprite.StartColour = ColourHelper.HSL2RGB(0.15, 0.85, 0.55);
                    previewBeakSprite.StartColour = ColourHelper.HSL2RGB(0.08, 0.85, 0.55);
                }
                else if (colourMode == FloppyBord.BirdColourMode.Rainbow)
                {
                    // The hue cycles once every 7000 units of osu.GameBase.Time, with the beak
                    // 0.08 ahead and wrapped back into 0 to 1. Example: a time of 6650 gives hue
                    // 0.95 and beak 1.03, which wraps to 0.03. The colour is sampled only when
                    // RefreshPreview runs, which is on Show and on each carousel step.
                    double hue = (osu.GameBase.Time % 7000d) / 7000.0;
                    double beakHue = hue + 0.08;
                    if (beakHue >= 1)
                        beakHue -= 1;

                    previewBodySprite.StartColour = ColourHelper.HSL2RGB(hue, 0.85, 0.55);
                    previewBeakSprite.StartColour = ColourHelper.HSL2RGB(beakHue, 0.85, 0.55);
                }
                else
                {
                    // Custom hues come from the stored configuration. All modes share saturation
                    // 0.85 and lightness 0.55.
                    previewBodySprite.StartColour = ColourHelper.HSL2RGB(ConfigManager.sFloppyBordBodyHue, 0.85, 0.55);
                    previewBeakSprite.StartColour = ColourHelper.HSL2RGB(ConfigManager.sFloppyBordBeakHue, 0.85, 0.55);
                }
            }

            // Index 0 has no texture, and the bounds and null checks cover any other empty slot,
            // so the hat layer is hidden for No Hat.
            if (selectedHatIndex >= 1 && selectedHatIndex < hatTextures.Length && hatTextures[selectedHatIndex] != null)
            {
                previewHatSprite.Texture = hatTextures[selectedHatIndex];
                previewHatSprite.OriginPosition = new Vector2(previewHatSprite.Texture.Width / 2f, previewHatSprite.Texture.Height / 2f);
                previewHatSprite.StartColour = Color.White;
                previewHatSprite.CurrentAlpha = 1f;
            }
            else
            {
                previewHatSprite.CurrentAlpha = 0f;
            }
        }

        /// <summary>
        /// Updates the coin counter and the buy/equip button for the selected hat, and resets the
        /// bottom buttons. An equipped hat gives a dimmed, unclickable button. Otherwise the button
        /// is clickable when the hat is owned or affordable, shows the equip image if owned and the
        /// buy image if not, and turns grey when the hat is neither owned nor affordable. Example:
        /// hat 10 (cost 200), locked, with 150 coins gives a grey, unclickable buy button.
        /// </summary>
        private void RefreshButtons()
        {
            RefreshOsuCoinDisplay();

            bool unlocked = selectedHatIndex == 0 || GaldaRexDatabase.FloppyBordHatUnlocked(selectedHatIndex);
            bool equipped = ConfigManager.sCurrentFloppyBordHat == selectedHatIndex;
            // The cost for hat 0 is 0, so canAfford is always true for it.
            bool canAfford = GaldaRexDatabase.FloppyBordCoins >= GetHatCoinCost(selectedHatIndex);
            Color disabledActionColour = new Color(180, 180, 180);

            actionButtonSprite.CurrentAlpha = equipped ? 0.6f : 1f;
            actionButtonSprite.IsClickable = !equipped && (unlocked || canAfford);
            actionButtonSprite.Texture = SkinManager.Load(unlocked ? @"floppybord-button-equip-small" : @"floppybord-button-buy-small", true, false, true, SkinSource.All);
            actionButtonSprite.OriginPosition = new Vector2(actionButtonSprite.Texture.Width / 2f, actionButtonSprite.Texture.Height / 2f);
            actionButtonSprite.StartColour = unlocked || canAfford ? Color.White : disabledActionColour;

            // These run even while the popup is open, which is why callers that keep the popup up
            // turn store clicks off again afterwards.
            menuButtonSprite.CurrentAlpha = 1f;
            retryButtonSprite.CurrentAlpha = allowRetry ? 1f : 0f;
            exchangeButtonSprite.CurrentAlpha = 1f;
            exchangeButtonSprite.IsClickable = true;
            exchangeButtonSprite.StartColour = Color.White;
        }

        /// <summary>
        /// The cost line takes Equipped first, then Owned, then the price, for example "125 floppy
        /// coins" for locked hat 7.
        /// </summary>
        private void RefreshText()
        {
            bool unlocked = selectedHatIndex == 0 || GaldaRexDatabase.FloppyBordHatUnlocked(selectedHatIndex);
            bool equipped = ConfigManager.sCurrentFloppyBordHat == selectedHatIndex;

            hatNameText.Text = hatNames[selectedHatIndex];

            if (equipped)
                costText.Text = "Equipped";
            else if (unlocked)
                costText.Text = "Owned";
            else
                costText.Text = GetHatCoinCost(selectedHatIndex) + " floppy coins";
        }

        /// <summary>
        /// Draws the osu! coin total at the top right as a coin icon followed by digit sprites. It
        /// returns early when the count matches the last draw and the icon is still visible, so
        /// once Hide has zeroed the icon the next call lays everything out again. A null coin
        /// object reads as 0.
        /// </summary>
        private void RefreshOsuCoinDisplay()
        {
            int currentOsuCoins = osu.GameBase.Coins?.Count ?? 0;
            if (displayedOsuCoins == currentOsuCoins && osuCoinSprite.CurrentAlpha > 0f)
                return;

            displayedOsuCoins = currentOsuCoins;
            string coinText = displayedOsuCoins.ToString();

            float digitScale = FloppyBord.DisplayScale * 0.9f;
            float iconScale = FloppyBord.DisplayScale * 0.6f;
            float stackSpacing = digitScale;
            float iconSpacing = 4f * FloppyBord.DisplayScale;

            // Grows the pool to the number of digits needed; new sprites start hidden, and only
            // the placement loop below shows them.
            while (osuCoinDigitSprites.Count < coinText.Length)
            {
                pSprite sprite = new pSprite(osuDigitTextures[0], FieldTypes.Native, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0.64f, true, Color.White);
                sprite.CurrentAlpha = 0f;
                FloppyBord.SpriteManager.Add(sprite);
                osuCoinDigitSprites.Add(sprite);
            }

            // Measures the string first so the group can be right-aligned. Example: "340" gives
            // the three scaled texture widths plus two gaps of digitScale, and digitHeight becomes
            // the tallest scaled glyph.
            float digitsWidth = 0f;
            float digitHeight = 0f;
            for (int i = 0; i < coinText.Length; i++)
            {
                pTexture digitTexture;
                // Subtracting '0' turns a digit character into its index in osuDigitTextures, and
                // '-' uses the minus texture instead.
                if (coinText[i] == '-')
                    digitTexture = osuMinusTexture;
                else
                    digitTexture = osuDigitTextures[coinText[i] - '0'];
                digitsWidth += digitTexture.Width * digitScale;
                digitHeight = Math.Max(digitHeight, digitTexture.Height * digitScale);
                if (i < coinText.Length - 1)
                    digitsWidth += stackSpacing;
            }

            float iconWidth = osuCoinSprite.Texture.Width * iconScale;
            float iconHeight = osuCoinSprite.Texture.Height * iconScale;
            float totalWidth = iconWidth + iconSpacing + digitsWidth;
            // The right edge of the group sits 8 scaled pixels in from WindowWidth, so the icon
            // starts totalWidth to the left of that point.
            float iconX = osu.GameBase.WindowWidth - 8f * FloppyBord.DisplayScale - totalWidth;
            float iconY = 38f * FloppyBord.DisplayScale;

            osuCoinSprite.CurrentScale = iconScale;
            osuCoinSprite.CurrentPosition = new Vector2(iconX, iconY);
            osuCoinSprite.CurrentAlpha = 1f;

            float digitX = iconX + iconWidth + iconSpacing;
            // Centres the digits vertically against the icon's height.
            float digitY = iconY + (iconHeight - digitHeight) / 2f;

            for (int i = 0; i < osuCoinDigitSprites.Count; i++)
            {
                pSprite sprite = osuCoinDigitSprites[i];
                // Pool sprites beyond the current length are hidden; for example, going from 1000
                // to 999 hides the fourth sprite.
                if (i >= coinText.Length)
                {
                    sprite.CurrentAlpha = 0f;
                    continue;
                }

                pTexture digitTexture;
                if (coinText[i] == '-')
                    digitTexture = osuMinusTexture;
                else
                    digitTexture = osuDigitTextures[coinText[i] - '0'];
                sprite.Texture = digitTexture;
                sprite.CurrentScale = digitScale;
                sprite.CurrentPosition = new Vector2(digitX, digitY);
                sprite.CurrentAlpha = 1f;
                digitX += digitTexture.Width * digitScale + stackSpacing;
            }
        }

        /// <summary>
        /// Returns the osu! coins above the 100 reserve and never less than 0: 130 coins give 30
        /// usable, and 80 coins give 0.
        /// </summary>
        private int GetUsableOsuCoins()
        {
            if (osu.GameBase.Coins == null)
                return 0;

            return Math.Max(0, osu.GameBase.Coins.Count - OsuCoinReserve);
        }

        /// <summary>
        /// An index outside exchangeOptions counts as unaffordable.
        /// </summary>
        private bool CanAffordExchangeOption(int index)
        {
            if (index < 0 || index >= exchangeOptions.Length)
                return false;

            return GetUsableOsuCoins() >= exchangeOptions[index].OsuCost;
        }

        /// <summary>
        /// Hat 0 and any index outside the price table cost 0.
        /// </summary>
        private int GetHatCoinCost(int hatIndex)
        {
            if (hatIndex < 1 || hatIndex >= hatCoinCosts.Length)
                return 0;

            return hatCoinCosts[hatIndex];
        }

        /// <summary>
        /// Switches mouse clicks on or off for the store controls behind the popup. The action
        /// button only becomes clickable while it is visible, and Retry only when retry is allowed.
        /// Turning clicks on does not bring back the equipped/unaffordable rule; the RefreshButtons
        /// call in CloseExchangePopup right after reapplies it.
        /// </summary>
        private void SetStoreButtonsInteractive(bool interactive)
        {
            leftArrowSprite.IsClickable = interactive;
            rightArrowSprite.IsClickable = interactive;
            actionButtonSprite.IsClickable = interactive && actionButtonSprite.CurrentAlpha > 0f;
            menuButtonSprite.IsClickable = interactive;
            retryButtonSprite.IsClickable = interactive && allowRetry;
            exchangeButtonSprite.IsClickable = interactive;
        }

        /// <summary>
        /// Opens the popup on the largest option the usable balance covers, or on the first option
        /// when none is affordable. Example: 380 osu! coins leave 280 usable, so the 250 option
        /// (index 2) is preselected.
        /// </summary>
        private void OpenExchangePopup()
        {
            FloppyBord.ResetAllJoyRepeat();
            exchangePopupOpen = true;
            // Store sprites stop taking clicks while the popup is up; the popup sprites handle
            // their own.
            SetStoreButtonsInteractive(false);
            selectedExchangePopupRow = 0;
            selectedExchangePopupButton = 0;
            selectedExchangeIndex = 0;

            for (int i = exchangeOptions.Length - 1; i >= 0; i--)
            {
                if (CanAffordExchangeOption(i))
                {
                    selectedExchangeIndex = i;
                    break;
                }
            }

            RefreshExchangePopup();
        }

        /// <summary>
        /// Hides the popup and turns store clicks back on. It always sets
        /// suppressConfirmUntilRelease, and it moves store focus to the Exchange button only if the
        /// popup was actually open.
        /// </summary>
        private void CloseExchangePopup()
        {
            FloppyBord.ResetAllJoyRepeat();
            bool wasOpen = exchangePopupOpen;
            exchangePopupOpen = false;
            suppressConfirmUntilRelease = true;
            SetStoreButtonsInteractive(true);
            exchangePanelSprite.CurrentAlpha = 0f;
            exchangeLeftArrowSprite.CurrentAlpha = 0f;
            exchangeRightArrowSprite.CurrentAlpha = 0f;
            exchangeBackButtonSprite.CurrentAlpha = 0f;
            exchangeConfirmButtonSprite.CurrentAlpha = 0f;
            exchangePopupTitleText.CurrentAlpha = 0f;
            exchangePopupAmountText.CurrentAlpha = 0f;
            exchangePopupBonusText.CurrentAlpha = 0f;
            exchangePopupUsableText.CurrentAlpha = 0f;
            RefreshButtons();
            if (wasOpen)
                SetControllerPosition(StoreControllerPosition.Exchange);
        }

        /// <summary>
        /// Shows the popup and rewrites its texts, button states and focus scaling from
        /// selectedExchangeIndex and the row and button fields; every popup action calls it after
        /// changing those. The bonus is the gain minus half the cost, and it is shown only when
        /// positive: 100 for 55 gives +5, while 50 for 25 shows no bonus line.
        /// </summary>
        private void RefreshExchangePopup()
        {
            ExchangeOption selected = exchangeOptions[selectedExchangeIndex];
            int usableOsuCoins = GetUsableOsuCoins();

            exchangePanelSprite.CurrentAlpha = 1f;
            exchangeLeftArrowSprite.CurrentAlpha = 1f;
            exchangeRightArrowSprite.CurrentAlpha = 1f;
            exchangeBackButtonSprite.CurrentAlpha = 1f;
            exchangeConfirmButtonSprite.CurrentAlpha = 1f;
            exchangePopupTitleText.CurrentAlpha = 1f;
            exchangePopupAmountText.CurrentAlpha = 1f;
            exchangePopupBonusText.CurrentAlpha = 1f;
            exchangePopupUsableText.CurrentAlpha = 1f;
            exchangePopupAmountText.Text = selected.OsuCost + " osu! coins -> " + selected.FloppyGain + " floppy coins";
            // The reserve in this text is the literal 100, so it has to change together with
            // OsuCoinReserve.
            exchangePopupUsableText.Text = usableOsuCoins + " usable (100 reserved)";

            int fairValue = selected.OsuCost / 2;
            int bonus = selected.FloppyGain - fairValue;
            exchangePopupBonusText.Text = bonus > 0 ? "+" + bonus + " bonus" : "";

            Color disabledColour = new Color(180, 180, 180);
            bool canAfford = CanAffordExchangeOption(selectedExchangeIndex);

            // Convert is clickable and white only when the option is affordable; otherwise it is
            // grey and ignores clicks.
            exchangeConfirmButtonSprite.IsClickable = canAfford;
            exchangeConfirmButtonSprite.StartColour = canAfford ? Color.White : disabledColour;
            exchangeBackButtonSprite.IsClickable = true;
            exchangeBackButtonSprite.StartColour = Color.White;
            // The arrows turn grey while focus is on the button row (row 1).
            exchangeLeftArrowSprite.StartColour = selectedExchangePopupRow == 0 ? Color.White : disabledColour;
            exchangeRightArrowSprite.StartColour = selectedExchangePopupRow == 0 ? Color.White : disabledColour;
            exchangeBackButtonSprite.IsClickable = true;
            exchangeConfirmButtonSprite.StartColour = canAfford ? Color.White : disabledColour;

            // The focused popup control is drawn 5% larger: both arrows on row 0, otherwise the
            // one chosen button on row 1.
            float normalScale = FloppyBord.DisplayScale;
            float focusedScale = FloppyBord.DisplayScale * 1.05f;
            exchangeLeftArrowSprite.CurrentScale = selectedExchangePopupRow == 0 ? focusedScale : normalScale;
            exchangeRightArrowSprite.CurrentScale = selectedExchangePopupRow == 0 ? focusedScale : normalScale;
            exchangeBackButtonSprite.CurrentScale = selectedExchangePopupRow == 1 && selectedExchangePopupButton == 0 ? focusedScale : normalScale;
            exchangeConfirmButtonSprite.CurrentScale = selectedExchangePopupRow == 1 && selectedExchangePopupButton == 1 ? focusedScale : normalScale;
        }

        /// <summary>
        /// Reads the stored hat. Values outside 0 to 20 become 0, and a non-zero stored hat that is
        /// not unlocked becomes index 1.
        /// </summary>
        private int GetValidatedSelectedHatIndex()
        {
            int current = ConfigManager.sCurrentFloppyBordHat;
            if (current < 0 || current >= hatTextures.Length)
                current = 0;

            if (current != 0 && !GaldaRexDatabase.FloppyBordHatUnlocked(current))
                current = 1;

            return current;
        }

        /// <summary>
        /// Checks the held-down state instead of the new-press checks used elsewhere, and reads
        /// gamepad button 0 from JoystickHandler directly.
        /// </summary>
        private bool IsUiConfirmStillHeld()
        {
            return FloppyBord.KeyDown(Keys.Space)
                || FloppyBord.KeyDown(Keys.Enter)
                || osu.Input.Handlers.JoystickHandler.IsKeyDown(Keys.Button0);
        }

        /// <summary>
        /// A Retry request without allowRetry becomes Menu, so focus never rests on the hidden
        /// button.
        /// </summary>
        private void SetControllerPosition(StoreControllerPosition position)
        {
            if (position == StoreControllerPosition.Retry && !allowRetry)
                position = StoreControllerPosition.Menu;

            controllerPosition = position;
            RefreshControllerFocusVisuals();
        }

        /// <summary>
        /// Focused controls are drawn 5% larger than DisplayScale. Carousel focus enlarges both
        /// arrows and the action button together.
        /// </summary>
        private void RefreshControllerFocusVisuals()
        {
            float normalScale = FloppyBord.DisplayScale;
            float focusedScale = FloppyBord.DisplayScale * 1.05f;

            bool carousel = controllerPosition == StoreControllerPosition.Carousel;
            leftArrowSprite.CurrentScale = carousel ? focusedScale : normalScale;
            rightArrowSprite.CurrentScale = carousel ? focusedScale : normalScale;
            actionButtonSprite.CurrentScale = carousel ? focusedScale : normalScale;

            menuButtonSprite.CurrentScale = controllerPosition == StoreControllerPosition.Menu ? focusedScale : normalScale;
            retryButtonSprite.CurrentScale = controllerPosition == StoreControllerPosition.Retry && allowRetry ? focusedScale : normalScale;
            exchangeButtonSprite.CurrentScale = controllerPosition == StoreControllerPosition.Exchange ? focusedScale : normalScale;
        }

        /// <summary>
        /// An immutable pair holding the osu! coin cost and the floppy coin gain of one exchange
        /// rate.
        /// </summary>
        private struct ExchangeOption
        {
            public readonly int OsuCost;
            public readonly int FloppyGain;

            public ExchangeOption(int osuCost, int floppyGain)
            {
                OsuCost = osuCost;
                FloppyGain = floppyGain;
            }
        }
    }
}
