/*
 * Simulates and draws the player's bird. Gravity advances a world-space position and velocity, and
 * four layered sprites (tinted body, beak, wing-frame overlay and optional hat) are placed at the
 * matching screen point with one shared rotation. Separate per-frame methods drive the title
 * screen, the ready pause, live play and the death fall. RefreshAppearance fills the overlay frame
 * set and must run before any animation step; Reset calls it, and the constructor calls Reset.
 * Each state change ends in ApplyVisualState, which copies the shared fields onto the sprites.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu;
using osu.Audio;
using osu.Configuration;
using osu.GameModes.Play.Rulesets.GaldaRexClicker;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Helpers;
using ColourHelper = GeckoEngine.Helpers.ColourHelper;

namespace FloppyBord
{
    /// <summary>
    /// Position is the bird's centre in world units; the screen point comes only from
    /// FloppyBord.WorldToScreen inside ApplyVisualState.
    /// </summary>
    internal class FloppyBordPlayer
    {
        /// <summary>
        /// Physics constants in world units per second; positive Y is downward, so the flap
        /// velocity is negative and gravity adds to Velocity.Y.
        /// </summary>
        private const float gravity = 1000f;
        private const float flapVelocity = -275f;
        /// <summary>
        /// Terminal speed: each physics step clamps Velocity.Y to this after adding gravity, so a
        /// fall never exceeds 400 per second.
        /// </summary>
        private const float maxFallSpeed = 400f;
        /// <summary>
        /// Seconds each wing frame stays up, so the four-step cycle in UpdateAnimation lasts 0.2 s.
        /// </summary>
        private const float frameDuration = 0.05f;

        /// <summary>
        /// Rotation limits shared by every sprite: the nose-up angle set on each flap, and the
        /// nose-down angle reached when falling fast or landed.
        /// </summary>
        private const float maxUpRotation = -0.43633232f;
        private const float maxDownRotation = 1.308997f;
        /// <summary>
        /// Downward speed below which the target rotation stays nose-up; UpdateRotation blends
        /// toward nose-down over the next 300 units of speed.
        /// </summary>
        private const float fallRotationStart = 100f;
        /// <summary>
        /// Fraction of the gap to the target rotation closed per second, multiplied by dt in each
        /// Lerp.
        /// </summary>
        private const float rotationLerpSpeed = 8f;

        /// <summary>
        /// Colour prefixes for the pre-drawn whole-bird textures used in Classic mode.
        /// </summary>
        private readonly string[] classicBirdColors = new string[] { "yellow", "red", "blue" };

        /// <summary>
        /// Title-screen timers: the bob phase in seconds, and the time left before another
        /// automatic flap is allowed.
        /// </summary>
        private float titleBobTime;
        private float titleFlapCooldown;

        public Vector2 Position;
        public Vector2 Velocity;

        private pTexture bodyTexture;
        private pTexture beakTexture;
        private pTexture[] randomOverlayTextures;
        /// <summary>
        /// The three wing frames (down, mid, up) the overlay cycles through; points either at a
        /// Classic colour set or at randomOverlayTextures, and is null until RefreshAppearance
        /// first runs.
        /// </summary>
        private pTexture[] currentAnimationTextures;
        private pTexture[] hatTextures;

        private pSprite bodySprite;
        private pSprite beakSprite;
        private pSprite overlaySprite;
        private pSprite hatSprite;

        private string currentBirdColor;
        /// <summary>
        /// Index 0–3 into the wing cycle; frame 3 shows the mid frame again, giving down, mid, up,
        /// mid.
        /// </summary>
        private int animationFrame;
        private float animationTime;
        private bool dead;

        private float rotation;
        /// <summary>
        /// When set, overrides the configured hat without checking unlock state or writing the
        /// config.
        /// </summary>
        private int? previewHatIndex = null;

        /// <summary>
        /// Body and beak tints are kept between calls, because only Rainbow mode recomputes them
        /// inside ApplyVisualState.
        /// </summary>
        private Color currentBodyColour = Color.White;
        private Color currentBeakColour = Color.White;

        public FloppyBordPlayer()
        {
            // Loads all textures once, creates the four sprites layered at increasing depths from
            // 0.53 to 0.545, registers them with the shared sprite manager, then calls Reset to
            // pick an appearance and starting position.
            bodyTexture = SkinManager.Load("floppybord-normalbird-body");
            beakTexture = SkinManager.Load("floppybord-normalbird-beak");
            randomOverlayTextures = new pTexture[]
            {
                SkinManager.Load("floppybord-normalbird-overlay-downflap"),
                SkinManager.Load("floppybord-normalbird-overlay-midflap"),
                SkinManager.Load("floppybord-normalbird-overlay-upflap")
            };

            // index 0 is a placeholder for "no hat"
            hatTextures = new pTexture[]
            {
                null,
                SkinManager.Load("floppybord-hat-1"),
                SkinManager.Load("floppybord-hat-2"),
                SkinManager.Load("floppybord-hat-3"),
                SkinManager.Load("floppybord-hat-4"),
                SkinManager.Load("floppybord-hat-5"),
                SkinManager.Load("floppybord-hat-6"),
                SkinManager.Load("floppybord-hat-7"),
                SkinManager.Load("floppybord-hat-8"),
                SkinManager.Load("floppybord-hat-9"),
                SkinManager.Load("floppybord-hat-10"),
                SkinManager.Load("floppybord-hat-11"),
                SkinManager.Load("floppybord-hat-12"),
                SkinManager.Load("floppybord-hat-13"),
                SkinManager.Load("floppybord-hat-14"),
                SkinManager.Load("floppybord-hat-15"),
                SkinManager.Load("floppybord-hat-16"),
                SkinManager.Load("floppybord-hat-17"),
                SkinManager.Load("floppybord-hat-18"),
                SkinManager.Load("floppybord-hat-19"),
                SkinManager.Load("floppybord-hat-20")
            };

            // Body and beak start invisible; the chosen colour mode decides whether they are
            // shown.
            bodySprite = new pSprite(
                bodyTexture,
                FieldTypes.Native,
                OriginTypes.Custom,
                ClockTypes.Game,
                Vector2.Zero,
                0.53f,
                true,
                Color.White)
            {
                OriginPosition = new Vector2(bodyTexture.Width / 2f, bodyTexture.Height / 2f),
                CurrentAlpha = 0f
            };

            beakSprite = new pSprite(
                beakTexture,
                FieldTypes.Native,
                OriginTypes.Custom,
                ClockTypes.Game,
                Vector2.Zero,
                0.535f,
                true,
                Color.White)
            {
                OriginPosition = new Vector2(beakTexture.Width / 2f, beakTexture.Height / 2f),
                CurrentAlpha = 0f
            };

            // Each origin is set to its texture's centre so that rotation pivots around Position.
            overlaySprite = new pSprite(
                randomOverlayTextures[1],
                FieldTypes.Native,
                OriginTypes.Custom,
                ClockTypes.Game,
                Vector2.Zero,
                0.54f,
                true,
                Color.White)
            {
                OriginPosition = new Vector2(randomOverlayTextures[1].Width / 2f, randomOverlayTextures[1].Height / 2f),
                CurrentAlpha = 1f
            };

            // The hat sprite starts hidden with an overlay texture; RefreshDisplayedHat swaps in a
            // hat texture before it is shown.
            hatSprite = new pSprite(
                randomOverlayTextures[1],
                FieldTypes.Native,
                OriginTypes.Custom,
                ClockTypes.Game,
                Vector2.Zero,
                0.545f,
                true,
                Color.White)
            {
                OriginPosition = new Vector2(randomOverlayTextures[1].Width / 2f, randomOverlayTextures[1].Height / 2f),
                CurrentAlpha = 0f
            };

            FloppyBord.SpriteManager.Add(bodySprite);
            FloppyBord.SpriteManager.Add(beakSprite);
            FloppyBord.SpriteManager.Add(overlaySprite);
            FloppyBord.SpriteManager.Add(hatSprite);

            // Reset must come after the sprites exist, since RefreshAppearance writes to them.
            Reset();
        }

        /// <summary>
        /// Width and Height follow the overlay's current texture, so they can change with the wing
        /// frame and the colour mode.
        /// </summary>
        public int Width
        {
            get { return overlaySprite.Texture.Width; }
        }

        public int Height
        {
            get { return overlaySprite.Texture.Height; }
        }

        /// <summary>
        /// Collision rectangle in world units, centred on Position and sized by the unscaled
        /// overlay texture; the fractional edges are truncated to int.
        /// </summary>
        public Rectangle BoundingBox
        {
            get
            {
                return new Rectangle(
                    (int)(Position.X - Width / 2f),
                    (int)(Position.Y - Height / 2f),
                    Width,
                    Height
                );
            }
        }

        /// <summary>
        /// Places the bird still and level at the given title position, keeping the appearance
        /// already chosen.
        /// </summary>
        public void StartTitle(Vector2 position)
        {
            dead = false;
            titleBobTime = 0;
            titleFlapCooldown = 0;

            Position = position;
            Velocity = Vector2.Zero;
            animationFrame = 1;
            animationTime = 0;
            rotation = 0;

            ApplyVisualState();
        }

        /// <summary>
        /// One title-screen frame: the bird falls under gravity and flaps itself whenever it sinks
        /// more than 12 units below a point bobbing ±8 around targetY, so it hovers without any
        /// input.
        /// </summary>
        public void UpdateTitle(float targetY)
        {
            // Frame time in seconds from the game clock; for example, 16 ms gives 0.016.
            float dt = (float)(GameBase.ElapsedMilliseconds / 1000d);
            titleBobTime += dt;
            titleFlapCooldown -= dt;

            UpdateAnimation(dt);

            // sin(t·4) repeats about every 1.57 s, so the hover point rises and falls at that
            // rate.
            float wantedY = targetY + (float)Math.Sin(titleBobTime * 4f) * 8f;

            // Flaps only if the bird is far enough below, is not already rising faster than 120
            // per second, and at least 0.14 s have passed since the last automatic flap; this way
            // one dip triggers one flap, not one per frame.
            if (Position.Y > wantedY + 12f && Velocity.Y > -120f && titleFlapCooldown <= 0f)
            {
                DoFlap(false);
                titleFlapCooldown = 0.14f;
            }

            Velocity.Y += gravity * dt;

            if (Velocity.Y > maxFallSpeed)
                Velocity.Y = maxFallSpeed;

            Position += Velocity * dt;

            UpdateRotation(dt);
            ApplyVisualState();
        }

        /// <summary>
        /// Shared flap: sets the upward speed and snaps rotation fully nose-up; ignored once dead.
        /// </summary>
        private void DoFlap(bool playSound)
        {
            if (dead)
                return;

            Velocity.Y = flapVelocity;
            rotation = maxUpRotation;

            // Player flaps play at the default volume; title flaps pass 75% of the universal
            // volume so they sound quieter.
            if (playSound)
                AudioEngine.PlaySample("floppybord-wing");
            else
                AudioEngine.PlaySample("floppybord-wing", (int)(AudioEngine.VolumeUniversal * 0.75f));
        }

        public void Flap()
        {
            DoFlap(true);
        }

        /// <summary>
        /// Polls the flap input once; meant to be called once per gameplay frame.
        /// </summary>
        public void HandleInput()
        {
            if (FloppyBord.FlapPressed())
                Flap();
        }

        /// <summary>
        /// Stops Update and further flaps, and cancels any upward speed so the fall starts from
        /// rest or already moving down; UpdateDeath then drives the fall.
        /// </summary>
        public void BeginDeath()
        {
            dead = true;

            if (Velocity.Y < 0f)
                Velocity.Y = 0f;
        }

        /// <summary>
        /// Snaps the bird's bottom edge onto floorY (its centre sits half a height above) and
        /// freezes it nose-down.
        /// </summary>
        public void LandOn(float floorY)
        {
            Position.Y = floorY - Height / 2f;
            Velocity = Vector2.Zero;
            rotation = maxDownRotation;
            ApplyVisualState();
        }

        /// <summary>
        /// Live-play frame: animate, apply gravity, clamp, move, then rotate and push to the
        /// sprites; does nothing after BeginDeath.
        /// </summary>
        public void Update()
        {
            if (dead)
                return;

            float dt = (float)(GameBase.ElapsedMilliseconds / 1000d);
            UpdateAnimation(dt);

            Velocity.Y += gravity * dt;

            if (Velocity.Y > maxFallSpeed)
                Velocity.Y = maxFallSpeed;

            Position += Velocity * dt;

            // Ceiling at world Y −100: the bird can rise that far above the top, then stops
            // climbing.
            if (Position.Y < -100)
            {
                Position.Y = -100;
                if (Velocity.Y < 0)
                    Velocity.Y = 0;
            }

            UpdateRotation(dt);
            ApplyVisualState();
        }

        /// <summary>
        /// Places the bird's top edge at ceilingY and cancels upward speed while keeping any
        /// downward speed.
        /// </summary>
        public void BumpUnder(float ceilingY)
        {
            Position.Y = ceilingY + Height / 2f;

            if (Velocity.Y < 0)
                Velocity.Y = 0;

            ApplyVisualState();
        }

        /// <summary>
        /// Death fall: the same integration as Update, but it runs while dead and has no ceiling
        /// clamp and no input.
        /// </summary>
        public void UpdateDeath()
        {
            float dt = (float)(GameBase.ElapsedMilliseconds / 1000d);
            UpdateAnimation(dt);

            Velocity.Y += gravity * dt;

            if (Velocity.Y > maxFallSpeed)
                Velocity.Y = maxFallSpeed;

            Position += Velocity * dt;

            UpdateRotation(dt);
            ApplyVisualState();
        }

        /// <summary>
        /// Ready pause: the wings animate and rotation eases toward level, with no gravity and no
        /// movement.
        /// </summary>
        public void UpdateReady()
        {
            float dt = (float)(GameBase.ElapsedMilliseconds / 1000d);

            UpdateAnimation(dt);
            rotation = OsuMathHelper.Lerp(rotation, 0f, rotationLerpSpeed * dt);
            ApplyVisualState();
        }

        /// <summary>
        /// Advances the wing cycle by whole frames. With dt 0.12 the loop steps twice and carries
        /// 0.02 s into the next call, so slow frames do not slow the flapping.
        /// </summary>
        private void UpdateAnimation(float dt)
        {
            animationTime += dt;

            while (animationTime >= frameDuration)
            {
                animationTime -= frameDuration;
                animationFrame++;

                if (animationFrame >= 4)
                    animationFrame = 0;
            }

            // Relies on currentAnimationTextures having been filled by RefreshAppearance.
            switch (animationFrame)
            {
                case 0:
                    overlaySprite.Texture = currentAnimationTextures[0];
                    break;
                case 1:
                    overlaySprite.Texture = currentAnimationTextures[1];
                    break;
                case 2:
                    overlaySprite.Texture = currentAnimationTextures[2];
                    break;
                default:
                    overlaySprite.Texture = currentAnimationTextures[1];
                    break;
            }

            // Re-centres the origin because the frame textures may differ in size.
            overlaySprite.OriginPosition = new Vector2(overlaySprite.Texture.Width / 2f, overlaySprite.Texture.Height / 2f);
        }

        private void UpdateRotation(float dt)
        {
            float targetRotation;

            if (Velocity.Y < fallRotationStart)
            {
                targetRotation = maxUpRotation;
            }
            else
            {
                // Example: Velocity.Y 250 gives (250 − 100) / 300 = 0.5, a target midway between
                // the limits of about 0.436; at 400 the clamp makes it the full nose-down angle.
                float normalised = (Velocity.Y - fallRotationStart) / 300f;

                if (normalised < 0f)
                    normalised = 0f;
                else if (normalised > 1f)
                    normalised = 1f;

                targetRotation = OsuMathHelper.Lerp(maxUpRotation, maxDownRotation, normalised);
            }

            // The Lerp factor is 8·dt, for example 0.128 at 16 ms, so rotation moves roughly an
            // eighth of the way to the target each frame.
            rotation = OsuMathHelper.Lerp(rotation, targetRotation, rotationLerpSpeed * dt);
        }

        /// <summary>
        /// Copies Position, rotation and colours onto all sprites at the shared display scale. In
        /// Rainbow mode the colours are re-sampled from the clock on each call, which makes them
        /// animate. The hat is only placed and shown here; its texture comes from
        /// RefreshDisplayedHat.
        /// </summary>
        private void ApplyVisualState()
        {
            if (ConfigManager.sCurrentFloppyBordColourMode == FloppyBord.BirdColourMode.Rainbow)
            {
                currentBodyColour = GetRainbowBodyColour();
                currentBeakColour = GetRainbowBeakColour();
            }

            Vector2 screenPos = FloppyBord.WorldToScreen(Position);
            float scale = FloppyBord.DisplayScale;

            bodySprite.CurrentPosition = screenPos;
            bodySprite.CurrentScale = scale;
            bodySprite.CurrentRotation = rotation;
            bodySprite.StartColour = currentBodyColour;

            beakSprite.CurrentPosition = screenPos;
            beakSprite.CurrentScale = scale;
            beakSprite.CurrentRotation = rotation;
            beakSprite.StartColour = currentBeakColour;

            overlaySprite.CurrentPosition = screenPos;
            overlaySprite.CurrentScale = scale;
            overlaySprite.CurrentRotation = rotation;
            // The overlay is never tinted and is always visible, since in Classic mode it is the
            // whole bird.
            overlaySprite.StartColour = Color.White;
            overlaySprite.CurrentAlpha = 1f;

            int displayedHatIndex = GetDisplayedHatIndex();

            // Same validity test as in RefreshDisplayedHat; index 0 means no hat.
            if (displayedHatIndex <= 0 || displayedHatIndex >= hatTextures.Length || hatTextures[displayedHatIndex] == null)
            {
                hatSprite.CurrentAlpha = 0f;
                return;
            }

            hatSprite.CurrentPosition = screenPos;
            hatSprite.CurrentScale = scale;
            hatSprite.CurrentRotation = rotation;
            hatSprite.StartColour = Color.White;
            hatSprite.CurrentAlpha = 1f;
        }

        /// <summary>
        /// Picks colours and frame textures for the configured mode, restarts the wing cycle at the
        /// mid frame, updates the hat, and pushes everything to the sprites.
        /// </summary>
        public void RefreshAppearance()
        {
            switch (ConfigManager.sCurrentFloppyBordColourMode)
            {
                case FloppyBord.BirdColourMode.Classic:
                    ChooseRandomClassicBird();
                    break;

                case FloppyBord.BirdColourMode.Random:
                    ChooseRandomColourBird();
                    break;

                case FloppyBord.BirdColourMode.Rainbow:
                    ChooseRainbowBird();
                    break;

                case FloppyBord.BirdColourMode.Custom:
                    ChooseCustomColourBird();
                    break;
            }

            animationFrame = 1;
            animationTime = 0;

            overlaySprite.Texture = currentAnimationTextures[1];
            overlaySprite.OriginPosition = new Vector2(overlaySprite.Texture.Width / 2f, overlaySprite.Texture.Height / 2f);

            RefreshDisplayedHat();
            ApplyVisualState();
        }

        /// <summary>
        /// A preview index takes priority; otherwise the configured hat is validated.
        /// </summary>
        private int GetDisplayedHatIndex()
        {
            if (previewHatIndex.HasValue)
                return previewHatIndex.Value;

            return GetValidatedHatIndex();
        }

        /// <summary>
        /// Shows any hat index temporarily; an out-of-range value hides the hat through
        /// RefreshDisplayedHat.
        /// </summary>
        public void PreviewHat(int hatIndex)
        {
            previewHatIndex = hatIndex;
            RefreshDisplayedHat();
            ApplyVisualState();
        }

        /// <summary>
        /// Drops the preview and goes back to the configured hat.
        /// </summary>
        public void ClearHatPreview()
        {
            previewHatIndex = null;
            RefreshDisplayedHat();
            ApplyVisualState();
        }

        /// <summary>
        /// Sets the hat texture and centred origin for the displayed index, or hides the hat when
        /// the index is 0, out of range or has no texture.
        /// </summary>
        private void RefreshDisplayedHat()
        {
            int displayedHatIndex = GetDisplayedHatIndex();

            if (displayedHatIndex <= 0 || displayedHatIndex >= hatTextures.Length || hatTextures[displayedHatIndex] == null)
            {
                hatSprite.CurrentAlpha = 0f;
                return;
            }

            hatSprite.Texture = hatTextures[displayedHatIndex];
            hatSprite.OriginPosition = new Vector2(hatSprite.Texture.Width / 2f, hatSprite.Texture.Height / 2f);
            hatSprite.StartColour = Color.White;
            hatSprite.CurrentAlpha = 1f;
        }

        /// <summary>
        /// Classic mode uses the full pre-coloured bird frames of a randomly picked colour and
        /// hides the separate body and beak.
        /// </summary>
        private void ChooseRandomClassicBird()
        {
            currentBirdColor = classicBirdColors[RNG.Next(0, classicBirdColors.Length)];
            currentAnimationTextures = new pTexture[]
            {
                SkinManager.Load("floppybord-" + currentBirdColor + "bird-downflap"),
                SkinManager.Load("floppybord-" + currentBirdColor + "bird-midflap"),
                SkinManager.Load("floppybord-" + currentBirdColor + "bird-upflap")
            };

            bodySprite.CurrentAlpha = 0f;
            beakSprite.CurrentAlpha = 0f;
        }

        /// <summary>
        /// The tinted modes show the body and beak beneath the shared overlay frames.
        /// </summary>
        private void ChooseRandomColourBird()
        {
            currentBodyColour = ChooseRandomBodyColour();
            currentBeakColour = ChooseRandomBeakColour();

            currentAnimationTextures = randomOverlayTextures;

            bodySprite.CurrentAlpha = 1f;
            beakSprite.CurrentAlpha = 1f;
        }

        private void ChooseRainbowBird()
        {
            currentBodyColour = GetRainbowBodyColour();
            currentBeakColour = GetRainbowBeakColour();

            currentAnimationTextures = randomOverlayTextures;

            bodySprite.CurrentAlpha = 1f;
            beakSprite.CurrentAlpha = 1f;
        }

        /// <summary>
        /// Hues come from the config; saturation 0.85 and lightness 0.55 match the other tinted
        /// modes.
        /// </summary>
        private void ChooseCustomColourBird()
        {
            currentBodyColour = ColourHelper.HSL2RGB(ConfigManager.sFloppyBordBodyHue, 0.85, 0.55);
            currentBeakColour = ColourHelper.HSL2RGB(ConfigManager.sFloppyBordBeakHue, 0.85, 0.55);

            currentAnimationTextures = randomOverlayTextures;

            bodySprite.CurrentAlpha = 1f;
            beakSprite.CurrentAlpha = 1f;
        }

        /// <summary>
        /// With the option on, the hue cycles once per 2000 ms of TimeAccurate, using the
        /// fractional part of the cycle count; otherwise it cycles once per 7000 ms of Time.
        /// </summary>
        private Color GetRainbowBodyColour()
        {
            if (ConfigManager.sUnStableRainbowCursor)
            {
                double cycles = GameBase.TimeAccurate / 2000.0;
                return ColourHelper.HSL2RGB(cycles - Math.Truncate(cycles), 0.95, 0.55);
            }

            return ColourHelper.HSL2RGB((GameBase.Time % 7000.0) / 7000.0, 0.85, 0.55);
        }

        private Color GetRainbowBeakColour()
        {
            double rainbowHue;

            if (ConfigManager.sUnStableRainbowCursor)
            {
                double cycles = GameBase.TimeAccurate / 2000.0;
                rainbowHue = cycles - Math.Truncate(cycles);
            }
            else
            {
                rainbowHue = (GameBase.Time % 7000.0) / 7000.0;
            }

            // Offsets the beak hue from the body hue and wraps it; for example, 0.95 becomes 1.03,
            // then 0.03.
            rainbowHue += 0.08;

            if (rainbowHue >= 1.0)
                rainbowHue -= 1.0;

            return ColourHelper.HSL2RGB(
                rainbowHue,
                0.85,
                0.55
            );
        }

        private Color ChooseRandomBodyColour()
        {
            // Hue in thousandths, from 0 up to just under 1.
            return ColourHelper.HSL2RGB(RNG.Next(0, 1000) / 1000d, 0.85, 0.55);
        }

        private Color ChooseRandomBeakColour()
        {
            double beakHue;

            // Two equally likely hue bands, 20–120 or 80–170 thousandths, which overlap.
            if (RNG.Next(0, 2) == 0)
                beakHue = RNG.Next(20, 120) / 1000d;
            else
                beakHue = RNG.Next(80, 170) / 1000d;

            return ColourHelper.HSL2RGB(
                beakHue,
                0.85,
                0.55
            );
        }

        /// <summary>
        /// Clamps the configured hat to the table, falls back to index 1 when a nonzero hat is not
        /// unlocked in GaldaRexDatabase, and writes any correction back to the config.
        /// </summary>
        private int GetValidatedHatIndex()
        {
            int requestedHat = ConfigManager.sCurrentFloppyBordHat;

            if (requestedHat < 0 || requestedHat >= hatTextures.Length)
                requestedHat = 0;

            if (requestedHat != 0 && !GaldaRexDatabase.FloppyBordHatUnlocked(requestedHat))
                requestedHat = 1;

            if (ConfigManager.sCurrentFloppyBordHat != requestedHat)
                ConfigManager.sCurrentFloppyBordHat = requestedHat;

            return requestedHat;
        }

        /// <summary>
        /// Restores the live-play start: alive, with a new appearance, placed 80 units right of
        /// GameplayLeft at half the screen height, still and level.
        /// </summary>
        public void Reset()
        {
            dead = false;

            RefreshAppearance();

            Position = new Vector2(FloppyBord.GameplayLeft + 80f, FloppyBord.Screen.Y / 2f);
            Velocity = Vector2.Zero;
            animationFrame = 1;
            animationTime = 0;
            rotation = 0;

            // A second push is needed because RefreshAppearance drew the sprites at the old
            // position.
            ApplyVisualState();
        }
    }
}
