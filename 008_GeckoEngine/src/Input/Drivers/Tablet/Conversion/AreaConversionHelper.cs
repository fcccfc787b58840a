/*
 * Creates one instance of every type in this assembly, other than the interface itself, that
 * implements IAreaConverter, once, when the class is first used. Each such type needs a public
 * parameterless constructor.
 */
using System.Reflection;
using OpenTabletDriver.Plugin.Output;
using OpenTabletDriver.Plugin.Tablet;

namespace GeckoEngine.Input.Drivers.Tablet.Conversion;

public static class AreaConversionHelper
{
    public static readonly IAreaConverter[] Converters 
        = Assembly.GetExecutingAssembly().GetTypes().Where(t => t != typeof(IAreaConverter) && t.IsAssignableTo(typeof(IAreaConverter)))
            .Select(type => (IAreaConverter)Activator.CreateInstance(type)!)
            .ToArray();
}
