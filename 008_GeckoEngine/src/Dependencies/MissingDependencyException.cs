/*
 * Raised when a dependency lookup finds nothing; the message names the missing type.
 */
namespace GeckoEngine.Dependencies;

public class MissingDependencyException : Exception
{
    public MissingDependencyException(Type depType) : base("Could not find a dependency of type " + depType.Name + ".")
    {
    }
}
