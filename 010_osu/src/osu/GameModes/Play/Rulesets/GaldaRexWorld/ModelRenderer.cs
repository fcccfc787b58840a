/*
 * Wraps one concrete IModelRenderer backend chosen by ModelRendererFactory, forwarding every debug
 * flag, pose value and Update, Draw and Dispose call to it. Because all settings live in the
 * backend, Load copies them onto a freshly created backend before disposing the old one and
 * loading the model into the new one.
 */
using System;
using osu.GameModes.Play.Rulesets.GaldaRexWorld;

namespace osu.GameModes.Play.Rulesets.GaldaRexWorld
{
    /// <summary>
    /// Backend-agnostic model renderer.
    ///
    /// Uses IModelRenderer + factory so successive Load() calls can
    /// switch backend if the GraphicsMode changed between plays.
    /// </summary>
    internal sealed class ModelRenderer : IModelRenderer, IDisposable
    {
        /// <summary>
        /// Set in the constructor and replaced only in Load. Every member reads or writes through
        /// it.
        /// </summary>
        private IModelRenderer impl;

        /// <summary>
        /// Like every property below, this holds no value of its own: it reads and writes the
        /// current backend, so a value survives a backend change only because Load copies it.
        /// </summary>
        public bool DebugDisableCulling
        {
            get { return impl.DebugDisableCulling; }
            set { impl.DebugDisableCulling = value; }
        }
        public bool DebugFrontFaceCW
        {
            get { return impl.DebugFrontFaceCW; }
            set { impl.DebugFrontFaceCW = value; }
        }
        public bool DebugWireframe
        {
            get { return impl.DebugWireframe; }
            set { impl.DebugWireframe = value; }
        }
        public bool DebugDrawAxis
        {
            get { return impl.DebugDrawAxis; }
            set { impl.DebugDrawAxis = value; }
        }
        public bool DebugDrawTriFallback
        {
            get { return impl.DebugDrawTriFallback; }
            set { impl.DebugDrawTriFallback = value; }
        }
        public bool DebugForceNoTexture
        {
            get { return impl.DebugForceNoTexture; }
            set { impl.DebugForceNoTexture = value; }
        }
        public bool AutoSpinEnabled
        {
            get { return impl.AutoSpinEnabled; }
            set { impl.AutoSpinEnabled = value; }
        }

        /// <summary>
        /// Pose values are forwarded the same way, and ResetPose resets them on the backend.
        /// </summary>
        public float UserScaleMultiplier
        {
            get { return impl.UserScaleMultiplier; }
            set { impl.UserScaleMultiplier = value; }
        }
        public float UserRotationXDeg
        {
            get { return impl.UserRotationXDeg; }
            set { impl.UserRotationXDeg = value; }
        }
        public float UserRotationYDeg
        {
            get { return impl.UserRotationYDeg; }
            set { impl.UserRotationYDeg = value; }
        }
        public float UserRotationZDeg
        {
            get { return impl.UserRotationZDeg; }
            set { impl.UserRotationZDeg = value; }
        }
        public float UserOffsetX
        {
            get { return impl.UserOffsetX; }
            set { impl.UserOffsetX = value; }
        }
        public float UserOffsetY
        {
            get { return impl.UserOffsetY; }
            set { impl.UserOffsetY = value; }
        }

        public void ResetPose() { impl.ResetPose(); }


        /// <summary>
        /// Asks the factory for a backend matching the current graphics settings before loading, so
        /// a mode change between plays takes effect on the next Load.
        /// </summary>
        public void Load(string objPath, string diffusePngPath)
        {
            // Re-evaluate which backend is correct NOW and swap if needed.
            IModelRenderer ideal = ModelRendererFactory.Create();
            // This compares references, and Create constructs a new object on every call, so the
            // two never match and the new backend is always adopted.
            if (ideal != impl)
            {
                // Carry debug state across to the new backend.
                ideal.DebugDisableCulling   = impl.DebugDisableCulling;
                ideal.DebugFrontFaceCW      = impl.DebugFrontFaceCW;
                ideal.DebugWireframe        = impl.DebugWireframe;
                ideal.DebugDrawAxis         = impl.DebugDrawAxis;
                ideal.DebugDrawTriFallback  = impl.DebugDrawTriFallback;
                ideal.DebugForceNoTexture   = impl.DebugForceNoTexture;
                ideal.AutoSpinEnabled       = impl.AutoSpinEnabled;
                ideal.UserScaleMultiplier   = impl.UserScaleMultiplier;
                ideal.UserRotationXDeg      = impl.UserRotationXDeg;
                ideal.UserRotationYDeg      = impl.UserRotationYDeg;
                ideal.UserRotationZDeg      = impl.UserRotationZDeg;
                ideal.UserOffsetX           = impl.UserOffsetX;
                ideal.UserOffsetY           = impl.UserOffsetY;
                // The old backend is disposed only after all of its values have been read.
                impl.Dispose();
                impl = ideal;
            }

            // The model is loaded only into the backend that will draw it.
            impl.Load(objPath, diffusePngPath);
        }

        public void Update(float elapsedMs) { impl.Update(elapsedMs); }
        public void Draw()                  { impl.Draw(); }
        public void Dispose()               { impl.Dispose(); }

        /// <summary>
        /// The backend is fixed by the graphics settings at construction until the next Load.
        /// </summary>
        public ModelRenderer()
        {
            impl = ModelRendererFactory.Create();
        }
    }
}
