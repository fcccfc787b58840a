/*
 * Holds a client's name and the GeckoNet protocol version it uses.
 */
namespace GeckoNet.Common.Data.User;

public class UserClientInformation
{
	public string ClientName;
	public int GeckoNetProtocolVersion;
}
