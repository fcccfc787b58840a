/*
 * Four categories a symbol can fall into, with DontCare as zero.
 */
namespace osu_common.Libraries.NetLib
{
    internal enum SymbolType
    {
        DontCare,
        Delimiter,
        Separator,
	    WhiteSpace
    }
}
