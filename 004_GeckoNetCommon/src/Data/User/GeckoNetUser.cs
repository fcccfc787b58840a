using MessagePack;

namespace GeckoNet.Common.Data.User;

public class GeckoNetUser
{
    public int UserId;
    public UserClientInformation ClientInformation;
}

// This type only exists to isolate the classes that need to be sent/serialized over the network only
[MessagePackObject]
public class UserClientInformation
{
    [Key(0)]
    public string? ClientName { get; set; }
    
    [Key(1)]
    public int GeckoNetProtocolVersion { get; set; }
}
