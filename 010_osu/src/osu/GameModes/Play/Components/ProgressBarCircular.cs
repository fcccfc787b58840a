/*
 * Each frame, this control builds a filled pie wedge from the stored progress value and draws it
 * as a triangle fan centred on a skinned overlay sprite. The wedge is drawn either through an XNA
 * BasicEffect or through immediate-mode OpenGL. SetProgress only stores the value, and Draw reads
 * it together with the overlay's scaled position and alpha. The Direct3D effect and its matrices
 * are built at construction, rebuilt on device reload and disposed on unload, so the device events
 * stay subscribed until Dispose removes them.
 */
using System;
using System.Collections.Generic;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.OpenGl;

namespace osu.GameModes.Play.Components
{
    public class ProgressBarCircular : ProgressBar
    {
        /// <summary>
        /// One step is 2π/40, so a full turn is approximated by 40 rim segments of 9 degrees each.
        /// </summary>
        const float da = (float)Math.PI * (2.0f / 40f);
        /// <summary>
        /// Minus π/2 points straight up because screen y grows downward; every sweep starts here.
        /// </summary>
        const float startAngle = -(float)Math.PI / 2;
        const uint GL_TRIANGLE_FAN = 6;

        /// <summary>
        /// Computed once at construction, so later changes to the window ratio do not resize an
        /// existing meter.
        /// </summary>
        readonly float radius = 10 * GameBase.WindowRatio;

        Color col = new Color(255, 255, 255, 150);

        BasicEffect basicEffect;
        Matrix projectionMatrix, viewMatrix, worldMatrix;

        /// <summary>
        /// The overlay's scaled screen position, refreshed at the start of every Draw and used as
        /// the fan's centre vertex.
        /// </summary>
        float xsc, ysc;

        List<VertexPositionColor> pointList;
        short[] triangleListIndices;

        float value;
        pSprite overlay;
        internal ProgressBarCircular(SpriteManager spriteManager, Vector2 position)
            : base(spriteManager, ProgressBarTypes.Pie)
        {
            overlay = new pSprite(
                SkinManager.LoadCurrentMode("circularmetre"),
                FieldTypes.StandardSnapRight,
                OriginTypes.Centre,
                ClockTypes.Game,
                position,
                0.95f,
                true,
                Color.White);

            Position = position;
            spriteManager.Add(overlay);
            Initialize();

            GameBase.OnReload += GameBase_OnReload;
            GameBase.OnUnload += GameBase_OnUnload;
        }

        /// <summary>
        /// The effect is disposed only when the flag is set, which matches the condition under
        /// which the reload handler calls Initialize to recreate it.
        /// </summary>
        void GameBase_OnUnload(bool b)
        {
            if (b && basicEffect != null)
                basicEffect.Dispose();
        }

        void GameBase_OnReload(bool b)
        {
            if (b)
                Initialize();
        }

        private void Initialize()
        {
            if (GameBase.D3D)
            {
                basicEffect = new BasicEffect(GameBase.graphics.GraphicsDevice, null);
                basicEffect.VertexColorEnabled = true;

                viewMatrix = Matrix.CreateLookAt(new Vector3(0, 0, 1), Vector3.Zero, Vector3.Up);
                // Top 0 and bottom equal to the viewport height let vertices be given directly in
                // screen pixels with y pointing down, matching the overlay's coordinates.
                projectionMatrix = Matrix.CreateOrthographicOffCenter(0, GameBase.graphics.GraphicsDevice.Viewport.Width, GameBase.graphics.GraphicsDevice.Viewport.Height, 0, 1.0f, 1000.0f);
                worldMatrix = Matrix.CreateTranslation(0, 0, 0);

                basicEffect.World = worldMatrix;
                basicEffect.View = viewMatrix;
                basicEffect.Projection = projectionMatrix;
            }
        }

        ~ProgressBarCircular()
        {
            Dispose(true);
        }

        public override void Dispose()
        {
            Dispose(false);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Both the finalizer and the public Dispose reach this method, which releases the sprite
        /// manager and the effect and unhooks the device events; the flag is not read.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            spriteManager.Dispose();

            if (basicEffect != null)
                basicEffect.Dispose();

            GameBase.OnReload -= GameBase_OnReload;
            GameBase.OnUnload -= GameBase_OnUnload;
        }

        internal override void Draw()
        {
            try
            {
                xsc = overlay.CurrentPositionScaled.X;
                ysc = overlay.CurrentPositionScaled.Y;

                // The stored value is converted to an end angle measured from the top. For
                // example, 0.25 gives 0 (pointing right), and -0.25 gives -π, which makes the up
                // flag true.
                float l = (float)((this.value * 2 * Math.PI) + startAngle);
                bool up = l < startAngle;

                // Alpha is the sprite manager alpha times the overlay alpha times 0.6, so fully
                // visible parts give 1 × 255 × 0.6 = 153.
                col = up
                          ? new Color(199, 255, 47, (byte)(spriteManager.Alpha * overlay.CurrentColour.A * 0.6))
                          : new Color(255, 255, 255, (byte)(spriteManager.Alpha * overlay.CurrentColour.A * 0.6));

                if (GameBase.D3D)
                {
                    pointList = new List<VertexPositionColor>();
                    pointList.Add(new VertexPositionColor(new Vector3(xsc, ysc, 0), col));

                    if (up)
                    {
                        // For negative progress, the loop walks from the end angle up to the top
                        // so that the rim vertices still increase in angle. It then closes the fan
                        // exactly at the top.
                        for (float a = l; a < startAngle; a += da)
                            pointList.Add(new VertexPositionColor(new Vector3((float)(xsc + Math.Cos(a) * radius), (float)(ysc + Math.Sin(a) * radius), 0), col));

                        pointList.Add(new VertexPositionColor(new Vector3((float)(xsc + Math.Cos(startAngle) * radius), (float)(ysc + Math.Sin(startAngle) * radius), 0), col));
                    }
                    else
                    {
                        for (float a = startAngle; a < l; a += da)
                            pointList.Add(new VertexPositionColor(new Vector3((float)(xsc + Math.Cos(a) * radius), (float)(ysc + Math.Sin(a) * radius), 0), col));

                        pointList.Add(new VertexPositionColor(new Vector3((float)(xsc + Math.Cos(l) * radius), (float)(ysc + Math.Sin(l) * radius), 0), col));
                    }

                    // Zero progress adds only the centre and the end point, which is two vertices
                    // and no triangle, so nothing is drawn.
                    if (pointList.Count < 3) return;

                    // The indices are simply 0 to n−1. A fan of n vertices yields n−2 triangles,
                    // which is why that count is passed below.
                    triangleListIndices = new short[pointList.Count];
                    for (var i = (short)0; i < pointList.Count; i++)
                        triangleListIndices[i] = i;

                    // Destination blending by inverse source alpha lets the translucent wedge
                    // blend over whatever is already drawn beneath it.
                    GameBase.graphics.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
                    basicEffect.Begin();
                    foreach (EffectPass pass in basicEffect.CurrentTechnique.Passes)
                    {
                        pass.Begin();
                        GameBase.graphics.GraphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleFan, pointList.ToArray(), 0, pointList.Count, triangleListIndices, 0, pointList.Count - 2);
                        pass.End();
                    }
                    basicEffect.End();
                }
                else
                {
                    Gl.glBegin(GL_TRIANGLE_FAN);

                    Gl.glColor4ub(col.R, col.G, col.B, col.A);
                    Gl.glVertex2d(xsc, ysc);

                    if (up)
                    {
                        // Unlike the Direct3D path, this branch walks downward from the top
                        // towards the end angle. Both directions then close the fan on the shared
                        // end vertex below.
                        for (float a = startAngle; a > l; a -= da)
                            Gl.glVertex2d(xsc + Math.Cos(a) * radius, ysc + Math.Sin(a) * radius);
                    }
                    else
                    {
                        for (float a = startAngle; a < l; a += da)
                            Gl.glVertex2d(xsc + Math.Cos(a) * radius, ysc + Math.Sin(a) * radius);
                    }

                    Gl.glVertex2d(xsc + Math.Cos(l) * radius, ysc + Math.Sin(l) * radius);

                    Gl.glEnd();
                }
            }
            catch (InvalidOperationException)
            { }
        }

        internal override void SetProgress(float progress)
        {
            // The value is stored without clamping, and Draw treats it as a fraction of a full
            // turn whose sign picks the sweep direction.
            value = progress;
        }
    }
}
