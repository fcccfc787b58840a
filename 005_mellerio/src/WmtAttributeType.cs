/// <summary>
/// Data types of Windows Media attributes, in the order of the Windows Media Format SDK.
/// </summary>
public enum WmtAttributeType
{
    WMT_TYPE_DWORD = 0,
    WMT_TYPE_STRING = 1,
    WMT_TYPE_BINARY = 2,
    WMT_TYPE_BOOL = 3,
    WMT_TYPE_QWORD = 4,
    WMT_TYPE_WORD = 5,
    WMT_TYPE_GUID = 6
}
