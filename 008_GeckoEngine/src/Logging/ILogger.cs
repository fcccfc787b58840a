/*
 * The name the client gives the engine's logger. The engine itself logs through NotEnoughLogs'
 * Logger (GeckoGame.Logger), so nothing implements this yet.
 */
namespace GeckoEngine.Logging;

public interface ILogger
{
}
