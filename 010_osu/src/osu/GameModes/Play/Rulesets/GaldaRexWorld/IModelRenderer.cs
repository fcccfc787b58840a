/*
 * Declares the contract for a disposable 3D model renderer. It loads a mesh and a texture from
 * files, then updates and draws each frame. It also exposes user pose adjustments, debug render
 * switches and automatic spinning.
 */
using System;

namespace osu.GameModes.Play.Rulesets.GaldaRexWorld
{
    // ===================== Renderer abstraction =====================
    interface IModelRenderer : IDisposable
    {
        void Load(string objPath, string diffusePngPath);
        /// <summary>
        /// Elapsed time is a float, so fractional milliseconds can be passed.
        /// </summary>
        void Update(float elapsedMs);
        void Draw();
        float UserScaleMultiplier { get; set; }
        float UserRotationXDeg { get; set; }
        float UserRotationYDeg { get; set; }
        float UserRotationZDeg { get; set; }
        float UserOffsetX { get; set; }
        float UserOffsetY { get; set; }
        void ResetPose();

        // Debug/diagnostics
        bool DebugDisableCulling { get; set; }
        bool DebugFrontFaceCW { get; set; }
        bool DebugWireframe { get; set; }
        bool DebugDrawAxis { get; set; }
        bool DebugDrawTriFallback { get; set; }
        bool DebugForceNoTexture { get; set; }

        bool AutoSpinEnabled { get; set; }
    }
}
