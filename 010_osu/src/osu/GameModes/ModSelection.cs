/*
 * Builds a dialog of clickable mod icons that mirror the global ModManager.ModStatus bit flags,
 * with a text line above them showing the resulting score multiplier. The constructor lays the
 * icons out in rows by advancing currentVerticalSpace, attaches one shared click handler to every
 * icon, then calls SetMods so each icon's look matches the flags already set. A click flips that
 * icon's flag and clears the flag of its exclusive partner (NoFail with SuddenDeath, Easy with
 * HardRock). It then refreshes the multiplier text and colour. The handlers read each icon's Mods
 * flag back from its Tag.
 */
using System;
using osu.Graphics.UserInterface;
using osu.Graphics.Sprites;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using osu.GameplayElements.Scoring;
using osu_common;

namespace osu.GameModes
{
    class ModSelection : pDialog
    {
        pSprite modDoubleTime;
        pSprite modEasy;
        pSprite modHardRock;
        pSprite modHidden;
        /// <summary>
        /// Created as a pText so UpdateMultiplier can set its Text.
        /// </summary>
        pSprite modMultiplier;
        pSprite modNoFail;
        pSprite modNoVideo;
        pSprite modRelax;
        pSprite modSuddenDeath;

        public ModSelection()
            : base("Mods provide different ways to enjoy gameplay.  Some have an affect on the score you can achieve during ranked play.  Others are just for fun.")
        {
            // Rows are 60 apart on three fixed x columns, and a row need not fill every column:
            // the first row uses only the first and third.
            const int modButtonYSpacing = 60;

            const int modFirstColumn = 238;
            const int modSecondColumn = 323;
            const int modThirdColumn = 408;

            Transformation hoverTransformation = new Transformation(TransformationType.Scale, 1f, 1.2f, 0, 120);

            // The multiplier text is centred at x 320. currentVerticalSpace then moves down by its
            // measured height plus 35, so the first icon row sits below it.
            modMultiplier = new pText("", 30, new Vector2(320, currentVerticalSpace - 20), Vector2.Zero, 0.94F, true, Color.White, true);
            SpriteCollection.Add(modMultiplier);
            modMultiplier.OriginType = OriginTypes.Centre;
            currentVerticalSpace += modMultiplier.MeasureText().Y + 35;

            // Icons start as Color.TransparentWhite, with zero alpha, so they stay invisible until
            // SetMods fades them in.
            modNoVideo = new pSprite(GameBase.content.Load<Texture2D>(@"selection-mod-novideo"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game, new Vector2(modFirstColumn, currentVerticalSpace), 0.94F, true, Color.TransparentWhite, Mods.NoVideo);
            modNoVideo.OnClick += modIcon_OnClick;
            modNoVideo.ToolTip = "A handy mod to disable video temporarily when required.";
            modNoVideo.IsClickable = true;
            modNoVideo.HoverEffect = hoverTransformation;
            SpriteCollection.Add(modNoVideo);

            modRelax = new pSprite(GameBase.content.Load<Texture2D>(@"selection-mod-relax"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game, new Vector2(modThirdColumn, currentVerticalSpace), 0.94F, true, Color.TransparentWhite, Mods.Relax);
            modRelax.OnClick += modIcon_OnClick;
            modRelax.ToolTip = "No clicking allowed.  Take a nice break." +
                    "\n***THIS IS AN UNRANKED MODE***";
            modRelax.IsClickable = true;
            modRelax.HoverEffect = hoverTransformation;
            SpriteCollection.Add(modRelax);

            // Moving to the next row before placing DoubleTime and Hidden.
            currentVerticalSpace += modButtonYSpacing;

            modDoubleTime = new pSprite(GameBase.content.Load<Texture2D>(@"selection-mod-doubletime"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game, new Vector2(modThirdColumn, currentVerticalSpace), 0.94F, true, Color.TransparentWhite, Mods.DoubleTime);
            modDoubleTime.OnClick += modIcon_OnClick;
            modDoubleTime.ToolTip = "Zoooooooooom";
            modDoubleTime.IsClickable = true;
            modDoubleTime.HoverEffect = hoverTransformation;
            SpriteCollection.Add(modDoubleTime);

            modHidden = new pSprite(GameBase.content.Load<Texture2D>(@"selection-mod-hidden"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game, new Vector2(modSecondColumn, currentVerticalSpace), 0.94F, true, Color.TransparentWhite, Mods.Hidden);
            modHidden.OnClick += modIcon_OnClick;
            modHidden.ToolTip = "Play with no approach circles and fading notes for a slight" +
                                    "\nscore advantage.";
            modHidden.IsClickable = true;
            modHidden.HoverEffect = hoverTransformation;
            SpriteCollection.Add(modHidden);

            currentVerticalSpace += modButtonYSpacing;

            modEasy = new pSprite(GameBase.content.Load<Texture2D>(@"selection-mod-easy"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game, new Vector2(modFirstColumn, currentVerticalSpace), 0.94F, true, Color.TransparentWhite, Mods.Easy);
            modEasy.OnClick += modIcon_OnClick;
            modEasy.ToolTip = "Reduces overall difficulty - larger circles, more forgiving" +
                                    "\nHP drain, less accuracy required.";
            modEasy.IsClickable = true;
            modEasy.HoverEffect = hoverTransformation;
            SpriteCollection.Add(modEasy);

            modHardRock = new pSprite(GameBase.content.Load<Texture2D>(@"selection-mod-hardrock"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game, new Vector2(modThirdColumn, currentVerticalSpace), 0.94F, true, Color.TransparentWhite, Mods.HardRock);
            modHardRock.OnClick += modIcon_OnClick;
            modHardRock.ToolTip = "Everything just got a bit harder..";
            modHardRock.IsClickable = true;
            modHardRock.HoverEffect = hoverTransformation;
            SpriteCollection.Add(modHardRock);

            currentVerticalSpace += modButtonYSpacing;

            modNoFail = new pSprite(GameBase.content.Load<Texture2D>(@"selection-mod-nofail"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game, new Vector2(modFirstColumn, currentVerticalSpace), 0.94F, true, Color.TransparentWhite, Mods.NoFail);
            modNoFail.OnClick += modIcon_OnClick;
            modNoFail.IsClickable = true;
            modNoFail.ToolTip = @"You can't fail.  No matter what.";
            modNoFail.HoverEffect = hoverTransformation;
            SpriteCollection.Add(modNoFail);

            modSuddenDeath = new pSprite(GameBase.content.Load<Texture2D>(@"selection-mod-suddendeath"), FieldTypes.Window, OriginTypes.Centre, ClockTypes.Game, new Vector2(modThirdColumn, currentVerticalSpace), 0.94F, true, Color.TransparentWhite, Mods.SuddenDeath);
            modSuddenDeath.OnClick += modIcon_OnClick;
            modSuddenDeath.ToolTip = "Miss a note and fail.";
            modSuddenDeath.IsClickable = true;
            modSuddenDeath.HoverEffect = hoverTransformation;
            SpriteCollection.Add(modSuddenDeath);

            currentVerticalSpace += modButtonYSpacing;

            // The Close option is added after the last row advance, so it lands below the icon
            // grid.
            AddOption("Close", Color.LimeGreen, closeWindow);

            LoadSprites();

            // SetMods runs last, once every icon exists, because it reads each icon's current
            // colour and scale.
            SetMods();
        }

        private void closeWindow(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Syncs all eight icons to the current flags without changing any flag, then updates the
        /// multiplier line.
        /// </summary>
        private void SetMods()
        {
            UpdateModIconStatus(modNoFail, ModManager.CheckActive(ModManager.ModStatus, Mods.NoFail));
            UpdateModIconStatus(modEasy, ModManager.CheckActive(ModManager.ModStatus, Mods.Easy));
            UpdateModIconStatus(modNoVideo, ModManager.CheckActive(ModManager.ModStatus, Mods.NoVideo));
            UpdateModIconStatus(modHidden, ModManager.CheckActive(ModManager.ModStatus, Mods.Hidden));
            UpdateModIconStatus(modSuddenDeath, ModManager.CheckActive(ModManager.ModStatus, Mods.SuddenDeath));
            UpdateModIconStatus(modDoubleTime, ModManager.CheckActive(ModManager.ModStatus, Mods.DoubleTime));
            UpdateModIconStatus(modHardRock, ModManager.CheckActive(ModManager.ModStatus, Mods.HardRock));
            UpdateModIconStatus(modRelax, ModManager.CheckActive(ModManager.ModStatus, Mods.Relax));

            UpdateMultiplier();
        }

        /// <summary>
        /// Animates an icon to its on or off look. An active icon fades to alpha 1, grows to scale
        /// 1.5 and loses its hover effect. An inactive icon fades to 0.7, shrinks to scale 1 and
        /// gets a 0.6 to 0.8 fade on hover.
        /// </summary>
        private static void UpdateModIconStatus(pSprite modButton, bool status)
        {
            // Clearing pending transformations keeps an earlier toggle's animation from competing
            // with the new one.
            modButton.Transformations.Clear();

            // Starting from the current alpha avoids a jump when the icon is toggled mid-fade. For
            // example, a newly created icon at alpha 0 switched on fades from 0 to 1 over 200
            // units of GameBase.Time.
            Transformation fadeTransformation = new Transformation(TransformationType.Fade, modButton.CurrentColour.A / 255f, status ? 1f : 0.7f, GameBase.Time, GameBase.Time + 200);
            modButton.Transformations.Add(fadeTransformation);

            // The scale animation also starts from the current value, so a quick second click
            // reverses smoothly from wherever the icon is.
            float currentScale = modButton.CurrentScale;

            if (status)
            {
                Transformation scaleTransformationUp = new Transformation(TransformationType.Scale, currentScale, 1.5f, GameBase.Time, GameBase.Time + 120);
                scaleTransformationUp.Easing = EasingTypes.In;
                modButton.Transformations.Add(scaleTransformationUp);

                modButton.HoverEffect = null;
            }
            else
            {
                Transformation scaleTransformationDown =
                    new Transformation(TransformationType.Scale, currentScale, 1f, GameBase.Time, GameBase.Time + 120);
                scaleTransformationDown.Easing = EasingTypes.Out;
                modButton.Transformations.Add(scaleTransformationDown);

                modButton.HoverEffect = new Transformation(TransformationType.Fade, 0.6f, 0.8f, 0, 80);
            }
        }

        /// <summary>
        /// XOR flips only this icon's bit and leaves the others alone. The on/off state is then
        /// read back from the flags: with NoFail and Hidden set, clicking Hidden clears it and
        /// passes false.
        /// </summary>
        private void ToggleMod(pSprite modIcon)
        {
            ModManager.ModStatus ^= (Mods)modIcon.Tag;

            UpdateModIconStatus(modIcon, ((ModManager.ModStatus & (Mods)modIcon.Tag) > 0));
        }

        /// <summary>
        /// The multiplier is printed with two decimals, so 0.5 shows as "Score Multiplier: 0.50x".
        /// The text fades to green-yellow above 1, orange-red below 1, and white at exactly 1.
        /// </summary>
        private void UpdateMultiplier()
        {
            double m = ModManager.ScoreMultiplier(ModManager.ModStatus);
            modMultiplier.Text = String.Format("Score Multiplier: {0:0.00}x", m);

            if (m > 1)
                modMultiplier.FadeColour(Color.GreenYellow, 400);
            else if (m < 1)
                modMultiplier.FadeColour(Color.OrangeRed, 400);
            else
                modMultiplier.FadeColour(Color.White, 400);
        }

        /// <summary>
        /// ANDing with the complement clears the bit whether or not it was set, so calling this on
        /// a mod that is already off leaves the flags unchanged. It still replays the fade and
        /// shrink to the inactive look.
        /// </summary>
        private static void DisableMod(pSprite modIcon)
        {
            ModManager.ModStatus &= ~(Mods)modIcon.Tag;

            UpdateModIconStatus(modIcon, ((ModManager.ModStatus & (Mods)modIcon.Tag) > 0));
        }

        private void modIcon_OnClick(object sender, EventArgs e)
        {
            // The sender is the clicked icon sprite, since only mod icons subscribe to this
            // handler.
            pSprite modIcon = (pSprite)sender;

            // The toggle runs before the partner is cleared, so the partner check sees the clicked
            // mod's new state.
            ToggleMod(modIcon);

            // Only these four mods have an exclusive partner; any other mod falls through with
            // just its own toggle. The partner is cleared even when the click turned the mod off,
            // which has no effect on the flags if the partner was already off.
            switch ((Mods)modIcon.Tag)
            {
                case Mods.NoFail:
                    DisableMod(modSuddenDeath);
                    break;
                case Mods.Easy:
                    DisableMod(modHardRock);
                    break;
                case Mods.HardRock:
                    DisableMod(modEasy);
                    break;
                case Mods.SuddenDeath:
                    DisableMod(modNoFail);
                    break;
            }

            // The multiplier is recomputed only after both the toggle and any partner clearing, so
            // it reflects the final set of flags.
            UpdateMultiplier();
        }
    }
}
