/*
 * Defines the pipe name and the message-type codes that the client and server share. SendMessage
 * sends a type as its int value, so only the numbers travel on the pipe.
 */
namespace MTIPC
{
    public class IpcCommon
    {
        public const string PipeName = "mtipc";

        /// <summary>
        /// The first 18 members take values 0 to 17 in order, so inserting or reordering them
        /// changes the codes sent.
        /// </summary>
        public enum MessageType
        {
            Hello,
            CheckEditor,
            ReadHOM, 
            ReadBeatmap, 
            ReadBookmarks, 
            ReadControlPoints, 
            ReadObjects, 
            ReadClipboard,
            ReadSelected,
            ReadHovered, 
            ReadSliderPlacement,
            ProcessTitle,
            BeatDivisor,
            EditorTime,
            GridSize,
            DistanceSpacing,
            ComposeTool,
            SnapPosition,

            /// <summary>
            /// Each alias reuses an existing value, so Handshake and Hello both send 0;
            /// ReadClipboard has no alias.
            /// </summary>
            Handshake = Hello,
            IsEditing = CheckEditor,
            GameConstants = ReadHOM,
            BeatmapInfo = ReadBeatmap,
            Bookmarks = ReadBookmarks,
            TimingPoints = ReadControlPoints,
            HitObjects = ReadObjects,
            NewSelectedObjects = ReadSelected,
            NewHoverObject = ReadHovered,
            NewSliderCircle = ReadSliderPlacement,
            WindowTitle = ProcessTitle,
            NewBeatSnapDivisor = BeatDivisor,
            GetTime = EditorTime,
            NewGridSize = GridSize,
            NewDistanceSpacing = DistanceSpacing,
            NewComposeTool = ComposeTool,
            NewSnapPosition = SnapPosition
        }
    }
}
