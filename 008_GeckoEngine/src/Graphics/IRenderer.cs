using System.Drawing;
using GeckoEngine.Textures;

namespace GeckoEngine.Graphics;

public interface IRenderer {
	public void DrawTexture(Texture texture, DrawInfo info, Color color, float depth);

	// Handles drawing an "untextured" layer - aka just drawing a rectangle with a colour/tint.
	public void DrawUntextured(DrawInfo info, Color color, float depth);
}
