/*
 * OpenXR manager states: Failed is negative, Off is zero.
 */
namespace GeckoEngine.OpenXR;

public enum XRManagerStatus : sbyte
{
    Active = 2,
    Idle = 1,
    Off = 0,
    Failed = -1
}
