/*
 * The model renderer for the DirectX 11 back-end, plain: DirectX 11 draws only on Windows, and this machine
 * draws with OpenGL. It loads the model and keeps the pose and spin as the other renderers do; Draw draws nothing.
 */
namespace osu.GameModes.Play.Rulesets.GaldaRexWorld
{
    internal sealed class ModelRendererDirectX11 : IModelRenderer
    {
        private SimpleObjModel model;
        private float angle;
        private bool autoSpinEnabled = true;

        public bool DebugDisableCulling { get; set; }
        public bool DebugFrontFaceCW { get; set; }
        public bool DebugWireframe { get; set; }
        public bool DebugDrawAxis { get; set; } = true;
        public bool DebugDrawTriFallback { get; set; } = true;
        public bool DebugForceNoTexture { get; set; }

        public float UserScaleMultiplier { get; set; } = 1f;
        public float UserRotationXDeg { get; set; }
        public float UserRotationYDeg { get; set; }
        public float UserRotationZDeg { get; set; }
        public float UserOffsetX { get; set; }
        public float UserOffsetY { get; set; }

        // Turning auto-spin off resets the spin angle.
        public bool AutoSpinEnabled
        {
            get { return autoSpinEnabled; }
            set
            {
                if (autoSpinEnabled && !value)
                    angle = 0f;
                autoSpinEnabled = value;
            }
        }

        public void Load(string objPath, string diffusePngPath)
        {
            model = SimpleObjModel.Load(objPath);
        }

        public void ResetPose()
        {
            UserScaleMultiplier = 1f;
            UserRotationXDeg = 0f;
            UserRotationYDeg = 0f;
            UserRotationZDeg = 0f;
            UserOffsetX = 0f;
            UserOffsetY = 0f;
        }

        public void Update(float elapsedMs)
        {
            if (autoSpinEnabled)
                angle += (elapsedMs / 100f) * 0.04f;
        }

        public void Draw()
        {
        }

        public void Dispose()
        {
            model = null;
        }
    }
}
