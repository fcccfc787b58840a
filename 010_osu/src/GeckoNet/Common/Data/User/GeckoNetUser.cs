/*
 * Pairs a user id with that user's client name and protocol version.
 */
namespace GeckoNet.Common.Data.User;

public class GeckoNetUser
{
    public int UserId;
    public UserClientInformation ClientInformation;
}
