namespace MTIPC
{
    public class IpcCommon
    {
        public const string PipeName = "mtipc";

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
            SnapPosition
        }
    }
}
