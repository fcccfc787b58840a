/*
 * Builds the editor's on-screen interface in one pass and registers every sprite with a newly
 * created SpriteManager. The pieces are the header and footer bars, the help and design panels,
 * the timing panel, the compose toolbars, the bookmark and seek controls, the playback rate and
 * transport buttons, and the beat divisor slider. Sprites that belong to a menu or group take that
 * group as their last constructor argument and start as Color.TransparentWhite, which has zero
 * alpha. The fixed chrome is constructed opaque white instead. Fields keep the text sprites that
 * start empty and the sprite arrays, and the method also seeds soundAdditionStatus and adds the
 * slider bar to the game's component list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using osu.Graphics.Sprites;
using osu.Audio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.UserInterface;
using osu.GameModes.Edit;
using osu.Online;
using osu.Input;
using osu.Graphics;

namespace osu.GameModes.Edit
{
    internal partial class Editor : DrawableGameComponent
    {
		#region Menu node helpers
		/// <summary>
		/// Requires content and the GameBase fonts to be usable, because every sprite loads its
		/// texture or font while it is constructed. The sprites enter uiManager in the order of the
		/// Add calls below. tempSprite is reassigned for each throwaway sprite, while sprites that
		/// need later access are stored in fields before being added.
		/// </summary>
		private void CreateMenus()
		{
			#region Header / Footer bars

			// Assigning a new SpriteManager replaces whatever uiManager held before, so only the
			// sprites added below belong to it after this runs.
			uiManager = new SpriteManager();
			// timeText and timeText2 start with empty strings and sit 75 units apart on the bottom
			// strip at y 460. The fields keep the references so their text can be written after
			// setup.
			timeText = new pSprite(GameBase.SmallFont,
									"",
									FieldTypes.Window,
									OriginTypes.TopLeft,
									ClockTypes.Game,
									new Vector2(5, 460), 1, true, Color.White);
			uiManager.Add(timeText);

			timeText2 = new pSprite(GameBase.SmallFont,
									"",
									FieldTypes.Window,
									OriginTypes.TopLeft,
									ClockTypes.Game,
									new Vector2(80, 460), 1, true,
									Color.White);
			uiManager.Add(timeText2);

			// The two background bars go at the origin and at y 452. That is the same bottom strip
			// that holds the time texts, the seek bar and the bookmark buttons.
			uiManager.Add(new pSprite(content.Load<Texture2D>(@"editor-menu-bg-top"),
										FieldTypes.Window,
										OriginTypes.TopLeft,
										ClockTypes.Game,
										Vector2.Zero, 0,
										true, Color.White));

			uiManager.Add(new pSprite(content.Load<Texture2D>(@"editor-menu-bg-bottom"),
										FieldTypes.Window,
										OriginTypes.TopLeft,
										ClockTypes.Game,
										new Vector2(0, 452), 0,
										true, Color.White));

			uiManager.Add(new pSprite(content.Load<Texture2D>(@"topmenu-bg"),
										FieldTypes.Window,
										OriginTypes.TopLeft,
										ClockTypes.Game,
										Vector2.Zero, .1f, true,
										Color.White));

			// The top menu text image shares the origin position with the top menu background. It
			// is constructed with a different float argument (1 versus .1f).
			uiManager.Add(new pSprite(content.Load<Texture2D>(@"topmenu-text"),
										FieldTypes.Window,
										OriginTypes.TopLeft,
										ClockTypes.Game,
										Vector2.Zero, 1, true,
										Color.White));

			// Unlike the static top menu images before it, topmenuSelection is stored in a field
			// before being added, so the sprite can be reached again after setup.
			topmenuSelection = new pSprite(content.Load<Texture2D>(@"topmenu-selection"),
							FieldTypes.Window,
							OriginTypes.TopLeft,
							ClockTypes.Game,
							Vector2.Zero, 0.8f, true,
							Color.White);
			uiManager.Add(topmenuSelection);
			#endregion

			#region Help Node
			// All four help sprites use the same texture, position and Menus.Help tag, and each
			// starts transparent.
			helpScreens = new pSprite[4] {
				new pSprite(content.Load<Texture2D>(@"editor-compose-help"),
					FieldTypes.Window,
					OriginTypes.TopLeft,
					ClockTypes.Game,
					Vector2.Zero, 1, true,
					Color.TransparentWhite, Menus.Help
					),
				new pSprite(content.Load<Texture2D>(@"editor-compose-help"),
					FieldTypes.Window,
					OriginTypes.TopLeft,
					ClockTypes.Game,
					Vector2.Zero, 1, true,
					Color.TransparentWhite, Menus.Help
					),
				new pSprite(content.Load<Texture2D>(@"editor-compose-help"),
					FieldTypes.Window,
					OriginTypes.TopLeft,
					ClockTypes.Game,
					Vector2.Zero, 1, true,
					Color.TransparentWhite, Menus.Help
					),
				new pSprite(content.Load<Texture2D>(@"editor-compose-help"),
					FieldTypes.Window,
					OriginTypes.TopLeft,
					ClockTypes.Game,
					Vector2.Zero, 1, true,
					Color.TransparentWhite, Menus.Help
					)
			};
			// The array overload of Add receives all four help sprites together with Menus.Help in
			// a single call.
			uiManager.Add(helpScreens, Menus.Help);
			#endregion

			#region Design

			// Design panel text is centred at (320, 240) and tagged Menus.Design, so it starts
			// hidden like the rest of that panel. tempSprite is only a scratch reference:
			// reassigning it after Add leaves the already added sprite in the manager.
			pSprite tempSprite =
				new pSprite(GameBase.SmallFont,
								"Design mode will allow storyboarding of images and videos,\nwith full movement, scaling, rotation and fading.\nThis feature will be implemented shortly :)\n\nFor now, use these buttons to insert a single image/video,\nor change the background colour!",
								FieldTypes.Window,
								OriginTypes.Centre,
								ClockTypes.Game,
								new Vector2(320, 240), 0.9F,
								true, Color.TransparentWhite,
								Menus.Design);
			uiManager.Add(tempSprite);

			#endregion

			#region Buttons

			#region Timeline Zoom
			tempSprite = new pSprite(content.Load<Texture2D>(@"editor-timeline-plus"),
				FieldTypes.Window,
				OriginTypes.Centre,
				ClockTypes.Game,
				new Vector2(10, 37), 1, true, Color.White);
			tempSprite.IsClickable = true;
			// Worked example: a Scale transformation from 1.1 to 1 between times 0 and 200 makes
			// the button jump to 110 percent size on click and settle back to normal. The plus and
			// minus zoom buttons are centred at x 10, 16 units apart vertically (y 37 and 53).
			tempSprite.ClickEffect = new Transformation(TransformationType.Scale, 1.1F, 1, 0, 200);
			tempSprite.OnClick += new EventHandler(timelinePlus_OnClick);
			// An empty Transformation is assigned as the hover effect here and on many later
			// buttons. Only a few buttons get a real scale or fade on hover.
			tempSprite.HoverEffect = new Transformation();
			tempSprite.ToolTip = "Increase timeline zoom";
			uiManager.Add(tempSprite);

			tempSprite = new pSprite(content.Load<Texture2D>(@"editor-timeline-minus"),
				FieldTypes.Window,
				OriginTypes.Centre,
				ClockTypes.Game,
				new Vector2(10, 53), 1, true, Color.White);
			tempSprite.IsClickable = true;
			tempSprite.ClickEffect = new Transformation(TransformationType.Scale, 1.1F, 1, 0, 200);
			tempSprite.HoverEffect = new Transformation();
			tempSprite.ToolTip = "Decrease timeline zoom";
			tempSprite.OnClick += new EventHandler(timelineMinus_OnClick);
			uiManager.Add(tempSprite);
			#endregion

			#region Beat manager
			// The timing panel starts with its window background at (120, 85) and the metronome
			// graphic at (450, 0). Both are tagged Menus.Timing and transparent until that panel
			// is shown.
			uiManager.Add(new pSprite(content.Load<Texture2D>(@"editor-beat-bg-window"),
										FieldTypes.Window,
										OriginTypes.TopLeft,
										ClockTypes.Game,
										new Vector2(120, 85), 0,
										true, Color.TransparentWhite,
										Menus.Timing));
			uiManager.Add(new pSprite(content.Load<Texture2D>(@"editor-beat-bg-metronome"),
										FieldTypes.Window,
										OriginTypes.TopLeft,
										ClockTypes.Game,
										new Vector2(450, 0), 0,
										true, Color.TransparentWhite,
										Menus.Timing));

			//BPM
			uiManager.Add(new pSprite(content.Load<Texture2D>(@"editor-beat-selector-back"),
							FieldTypes.Window,
							OriginTypes.TopLeft,
							ClockTypes.Game,
							new Vector2(258, 120), 0.2f,
							true, Color.TransparentWhite,
							Menus.Timing));

			// Every numeric row of the timing panel shares one layout. A back plate sits at x 258,
			// the left arrow is centred at x 270, the right arrow at x 382, and the value display
			// is centred at x 324 between them. The display sits two to four units below the
			// arrows' y; for example, the BPM arrows are at 130 and the display at 134.
			tempSprite = new pSprite(content.Load<Texture2D>(@"editor-beat-selector-buttonleft"),
										FieldTypes.Window,
										OriginTypes.Centre,
										ClockTypes.Game,
										new Vector2(270, 130), 0.9f,
										true, Color.TransparentWhite,
										Menus.Timing);
			// The BPM, offset and slider velocity arrows set IsClickRepeatable. The slider tick
			// rate arrows further down set IsClickable instead.
			tempSprite.IsClickRepeatable = true;
			tempSprite.ClickEffect = new Transformation(TransformationType.Scale, 1.2F, 1, 0, 200);
			tempSprite.HoverEffect = new Transformation();
			tempSprite.ToolTip = "Decrease BPM\nHold 'Shift' while clicking for larger changes";
			// Decrease and increase use separate handlers (bpmDown_OnClick and bpmUp_OnClick), not
			// one handler with a tag.
			tempSprite.OnClick += new EventHandler(bpmDown_OnClick);
			uiManager.Add(tempSprite);
			tempSprite = new pSprite(content.Load<Texture2D>(@"editor-beat-selector-buttonright"),
										FieldTypes.Window,
										OriginTypes.Centre,
										ClockTypes.Game,
										new Vector2(382, 130), 0.9f,
										true, Color.TransparentWhite,
										Menus.Timing);
			tempSprite.IsClickRepeatable = true;
			tempSprite.ClickEffect = new Transformation(TransformationType.Scale, 1.2F, 1, 0, 200);
			tempSprite.HoverEffect = new Transformation();
			tempSprite.ToolTip = "Increase BPM\nHold 'Shift' while clicking for larger changes";
			tempSprite.OnClick += new EventHandler(bpmUp_OnClick);
			uiManager.Add(tempSprite);

			// beatBpmDisplay, beatOffsetDisplay, sliderVelocityDisplay and sliderTickDisplay are
			// all created with empty text in NormalFont. Their fields are the only way to put the
			// current values into them afterwards.
			beatBpmDisplay = new pSprite(GameBase.NormalFont,
											"",
											FieldTypes.Window,
											OriginTypes.Centre,
											ClockTypes.Game,
											new Vector2(324, 134), 0.9f,
											true, Color.TransparentWhite,
											Menus.Timing);
			uiManager.Add(beatBpmDisplay);
			// Row labels use a TopLeft origin, and their x shifts with the string: 212 for "BPM:",
			// 195 for "Offset:", 150 for "Slider Velocity:" and 142 for "Slider Tick Rate:". Each
			// starts left of the back plate at x 258.
			tempSprite = new pSprite(GameBase.SmallFont,
										"BPM:",
										FieldTypes.Window,
										OriginTypes.TopLeft,
										ClockTypes.Game,
										new Vector2(212, 120), 0.9f,
										true, Color.TransparentWhite,
										Menus.Timing);
			uiManager.Add(tempSprite);

			//OFFSET
			uiManager.Add(new pSprite(content.Load<Texture2D>(@"editor-beat-selector-back"),
											FieldTypes.Window,
											OriginTypes.TopLeft,
											ClockTypes.Game,
											new Vector2(258, 150), 0.2f,
											true, Color.TransparentWhite,
											Menus.Timing));

			// The offset row sits 30 units below the BPM row, with its plate at 150, arrows at 160
			// and display at 162. Its arrows go to offsetLeft_OnClick and offsetRight_OnClick.
			tempSprite = new pSprite(content.Load<Texture2D>(@"editor-beat-selector-buttonleft"),
										FieldTypes.Window,
										OriginTypes.Centre,
										ClockTypes.Game,
										new Vector2(270, 160), 0.9f,
										true, Color.TransparentWhite,
										Menus.Timing);
			tempSprite.IsClickRepeatable = true;
			tempSprite.ClickEffect = new Transformation(TransformationType.Scale, 1.2F, 1, 0, 200);
			tempSprite.OnClick += new EventHandler(offsetLeft_OnClick);
			tempSprite.HoverEffect = new Transformation();
			tempSprite.ToolTip = "Decrease Offset\nHold 'Shift' while clicking for larger changes";
			uiManager.Add(tempSprite);
			tempSprite = new pSprite(content.Load<Texture2D>(@"editor-beat-selector-buttonright"),
										FieldTypes.Window,
										OriginTypes.Centre,
										ClockTypes.Game,
										new Vector2(382, 160), 0.9f,
										true, Color.TransparentWhite,
										Menus.Timing);
			tempSprite.IsClickRepeatable = true;
			tempSprite.ClickEffect = new Transformation(TransformationType.Scale, 1.2F, 1, 0, 200);
			tempSprite.HoverEffect = new Transformation();
			tempSprite.ToolTip = "Increase Offset\nHold 'Shift' while clicking for larger changes";
			tempSprite.OnClick += new EventHandler(offsetRight_OnClick);
			uiManager.Add(tempSprite);

			beatOffsetDisplay = new pSprite(GameBase.NormalFont,
											"",
											FieldTypes.Window,
											OriginTypes.Centre,
											ClockTypes.Game,
											new Vector2(324, 162), 0.9f,
											true, Color.TransparentWhite,
											Menus.Timing);
			uiManager.Add(beatOffsetDisplay);
			tempSprite = new pSprite(GameBase.SmallFont,
										"Offset:",
										FieldTypes.Window,
										OriginTypes.TopLeft,
										ClockTypes.Game,
										new Vector2(195, 150), 0.9f,
										true, Color.TransparentWhite,
										Menus.Timing);
			uiManager.Add(tempSprite);

			tempSprite = new pSprite(content.Load<Texture2D>(@"editor-timing-manual"),
							   FieldTypes.Window,
							   OriginTypes.Centre,
							   ClockTypes.Game,
							   new Vector2(455, 146), 0.9f,
							   true, Color.TransparentWhite,
							   Menus.Timing);
			tempSprite.IsClickable = true;
			tempSprite.HoverEffect = new Transformation(TransformationType.Scale, 1, 1.1F, 0, 200);
			// The anonymous delegate ignores both sender and event arguments and only calls
			// ManualTiming. This button has no click effect, just a hover scale from 1 to 1.1 over
			// 0 to 200.
			tempSprite.OnClick += delegate(object sender, EventArgs e)
			{
				ManualTiming();
			};
			tempSprite.ToolTip = "Fine-tune multiple specific timing sections.";
			uiManager.Add(tempSprite);

			// The static reminder text at (145, 200) is tagged Menus.Timing, so it appears and
			// hides with the panel.
			tempSprite = new pSprite(GameBase.SmallFont,
							"Note: you should resnap all notes from the timing menu\nafter changing anything here.",
							FieldTypes.Window,
							OriginTypes.TopLeft,
							ClockTypes.Game,
							new Vector2(145, 200), 0.9f,
							true, Color.TransparentWhite,
							Menus.Timing);
			uiManager.Add(tempSprite);

			//Slider Velocity
			tempSprite = new pSprite(GameBase.SmallFont,
							"Slider Velocity:",
							FieldTypes.Window,
							OriginTypes.TopLeft,
							ClockTypes.Game,
							new Vector2(150, 250), 0.9f,
							true, Color.TransparentWhite,
							Menus.Timing);
			uiManager.Add(tempSprite);

			uiManager.Add(new pSprite(content.Load<Texture2D>(@"editor-beat-selector-back"),
										FieldTypes.Window,
										OriginTypes.TopLeft,
										ClockTypes.Game,
										new Vector2(258, 250), 0.2f,
										true, Color.TransparentWhite,
										Menus.Timing));

			// The slider velocity row starts 100 units below the offset row (plate 250, arrows
			// 260, display 262). Its arrows get no tooltip or hover effect, unlike the BPM and
			// offset arrows.
			tempSprite = new pSprite(content.Load<Texture2D>(@"editor-beat-selector-buttonleft"),
										FieldTypes.Window,
										OriginTypes.Centre,
										ClockTypes.Game,
										new Vector2(270, 260), 0.9f,
										true, Color.TransparentWhite,
										Menus.Timing);
			tempSprite.IsClickRepeatable = true;
			tempSprite.ClickEffect = new Transformation(TransformationType.Scale, 1.2F, 1, 0, 200);
			tempSprite.OnClick += new EventHandler(sliderVelocityLeft_OnClick);
			uiManager.Add(tempSprite);
			tempSprite = new pSprite(content.Load<Texture2D>(@"editor-beat-selector-buttonright"),
										FieldTypes.Window,
										OriginTypes.Centre,
										ClockTypes.Game,
										new Vector2(382, 260), 0.9f,
										true, Color.TransparentWhite,
										Menus.Timing);
			tempSprite.IsClickRepeatable = true;
			tempSprite.ClickEffect = new Transformation(TransformationType.Scale, 1.2F, 1, 0, 200);
			tempSprite.OnClick += new EventHandler(sliderVelocityRight_OnClick);
			uiManager.Add(tempSprite);

			sliderVelocityDisplay = new pSprite(GameBase.NormalFont,
										"",
										FieldTypes.Window,
										OriginTypes.Centre,
										ClockTypes.Game,
										new Vector2(324, 262), 0.9f,
										true, Color.TransparentWhite,
										Menus.Timing);
			uiManager.Add(sliderVelocityDisplay);


			#region Slider Tick Rate
			// The slider tick rate row is 30 units below the velocity row: label and plate at 280,
			// arrows at 290, display at 292.
			tempSprite = new pSprite(GameBase.SmallFont,
							"Slider Tick Rate:",
							FieldTypes.Window,
							OriginTypes.TopLeft,
							ClockTypes.Game,
							new Vector2(142, 280), 0.9f,
							true, Color.TransparentWhite,
							Menus.Timing);
			uiManager.Add(tempSprite);

			uiManager.Add(new pSprite(content.Load<Texture2D>(@"editor-beat-selector-back"),
										FieldTypes.Window,
										OriginTypes.TopLeft,
										ClockTypes.Game,
										new Vector2(258, 280), 0.2f,
										true, Color.TransparentWhite,
										Menus.Timing));

			tempSprite = new pSprite(content.Load<Texture2D>(@"editor-beat-selector-buttonleft"),
										FieldTypes.Window,
										OriginTypes.Centre,
										ClockTypes.Game,
										new Vector2(270, 290), 0.9f,
										true, Color.TransparentWhite,
										Menus.Timing);
			// The tick rate arrows use plain IsClickable with a 1.2 to 1 scale click effect and
			// separate left and right handlers.
			tempSprite.IsClickable = true;
			tempSprite.ClickEffect = new Transformation(TransformationType.Scale, 1.2F, 1, 0, 200);
			tempSprite.OnClick += new EventHandler(sliderTickLeft_OnClick);
			uiManager.Add(tempSprite);

			tempSprite = new pSprite(content.Load<Texture2D>(@"editor-beat-selector-buttonright"),
										FieldTypes.Window,
										OriginTypes.Centre,
										ClockTypes.Game,
										new Vector2(382, 290), 0.9f,
										true, Color.TransparentWhite,
										Menus.Timing);
			tempSprite.IsClickable = true;
			tempSprite.ClickEffect = new Transformation(TransformationType.Scale, 1.2F, 1, 0, 200);
			tempSprite.OnClick += new EventHandler(sliderTickRight_OnClick);
			uiManager.Add(tempSprite);

			sliderTickDisplay = new pSprite(GameBase.NormalFont,
											"",
											FieldTypes.Window,
											OriginTypes.Centre,
											ClockTypes.Game,
											new Vector2(324, 292),  0.9f,
											true, Color.TransparentWhite,
											Menus.Timing);
			uiManager.Add(sliderTickDisplay);
			#endregion

			#region Beat Snap Divisor
			// The four beatSquares use the plain white texture at y 4, spaced 31 units apart (x
			// 512, 543, 574, 605). They carry no tag in their constructors.
			beatSquares = new pSprite[4] {
				new pSprite(content.Load<Texture2D>(@"white"),
					FieldTypes.Window,
					OriginTypes.TopLeft,
					ClockTypes.Game,
					new Vector2(512, 4), 0.9f,
					true, Color.TransparentWhite),
				new pSprite(content.Load<Texture2D>(@"white"),
					FieldTypes.Window,
					OriginTypes.TopLeft,
					ClockTypes.Game,
					new Vector2(543, 4), 0.9f,
					true, Color.TransparentWhite),
				new pSprite(content.Load<Texture2D>(@"white"),
					FieldTypes.Window,
					OriginTypes.TopLeft,
					ClockTypes.Game,
					new Vector2(574, 4), 0.9f,
					true, Color.TransparentWhite),
				new pSprite(content.Load<Texture2D>(@"white"),
					FieldTypes.Window,
					OriginTypes.TopLeft,
					ClockTypes.Game,
					new Vector2(605, 4), 0.9f,
					true, Color.TransparentWhite)
			};
			// The squares are handed to Add as one array together with Menus.Timing, in the same
			// way as the help screens.
			uiManager.Add(beatSquares, Menus.Timing);

			// The tap and reset buttons use a fade click effect from 1 to 0.8 rather than a scale.
			// The reset button sits at (455, 4), just left of the first beat square.
			tempSprite = new pSprite(content.Load<Texture2D>(@"editor-beat-tap-button"),
							FieldTypes.Window,
							OriginTypes.TopLeft,
							ClockTypes.Game,
							new Vector2(514, 28), 1, true,
							Color.TransparentWhite, Menus.Timing);
			tempSprite.IsClickable = true;
			tempSprite.ClickEffect = new Transformation(TransformationType.Fade, 1, 0.8F, 0, 200);
			tempSprite.OnClick += new EventHandler(tapButton_OnClick);
			uiManager.Add(tempSprite);

			tempSprite = new pSprite(content.Load<Texture2D>(@"editor-beat-reset-button"),
							FieldTypes.Window,
							OriginTypes.TopLeft,
							ClockTypes.Game,
							new Vector2(455, 4), 1, true,
							Color.TransparentWhite, Menus.Timing

							);
			tempSprite.IsClickable = true;
			tempSprite.ClickEffect = new Transformation(TransformationType.Fade, 1, 0.8F, 0, 200);
			tempSprite.OnClick += new EventHandler(resetButton_OnClick);
			uiManager.Add(tempSprite);

			// beatDisplay starts with an empty string at (230, 20), tagged Menus.Timing.
			beatDisplay = new pSprite(GameBase.NormalFont,
							@"",
							FieldTypes.Window,
							OriginTypes.TopLeft,
							ClockTypes.Game,
							new Vector2(230, 20), 1, true,
							Color.TransparentWhite,
							Menus.Timing);
			// CurrentScale is set to 0.9 directly after construction, before the sprite is added.
			beatDisplay.CurrentScale = 0.9F;
			uiManager.Add(beatDisplay);
			#endregion

			#region Compose

			// The four compose tools are stacked at x 0 every 60 units (y 100, 160, 220, 280) and
			// tagged LeftControlset.ComposeTools. Their array order is select, normal note,
			// slider, spinner, and the tooltip indices below follow that order.
			composeToolSprites = new pSprite[4] {
				new pSprite(content.Load<Texture2D>(@"editor-draw-select"),
					FieldTypes.Window,
					OriginTypes.TopLeft,
					ClockTypes.Game,
					new Vector2(0, 100), 1, true,
					Color.TransparentWhite,
					LeftControlset.ComposeTools),
				new pSprite(content.Load<Texture2D>(@"editor-draw-normal"),
					FieldTypes.Window,
					OriginTypes.TopLeft,
					ClockTypes.Game,
					new Vector2(0, 160), 1, true,
					Color.TransparentWhite,
					LeftControlset.ComposeTools),
				new pSprite(content.Load<Texture2D>(@"editor-draw-slider"),
					FieldTypes.Window,
					OriginTypes.TopLeft,
					ClockTypes.Game,
					new Vector2(0, 220), 1, true,
					Color.TransparentWhite,
					LeftControlset.ComposeTools),
                new pSprite(content.Load<Texture2D>(@"editor-draw-spinner"),
					FieldTypes.Window,
					OriginTypes.TopLeft,
					ClockTypes.Game,
					new Vector2(0, 280), 1, true,
					Color.TransparentWhite,
					LeftControlset.ComposeTools)
            };
            composeToolSprites[0].ToolTip = "Select and modify existing notes.\nCtrl+Click: Multi-select, Add point on slider\nRight-click:Remove note/point";
            composeToolSprites[1].ToolTip = "Left-click: Place note\nRight-click: New combo/Remove note(paused).";
            composeToolSprites[2].ToolTip = "Left-click: Start slider, Add point on current slider\nRight-click: Remove note, End current slider";
            composeToolSprites[3].ToolTip = "Left-click: Start spinner at current position\nRight-click: End spinner at current position";
			#region ComposeToolbar state tracking
			// Every tool sprite is made clickable and wired to the same ChangeComposeTool handler.
			// Each gets an empty hover effect and is added individually rather than as an array.
			foreach (pSprite s in composeToolSprites)
			{
				s.IsClickable = true;
				s.OnClick += new EventHandler(ChangeComposeTool);
				s.HoverEffect = new Transformation();
				uiManager.Add(s);
			}
			#endregion

			// The status map starts with GridSnap on and Finish, Whistle, NewCombo and DistSnap
			// off. Dictionary.Add throws on a repeated key, so each SoundAdditions value can be
			// added only once here. The five keys match the tags on the five soundAdditionSprites
			// built below.
			soundAdditionStatus = new Dictionary<SoundAdditions, bool>();
			soundAdditionStatus.Add(SoundAdditions.Finish, false);
			soundAdditionStatus.Add(SoundAdditions.Whistle, false);
			soundAdditionStatus.Add(SoundAdditions.NewCombo, false);
			soundAdditionStatus.Add(SoundAdditions.GridSnap, true);
			soundAdditionStatus.Add(SoundAdditions.DistSnap, false);

            // Passes the current AudioEngine.beatSync to the editor control during setup. This
            // runs after the status map has been filled and before the sound selector sprites
            // exist.
            GameBase.EditorControl.BeatSnapChanged(AudioEngine.beatSync);

			//Note Sound Selector
			//This and the compose tool selector are completely different menus.
			#region Note Sound Selector
			soundAdditionSprites = new pSprite[5] {
				new pSprite(content.Load<Texture2D>(@"editor-draw-newcombo"),
					FieldTypes.Window,
					OriginTypes.TopLeft,
					ClockTypes.Game,
					new Vector2(590, 100), 1, true,
					Color.TransparentWhite,SoundAdditions.NewCombo),
				new pSprite(content.Load<Texture2D>(@"editor-sound-whistle"),
					FieldTypes.Window,
					OriginTypes.TopLeft,
					ClockTypes.Game,
					new Vector2(590, 160), 1, true,
					Color.TransparentWhite,SoundAdditions.Whistle),
				new pSprite(content.Load<Texture2D>(@"editor-sound-finish"),
					FieldTypes.Window,
					OriginTypes.TopLeft,
					ClockTypes.Game,
					new Vector2(590, 220), 1, true,
					Color.TransparentWhite,SoundAdditions.Finish),
				new pSprite(content.Load<Texture2D>(@"editor-draw-beatsnap"),
					FieldTypes.Window,
					OriginTypes.TopLeft,
					ClockTypes.Game,
					new Vector2(590, 280), 1, true,
					Color.TransparentWhite,SoundAdditions.GridSnap),
				new pSprite(content.Load<Texture2D>(@"editor-draw-distsnap"),
					FieldTypes.Window,
					OriginTypes.TopLeft,
					ClockTypes.Game,
					new Vector2(590, 340), 1, true,
					Color.TransparentWhite,SoundAdditions.DistSnap)
			};

			#region SoundAdditionState tracking
			// The five toggles sit in a column at x 590 every 60 units (y 100 to 340). Each is
			// tagged with its SoundAdditions value, all share ChangeSoundAddition, and each is
			// added individually.
			foreach (pSprite s in soundAdditionSprites)
			{
				s.IsClickable = true;
				s.OnClick += new EventHandler(ChangeSoundAddition);
				s.HoverEffect = new Transformation();
				uiManager.Add(s);
            }

            // Tooltips are assigned by array index after the loop: 0 is new combo, 3 is grid snap
            // and 4 is distance snap.
            soundAdditionSprites[0].ToolTip = "Force the beginning of a new combo\nShortcut: 'Q', right-click in compose mode";
            soundAdditionSprites[3].ToolTip = "Circles will be snapped to the grid by default.\nShortcut: 'Shift' to temporarily toggle";
            soundAdditionSprites[4].ToolTip = "Distance between consecutive circles will be snapped based on their rhythmical difference.\nShortcut: 'Alt' to temporarily toggle\n'Alt'+Mousewheel adjusts snapping multiplier.\nSnapping multiplier can also be changed by holding 'Alt' and dragging slidebar at the top-right.";
            #endregion
            #endregion
            #endregion

            #region Left Menu
            #region Tooltips
            {
                Vector2 tempv;
                // The text returned by GetTip is rendered into a texture at size 10, within a box
                // the size of GameBase.GamefieldWidth by GamefieldHeight and centred. The
                // resulting sprite is placed at (70, 80) with the WindowNoneExact field type.
                tempSprite = new pSprite(TextRenderer.CreateText( GetTip(),10,new Vector2(GameBase.GamefieldWidth, GameBase.GamefieldHeight),
                    Color.White,true,false,Alignment.Centre,false,out tempv,Color.TransparentWhite,Color.TransparentWhite,0),FieldTypes.WindowNoneExact, 
                    OriginTypes.TopLeft, ClockTypes.Game, new Vector2(70, 80), 1f, false, Color.White);
                // ExactCoordinates is set and the sprite is flagged Disposable before its timed
                // fades are attached.
                tempSprite.ExactCoordinates = true;
                tempSprite.Disposable = true;
                // Worked timing: the first fade holds opacity at 1 from the current GameBase.Time
                // until Time + 10000. The second fade takes it from 1 to 0 between Time + 10000
                // and Time + 10500. The tip therefore stays fully visible for 10000 units and then
                // fades out over 500.
                tempSprite.Transformations.Add(new Transformation(TransformationType.Fade,1,1,GameBase.Time,GameBase.Time + 10000));
                tempSprite.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, GameBase.Time + 10000, GameBase.Time + 10500));
                uiManager.Add(tempSprite);
            }
			#endregion

			#region SeekBar
			// seekbar1 is centred at (320, 470) and uses FieldTypes.WindowScaleOnly. The buttons
			// around it use Window.
			seekbar1 = new pSprite(content.Load<Texture2D>(@"seekbar-over"),
						FieldTypes.WindowScaleOnly,
						OriginTypes.Centre,
						ClockTypes.Game,
						new Vector2(320, 470), 1, true,
						Color.White);
			uiManager.Add(seekbar1);

			// Five bookmark buttons form a row at y 450 (x 150, 170, 190, 210, 240). Each is
			// tagged "bookmark", starts transparent, and uses the same 1.1 to 1 scale click effect
			// as the zoom buttons. Each has its own handler.
			seekAdd = new pSprite(content.Load<Texture2D>(@"editor-timeline-plus"),
									FieldTypes.Window,
									OriginTypes.Centre,
									ClockTypes.Game,
									new Vector2(150, 450), 1, true,
									Color.TransparentWhite, "bookmark");
			seekAdd.IsClickable = true;
			seekAdd.ClickEffect = new Transformation(TransformationType.Scale, 1.1F, 1, 0, 200);
			seekAdd.OnClick += new EventHandler(bookmarkAdd_OnClick);
			seekAdd.HoverEffect = new Transformation();
			seekAdd.ToolTip = "Add new bookmark at current location";
			uiManager.Add(seekAdd);
			seekDel = new pSprite(content.Load<Texture2D>(@"editor-timeline-minus"),
									FieldTypes.Window,
									OriginTypes.Centre,
									ClockTypes.Game,
									new Vector2(170, 450), 1, true,
									Color.TransparentWhite, "bookmark");
			seekDel.IsClickable = true;
			seekDel.ClickEffect = new Transformation(TransformationType.Scale, 1.1F, 1, 0, 200);
			seekDel.HoverEffect = new Transformation();
			seekDel.ToolTip = "Remove bookmark at current location";
			seekDel.OnClick += new EventHandler(bookmarkDelete_OnClick);
			uiManager.Add(seekDel);
			seekPrev = new pSprite(content.Load<Texture2D>(@"editor-timeline-left"),
									FieldTypes.Window,
									OriginTypes.Centre,
									ClockTypes.Game,
									new Vector2(190, 450), 1, true,
									Color.TransparentWhite, "bookmark");
			seekPrev.IsClickable = true;
			seekPrev.ClickEffect = new Transformation(TransformationType.Scale, 1.1F, 1, 0, 200);
			seekPrev.HoverEffect = new Transformation();
			seekPrev.ToolTip = "Seek to previous bookmark";
			seekPrev.OnClick += new EventHandler(bookmarkPrev_OnClick);
			uiManager.Add(seekPrev);
			seekNext = new pSprite(content.Load<Texture2D>(@"editor-timeline-right"),
									FieldTypes.Window,
									OriginTypes.Centre,
									ClockTypes.Game,
									new Vector2(210, 450), 1, true,
									Color.TransparentWhite, "bookmark");
			seekNext.IsClickable = true;
			seekNext.HoverEffect = new Transformation();
			seekNext.ToolTip = "Seek to next bookmark";
			seekNext.ClickEffect = new Transformation(TransformationType.Scale, 1.1F, 1, 0, 200);
			seekNext.OnClick += new EventHandler(bookmarkNext_OnClick);
			uiManager.Add(seekNext);
			seekReset = new pSprite(content.Load<Texture2D>(@"editor-timeline-reset"),
									FieldTypes.Window,
									OriginTypes.Centre,
									ClockTypes.Game,
									new Vector2(240, 450), 1, true,
									Color.TransparentWhite, "bookmark");
			seekReset.IsClickable = true;
			seekReset.HoverEffect = new Transformation();
			seekReset.ToolTip = "Reset all bookmarks";
			seekReset.ClickEffect = new Transformation(TransformationType.Scale, 1.1F, 1, 0, 200);
			seekReset.OnClick += new EventHandler(bookmarkReset_OnClick);
			uiManager.Add(seekReset);
			#endregion

			#region Playback Speed Controls
			// rateArrow starts centred at x 600, directly above the 100 button at (600, 470). The
			// four rate buttons are spaced 40 units apart from x 480.
			rateArrow = new pSprite(content.Load<Texture2D>("editor-rate-arrow"), FieldTypes.Window,
				OriginTypes.Centre, ClockTypes.Game, new Vector2(600, 460), 1, true, Color.White);
			uiManager.Add(rateArrow);

			tempSprite = new pSprite(content.Load<Texture2D>("editor-rate-25"), FieldTypes.Window,
				OriginTypes.Centre, ClockTypes.Game, new Vector2(480, 470), 1, true, Color.White);
			tempSprite.IsClickable = true;
			// All four rate buttons attach the same rateChangeButton handler. Apart from texture
			// and position, they differ only in Tag, which holds 25, 50, 75 or 100.
			tempSprite.Tag = 25;
			tempSprite.OnClick += new EventHandler(rateChangeButton);
			uiManager.Add(tempSprite);
			tempSprite = new pSprite(content.Load<Texture2D>("editor-rate-50"), FieldTypes.Window,
				OriginTypes.Centre, ClockTypes.Game, new Vector2(520, 470), 1, true, Color.White);
			tempSprite.IsClickable = true;
			tempSprite.Tag = 50;
			tempSprite.OnClick += new EventHandler(rateChangeButton);
			uiManager.Add(tempSprite);
			tempSprite = new pSprite(content.Load<Texture2D>("editor-rate-75"), FieldTypes.Window,
				OriginTypes.Centre, ClockTypes.Game, new Vector2(560, 470), 1, true, Color.White);
			tempSprite.IsClickable = true;
			tempSprite.Tag = 75;
			tempSprite.OnClick += new EventHandler(rateChangeButton);
			uiManager.Add(tempSprite);
			tempSprite = new pSprite(content.Load<Texture2D>("editor-rate-100"), FieldTypes.Window,
				OriginTypes.Centre, ClockTypes.Game, new Vector2(600, 470), 1, true, Color.White);
			tempSprite.IsClickable = true;
			tempSprite.Tag = 100;
			tempSprite.OnClick += new EventHandler(rateChangeButton);
			uiManager.Add(tempSprite);
			#endregion

			#region Playback/Testing controls

			// These two effects are each built once and given to the play, pause, stop and test
			// buttons, so all four animate alike. Hover scales from 1 to 1.4 and click from 1.1 to
			// 1.4, both between times 0 and 100 with In easing.
			Transformation hoverEffect = new Transformation(TransformationType.Scale, 1, 1.4F, 0, 100);
			hoverEffect.Easing = EasingTypes.In;

			Transformation clickEffect = new Transformation(TransformationType.Scale, 1.1F, 1.4F, 0, 100);
			clickEffect.Easing = EasingTypes.In;

			// The transport buttons are centred on y 470 at x 350, 375, 400 and 430, just left of
			// the rate buttons.
			tempSprite = new pSprite(content.Load<Texture2D>(@"editor-button-play"),
					FieldTypes.Window,
					OriginTypes.Centre,
					ClockTypes.Game,
					new Vector2(350, 470), 1, true,
					Color.White);
			tempSprite.IsClickable = true;
			tempSprite.ClickEffect = clickEffect;
			tempSprite.HoverEffect = hoverEffect;
			tempSprite.OnClick += new EventHandler(buttonPlay_OnClick);
			uiManager.Add(tempSprite);

			tempSprite = new pSprite(content.Load<Texture2D>(@"editor-button-pause"),
					FieldTypes.Window,
					OriginTypes.Centre,
					ClockTypes.Game,
					new Vector2(375, 470), 1, true,
					Color.White);
			tempSprite.IsClickable = true;
			tempSprite.ClickEffect = clickEffect;
			tempSprite.HoverEffect = hoverEffect;
			tempSprite.OnClick += new EventHandler(buttonPause_OnClick);
			uiManager.Add(tempSprite);

			tempSprite = new pSprite(content.Load<Texture2D>(@"editor-button-stop"),
					FieldTypes.Window,
					OriginTypes.Centre,
					ClockTypes.Game,
					new Vector2(400, 470), 1, true,
					Color.White);
			tempSprite.IsClickable = true;
			tempSprite.ClickEffect = clickEffect;
			tempSprite.HoverEffect = hoverEffect;
			tempSprite.OnClick += new EventHandler(buttonStop_OnClick);
			uiManager.Add(tempSprite);

			tempSprite = new pSprite(content.Load<Texture2D>(@"editor-button-test"),
					FieldTypes.Window,
					OriginTypes.Centre,
					ClockTypes.Game,
					new Vector2(430, 470), 1, true,
					Color.White);
			tempSprite.IsClickable = true;
			tempSprite.ClickEffect = clickEffect;
			tempSprite.HoverEffect = hoverEffect;
			tempSprite.OnClick += new EventHandler(buttonTest_OnClick);
			uiManager.Add(tempSprite);

			#endregion

			#region Beat divisor slider (left)


			// The slider bar receives uiManager, the values 1, 8 and 1, a position of (450, 25)
			// and 140.
			beatDivisorSlider = new pSliderBar(uiManager, 1, 8, 1, new Vector2(450, 25), 140);

			// Adding the slider to GameBase.Game.Components puts it in the XNA game's component
			// collection. The framework calls its update and draw methods each frame if it
			// implements those interfaces.
			GameBase.Game.Components.Add(beatDivisorSlider);
			// The divisor title and beatDivisorText are tagged Menus.Compose. The title is scaled
			// to 0.8 after construction, and the divisor text starts empty at (600, 15).
			sliderBarTitle = new pSprite(GameBase.SmallFont,
                "Beat Snap Divisor:", FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(440, 0), 1, true, Color.TransparentWhite, Menus.Compose);
			sliderBarTitle.CurrentScale = 0.8F;
			uiManager.Add(sliderBarTitle);

			beatDivisorText = new pSprite(GameBase.SmallFont, "", FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(600, 15), 1, true, Color.TransparentWhite, Menus.Compose);
			uiManager.Add(beatDivisorText);

			// The break-time button fades from 0.8 to 1 on both hover and click. Its tooltip
			// states that the cursor must already be between two notes.
			tempSprite = new pSprite(content.Load<Texture2D>(@"editor-break-time"),
							FieldTypes.Window,
							OriginTypes.Centre,
							ClockTypes.Game,
							new Vector2(520, 50), 1, true,
							Color.TransparentWhite, Menus.Compose);
			tempSprite.IsClickable = true;
			tempSprite.ClickEffect = new Transformation(TransformationType.Fade, 0.8F, 1, 0, 200);
			tempSprite.HoverEffect = new Transformation(TransformationType.Fade, 0.8F, 1, 0, 200);
			tempSprite.OnClick += new EventHandler(insertBreakTime_OnClick);
			tempSprite.ToolTip = "Click this button to add a break period at the current\ncursor position.  You must already be between two notes - the length of\nthe break will automatically be calculated.";
			uiManager.Add(tempSprite);
			#endregion

			#region Background Changer
			// Both design buttons are centred on x 320 (background at y 310, colour at y 340) and
			// scale from 1 to 1.3 on hover and click. They are tagged Menus.Design like the panel
			// text above.
			tempSprite = new pSprite(content.Load<Texture2D>(@"editor-design-background"),
					FieldTypes.Window,
					OriginTypes.Centre,
					ClockTypes.Game,
					new Vector2(320, 310), 1, true,
					Color.TransparentWhite, Menus.Design);
			tempSprite.IsClickable = true;
			tempSprite.ClickEffect = new Transformation(TransformationType.Scale, 1, 1.3F, 0, 200);
			tempSprite.HoverEffect = new Transformation(TransformationType.Scale, 1, 1.3F, 0, 200);
			tempSprite.OnClick += new EventHandler(insertBackground_OnClick);
			uiManager.Add(tempSprite);
			tempSprite = new pSprite(content.Load<Texture2D>(@"editor-design-colour"),
					FieldTypes.Window,
					OriginTypes.Centre,
					ClockTypes.Game,
					new Vector2(320, 340), 1, true,
					Color.TransparentWhite, Menus.Design);
			tempSprite.IsClickable = true;
			tempSprite.ClickEffect = new Transformation(TransformationType.Scale, 1, 1.3F, 0, 200);
			tempSprite.HoverEffect = new Transformation(TransformationType.Scale, 1, 1.3F, 0, 200);
			tempSprite.OnClick += new EventHandler(changeColour_OnClick);
			uiManager.Add(tempSprite);
			#endregion
			#endregion
			#endregion
			#endregion
        }
		#endregion
    }
}
