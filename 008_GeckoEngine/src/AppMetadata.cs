/*
 * Required name, identifier and integer version fields describing the application and the engine.
 */
namespace GeckoEngine;

public class AppMetadata
{
    public required string AppName;
    public required string AppIdentifier;
    public required int AppVersion;

    public required string EngineName;
    public required int EngineVersion;
}
