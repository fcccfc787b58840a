namespace osu.GameModes.Play.Rulesets.GaldaRexWorld
{
    /// <summary>
    /// Creates the right IModelRenderer for the current graphics backend
    /// (GameBase.OGL / GameBase.DX11).
    /// </summary>
    internal static class ModelRendererFactory
    {
        public static IModelRenderer Create()
        {
            if (GameBase.OGL)  return new ModelRendererOpenGL();
            if (!GameBase.DX11) return new ModelRendererDirectX();
            return new ModelRendererDirectX11();
        }
    }
}
