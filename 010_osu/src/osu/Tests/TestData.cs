/*
 * Builds a test screen with a list of test buttons on the left and a scrollable content area on
 * the right. Choosing a test tears down the previous test's resources, rebuilds the right area and
 * hands it to the chosen test class. A static SelectedTestId lets the screen open straight to one
 * test. Update and Draw drive the background, both scrollable areas and the optional 3D model test
 * each frame. Escape triggers the back button. Dispose releases the areas and the active test and
 * unsubscribes from the keyboard and background events.
 */
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input.Handlers;
using System;
using System.Collections.Generic;

namespace osu.Tests
{
    /// <summary>
    /// Class to store all tests to be added to the tests screen
    /// </summary>
    internal class Tests : Microsoft.Xna.Framework.DrawableGameComponent
    {
        /// <summary>
        /// Owns the screen's fixed sprites: background, title bar, title, description and back
        /// button.
        /// </summary>
        private SpriteManager spriteManager;
        private pScrollableArea leftScrollableArea;
        private pScrollableArea rightScrollableArea;
        private List<TestData> testData;
        /// <summary>
        /// Collects the title and description sprites of the shown test.
        /// </summary>
        private List<pSprite> rightContainerSprites;

        /// <summary>
        /// Kept because it must be stopped with StopTest instead of disposed before another test
        /// loads.
        /// </summary>
        private FlowContainerTest currentFlowTest;

        /// <summary>
        /// Holds the shown test if it needs disposing; only the textbox and model viewer tests are
        /// stored here.
        /// </summary>
        private IDisposable currentTestInstance;

        /// <summary>
        /// Kept apart from currentTestInstance so Update and Draw can call its 3D methods each
        /// frame.
        /// </summary>
        private ModelViewerTest modelTest;

        private osu.Graphics.UserInterface.BackButton backButton;
        
        /// <summary>
        /// The dimmed copy of the menu background; it is swapped by OnGlobalBackgroundChanged and
        /// stays null in CrossMenuBar mode.
        /// </summary>
        private pSprite localBackground;

        /// <summary>
        /// Read once by the constructor and then reset to null, so it applies only to the next
        /// screen that is built.
        /// </summary>
        public static int? SelectedTestId { get; set; }

        /// <summary>
        /// Icon spacing for icon fonts
        /// </summary>
        public const int iconSpacing = 85;

        /// <summary>
        /// Icon starting x for icon fonts
        /// </summary>
        public const float iconXStart = 40;

        /// <summary>
        /// Icon starting y for icon fonts
        /// </summary>
        public const float iconYStart = 80;

        /// <summary>
        /// Row height for text fonts
        /// </summary>
        public const int rowHeight = 20;

        /// <summary>
        /// Row spacing for text fonts
        /// </summary>
        public const int rowSpacing = 5;

        /// <summary>
        /// Label offset for font name labels
        /// </summary>
        public const int labelOffsetY = 50;

        internal Tests(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            // This subscription and the background one are removed in Dispose; without that the
            // handlers would keep the screen reachable.
            KeyboardHandler.OnKeyPressed += GameBase_OnKeyPressed;

            spriteManager = new SpriteManager(true);

            // Outside CrossMenuBar mode the screen draws a black fill plus the menu background
            // dimmed to grey 80; in that mode the renderer in Draw supplies the background and
            // only a half-transparent black overlay is added.
            if (Configuration.ConfigManager.sBackgroundImageSource != osu.GameModes.Menu.BackgroundImageSource.CrossMenuBar)
            {
                pSprite background = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Microsoft.Xna.Framework.Vector2(0, 0), 0.001f, true, Microsoft.Xna.Framework.Graphics.Color.Black)
                {
                    CurrentAlpha = 1f,
                    UseVectorScale = true,
                    VectorScale = new Microsoft.Xna.Framework.Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled),
                    CurrentScale = 1.6f
                };
                spriteManager.Add(background);

                // Subscribes only in this branch, because only here is there a local copy of the
                // menu background to rebuild.
                osu.GameModes.Menu.BackgroundChanged += OnGlobalBackgroundChanged;
                
                pSprite bg = osu.GameModes.Menu.MakeBackgroundSprite();
                bg.StartColour = new Microsoft.Xna.Framework.Graphics.Color(80, 80, 80);
                localBackground = bg;
                spriteManager.Add(bg);
            }
            else
            {
                pSprite bg = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Microsoft.Xna.Framework.Vector2(0, 0), 0.68f, true, Microsoft.Xna.Framework.Graphics.Color.TransparentBlack)
                {
                    CurrentAlpha = 0.5f,
                    UseVectorScale = true,
                    VectorScale = new Microsoft.Xna.Framework.Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled),
                    StartColour = Microsoft.Xna.Framework.Graphics.Color.Black,
                    CurrentScale = 1.6f
                };
                spriteManager.Add(bg);
            }

            pText titleText = new pText("Tests", 30, new Microsoft.Xna.Framework.Vector2(0, 0), 0.955f, true, new Microsoft.Xna.Framework.Graphics.Color(255, 255, 255, 255));
            spriteManager.Add(titleText);

            // Create description
            pText description = new pText("Created to help test parts of the mod!", 16, new Microsoft.Xna.Framework.Vector2(4, 26), 0.955f, true, new Microsoft.Xna.Framework.Graphics.Color(255, 255, 255, 255));
            spriteManager.Add(description);

            // Create title background sprite
            pSprite titleBackground = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Microsoft.Xna.Framework.Vector2(0, 0), 0.68f, true, Microsoft.Xna.Framework.Graphics.Color.TransparentBlack)
            {
                CurrentAlpha = 1f,
                VectorScale = new Microsoft.Xna.Framework.Vector2(GameBase.WindowWidthScaled, 52),
                UseVectorScale = true,
                CurrentScale = 1.6f
            };
            spriteManager.Add(titleBackground);

            // Create the left pScrollableArea for test selection
            osu.Graphics.Primitives.RectangleF leftBounds = new osu.Graphics.Primitives.RectangleF(
                0f,
                52f,
                200f,
                310f
            );
            // Left list area: 200 units wide from x 0 and 310 tall below the 52-unit title bar.
            leftScrollableArea = new pScrollableArea(leftBounds, new Microsoft.Xna.Framework.Vector2(200, 310), true);

            // Create right pScrollableArea for test content
            osu.Graphics.Primitives.RectangleF rightBounds = new osu.Graphics.Primitives.RectangleF(
                170f,
                52f,
                472f,
                430f
            );
            // Right area with the same bounds LoadTestContent uses when it rebuilds it; it starts
            // empty until a test is chosen.
            rightScrollableArea = new pScrollableArea(rightBounds, new Microsoft.Xna.Framework.Vector2(472, 430), true);
            rightContainerSprites = new List<pSprite>();

            // Load data
            LoadTestData();
            // Test data must be loaded first, because the button list is built from it.
            PopulateLeftContainer();

            // Tiny back button
            backButton = new osu.Graphics.UserInterface.BackButton(new System.EventHandler((object a, System.EventArgs b) =>
            {
                GameBase.ChangeMode(OsuModes.Menu);
            }), true, false, false);
            spriteManager.Add(backButton.SpriteCollection);

            // Check if a specific test was requested
            if (SelectedTestId.HasValue)
            {
                // An id with no matching entry is ignored, and the screen opens with no test
                // shown.
                TestData testData = this.testData.Find(test => test.Id == SelectedTestId.Value);
                if (testData != null)
                {
                    LoadTestContent(testData);
                }
                SelectedTestId = null; // Reset after use
            }
        }

        /// <summary>
        /// The ids must match the cases in LoadTestContent's switch; a new entry needs a case there
        /// or it shows only its title and description.
        /// </summary>
        private void LoadTestData()
        {
            testData = new List<TestData>()
            {
                new TestData() { Id = 1, Name = "Icon Fonts", Description = "Check to see if all icon fonts are working!"},
                new TestData() { Id = 2, Name = "Text Fonts", Description = "Check to see if all text fonts are working!"},
                new TestData() { Id = 3, Name = "pTextBox", Description = "pTextBox test recreation from Stable Lazer Transitional"},
                new TestData() { Id = 4, Name = "Flow Container", Description = "Flow container test recreation from Stable Lazer Transitional"},
                new TestData() { Id = 5, Name = "Aeris Notifications", Description = "Tests Aeris style notifications in Digital Client"},
                new TestData() { Id = 6, Name = "Error Submission", Description = "Tests sending error reports"},
                new TestData() { Id = 7, Name = "ImGui Window", Description = "Tests Uusing ImGui"},
                new TestData() { Id = 8, Name = "3D Model Viewer", Description = "Load OBJ + texture from Assets/Models"},
                new TestData() { Id = 9, Name = "SR Calculation", Description = "Benchmark star rating calculations"},
            };
        }

        /// <summary>
        /// One list entry: Id picks the test class and Name and Description are shown as text.
        /// </summary>
        internal class TestData
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
        }

        private void AddTestTitleAndDescription(TestData selectedTest)
        {

            // Title at y 10, and description at x and y both equal to iconXStart (40).
            pText title = new pText(selectedTest.Name, 20, new Microsoft.Xna.Framework.Vector2(iconXStart, 10), 1f, true, Microsoft.Xna.Framework.Graphics.Color.White);
            pText descriptionText = new pText(selectedTest.Description, 16, new Microsoft.Xna.Framework.Vector2(iconXStart, iconXStart), 1f, true, Microsoft.Xna.Framework.Graphics.Color.White);

            rightContainerSprites.Add(title);
            rightContainerSprites.Add(descriptionText);

            rightScrollableArea.SpriteManager.Add(title);
            rightScrollableArea.SpriteManager.Add(descriptionText);
        }

        private void PopulateLeftContainer()
        {
            int buttonHeight = 30;
            float buttonSpacing = 7.5f;

            for (int i = 0; i < testData.Count; i++)
            {
                TestData test = testData[i];
                float buttonX = 8;
                // Buttons are spaced 37.5 units apart from y 10: index 0 is at 10, index 1 at 47.5
                // and index 8 at 310.
                float buttonY = i == 0 ? 10f : 10 + i * (buttonHeight + buttonSpacing);
                
                pButton button = new pButton(test.Name, new Microsoft.Xna.Framework.Vector2(buttonX, buttonY), 
                    new Microsoft.Xna.Framework.Vector2(180f, buttonHeight), 1, Microsoft.Xna.Framework.Graphics.Color.Green,
                    new System.EventHandler((sender, e) => 
                    {
                        // The lambda captures the loop's local test, so each button loads its own
                        // entry.
                        LoadTestContent(test);
                    }));

                leftScrollableArea.SpriteManager.Add(button.SpriteCollection);
            }

            // Set content dimensions
            float contentHeight = testData.Count * (buttonHeight + buttonSpacing);
            leftScrollableArea.SetContentDimensions(new Microsoft.Xna.Framework.Vector2(200f, contentHeight + 5f));
        }

        /// <summary>
        /// Populate the right scrollable area with specific test content
        /// </summary>
        private void LoadTestContent(TestData selectedTest)
        {
            // Reset content
            if (currentFlowTest != null)
            {
                // Teardown runs before the rebuild, so no earlier test keeps drawing into or
                // listening on the old area.
                currentFlowTest.StopTest();
                currentFlowTest = null;
            }

            if (currentTestInstance != null)
            {
                currentTestInstance.Dispose();
                currentTestInstance = null;
            }

            modelTest = null;

            // The right area is disposed and replaced instead of cleared, so every sprite from the
            // previous test goes with it.
            rightScrollableArea?.Dispose();
            osu.Graphics.Primitives.RectangleF rightBounds = new osu.Graphics.Primitives.RectangleF(
                170f,
                52f,
                472f,
                430f
            );
            rightScrollableArea = new pScrollableArea(rightBounds, new Microsoft.Xna.Framework.Vector2(rightBounds.Width, rightBounds.Height), true);

            // Add title and description
            AddTestTitleAndDescription(selectedTest);

            // Tests 3 and 8 are kept in currentTestInstance so they are disposed on the next
            // choice or in Dispose; tests 1, 2, 5, 6, 7 and 9 keep no reference after RunTest.
            switch (selectedTest.Id)
            {
                case 1: // Icon Fonts
                    new IconFontTest(rightScrollableArea).RunTest();
                    break;
                case 2: // Text Fonts
                    new TextFontTest(rightScrollableArea).RunTest();
                    break;

                case 3:
                    TextBoxTest textBoxTest = new TextBoxTest(rightScrollableArea);
                    textBoxTest.RunTest();
                    currentTestInstance = textBoxTest;
                    break;

                case 4:
                    currentFlowTest = new FlowContainerTest(rightScrollableArea);
                    currentFlowTest.RunTest();
                    break;

                case 5:
                    new AerisNotificationTest(rightScrollableArea).RunTest();
                    break;

                case 6:
                    new ErrorReportingTest(rightScrollableArea).RunTest();
                    break;

                case 7:
                    new ImGuiTest(rightScrollableArea).RunTest();
                    break;

                case 8:
                    modelTest = new ModelViewerTest(rightScrollableArea);
                    modelTest.Run();
                    currentTestInstance = modelTest;
                    break;

                case 9:
                    new StarRatingTest(rightScrollableArea).RunTest();
                    break;
            }
        }

        private void OnGlobalBackgroundChanged(object sender, EventArgs e)
        {
            // The old sprite is removed and disposed before the new one is made, so only one
            // dimmed background is ever in the manager.
            if (localBackground != null)
            {
                spriteManager.Remove(localBackground);
                localBackground.Dispose();
                localBackground = null;
            }
            
            // A new background is built only when the menu has one that is not marked Disposable;
            // otherwise localBackground stays null.
            if (osu.GameModes.Menu.s_MenuBackground != null && !osu.GameModes.Menu.s_MenuBackground.Disposable)
            {
                pSprite newBg = osu.GameModes.Menu.MakeBackgroundSprite();
                newBg.StartColour = new Microsoft.Xna.Framework.Graphics.Color(80, 80, 80);
                localBackground = newBg;
                spriteManager.Add(localBackground);
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // Called after the base setup to signal that the screen has finished loading.
            GameBase.LoadComplete();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                leftScrollableArea.Dispose();
                rightScrollableArea.Dispose();
                spriteManager.Dispose();
                backButton.Dispose();
                // The null check covers tests that keep no instance.
                currentTestInstance?.Dispose();

                KeyboardHandler.OnKeyPressed -= GameBase_OnKeyPressed;
                osu.GameModes.Menu.BackgroundChanged -= OnGlobalBackgroundChanged;
            }
            base.Dispose(disposing);
        }

        public override void Update()
        {
            if (Configuration.ConfigManager.sBackgroundImageSource == osu.GameModes.Menu.BackgroundImageSource.CrossMenuBar)
            {
                // The CrossMenuBar background is updated here and drawn in Draw only in that mode,
                // matching the constructor's choice of background.
                osu.Graphics.Renderers.CrossMenuBarBackgroundRenderer.Update();
            }
            if (modelTest != null)
            {
                // The model is updated before the areas, so Draw uses this frame's state.
                modelTest.Update3D();
            }
            
            base.Update();

            leftScrollableArea.Update();
            rightScrollableArea.Update();
        }

        public override void Draw()
        {
            if (Configuration.ConfigManager.sBackgroundImageSource == osu.GameModes.Menu.BackgroundImageSource.CrossMenuBar)
            {
                osu.Graphics.Renderers.CrossMenuBarBackgroundRenderer.Draw();
            }
            base.Draw();
            // Draw order sets layering: background, fixed sprites, left list, 3D model, then the
            // right area on top of the model.
            spriteManager.Draw();
            leftScrollableArea.Draw();
            if (modelTest != null)
            {
                modelTest.Draw3D();
            }
            rightScrollableArea.Draw();
        }

        private bool GameBase_OnKeyPressed(object sender, Microsoft.Xna.Framework.Input.Keys k)
        {
            // Escape goes through the back button's click, so it leaves for the menu the same way
            // as a mouse click, and returning true marks the key as handled.
            if (k == Microsoft.Xna.Framework.Input.Keys.Escape)
            {
                backButton.Click();
                return true;
            }

            return false;
        }
    }
}
