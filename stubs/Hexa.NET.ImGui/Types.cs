// Stand-in for the Hexa.NET.ImGui binding: the IO, style, font and draw-data handles. Each "Ptr"
// wraps the stand-in's own object, so setting a member through a copy changes the shared state.
using System;
using System.Collections.Generic;
using System.Numerics;

namespace Hexa.NET.ImGui
{
    public struct ImDrawVert
    {
        public Vector2 Pos;
        public Vector2 Uv;
        public uint Col;
    }

    public struct ImFontConfig
    {
        public byte FontDataOwnedByAtlas;
        public float GlyphMaxAdvanceX;
        public float RasterizerMultiply;
        public float RasterizerDensity;
        public byte MergeMode;
    }

    public struct ImFontPtr
    {
        /// <summary>0 when no font is set.</summary>
        public nint Handle;

        public ImFontPtr(nint handle) => Handle = handle;
    }

    public sealed class ImFontAtlas
    {
        internal readonly List<nint> Fonts = new List<nint>();
        private nint _nextHandle = 1;

        internal ImFontPtr Add(bool merge)
        {
            // A merged font adds its glyphs to the last font instead of making a new one.
            if (merge && Fonts.Count > 0)
                return new ImFontPtr(Fonts[Fonts.Count - 1]);

            Fonts.Add(_nextHandle);
            return new ImFontPtr(_nextHandle++);
        }
    }

    public struct ImFontAtlasPtr
    {
        private readonly ImFontAtlas _atlas;

        internal ImFontAtlasPtr(ImFontAtlas atlas) => _atlas = atlas;

        public unsafe ImFontPtr AddFontFromMemoryTTF(void* fontData, int fontDataSize, ref ImFontConfig config)
            => _atlas.Add(config.MergeMode != 0);

        public ImFontPtr AddFontDefault(ref ImFontConfig config) => _atlas.Add(config.MergeMode != 0);

        public void RemoveFont(ImFontPtr font) => _atlas.Fonts.Remove(font.Handle);
    }

    public sealed class ImGuiIO
    {
        public ImGuiConfigFlags ConfigFlags;
        public Vector2 DisplaySize;
        public float DeltaTime = 1f / 60f;
        internal readonly ImFontAtlas Fonts = new ImFontAtlas();
    }

    public struct ImGuiIOPtr
    {
        private readonly ImGuiIO _io;

        internal ImGuiIOPtr(ImGuiIO io) => _io = io;

        public ImGuiConfigFlags ConfigFlags { get => _io.ConfigFlags; set => _io.ConfigFlags = value; }
        public Vector2 DisplaySize { get => _io.DisplaySize; set => _io.DisplaySize = value; }
        public float DeltaTime { get => _io.DeltaTime; set => _io.DeltaTime = value; }
        public float Framerate => _io.DeltaTime > 0 ? 1f / _io.DeltaTime : 0f;
        public ImFontAtlasPtr Fonts => new ImFontAtlasPtr(_io.Fonts);

        // No window of the stand-in is ever under the pointer or focused for typing.
        public bool WantCaptureMouse => false;
        public bool WantCaptureKeyboard => false;
        public bool WantTextInput => false;
    }

    public sealed class ImGuiStyle
    {
        public readonly Vector4[] Colors = new Vector4[(int)ImGuiCol.Count];
        public float WindowRounding = 0f;
        public Vector2 WindowPadding = new Vector2(8, 8);
        public Vector2 FramePadding = new Vector2(4, 3);
        public Vector2 ItemSpacing = new Vector2(8, 4);
    }

    public struct ImGuiStylePtr
    {
        private readonly ImGuiStyle _style;

        internal ImGuiStylePtr(ImGuiStyle style) => _style = style;

        public Span<Vector4> Colors => _style.Colors;

        public void ScaleAllSizes(float scale)
        {
            _style.WindowRounding *= scale;
            _style.WindowPadding *= scale;
            _style.FramePadding *= scale;
            _style.ItemSpacing *= scale;
        }
    }

    /// <summary>What one frame drew: the stand-in lays out no geometry, so it holds no command lists.</summary>
    public struct ImDrawDataPtr
    {
        public int CmdListsCount;
        public Vector2 DisplaySize;
        public ImDrawListPtr[] CmdLists;
    }

    public struct ImDrawListPtr
    {
        public ImDrawVert[] VtxBuffer;
        public ushort[] IdxBuffer;
    }

    public sealed class ImGuiContext
    {
        internal readonly ImGuiIO IO = new ImGuiIO();
        internal readonly ImGuiStyle Style = new ImGuiStyle();
        internal readonly Stack<string> Windows = new Stack<string>();
        internal readonly Stack<int> Ids = new Stack<int>();
        internal readonly Dictionary<int, bool> OpenNodes = new Dictionary<int, bool>();
        internal int TreeDepth;
        internal int StyleColors;
        internal int ItemFlags;
        internal int Fonts;
        internal bool InFrame;
    }

    public struct ImGuiContextPtr
    {
        internal readonly ImGuiContext Context;

        internal ImGuiContextPtr(ImGuiContext context) => Context = context;
    }
}
