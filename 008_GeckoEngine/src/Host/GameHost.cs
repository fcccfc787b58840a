/*
 * Holds which IGameHost type to create and makes a new instance of it on each CreateHost call. The
 * static constructor sets DesktopGameHost as the default, so SetHostType must be called before
 * CreateHost for another type to be used.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace GeckoEngine.Host
{
    public static class GameHost
    {
        private static Type _type;

        static GameHost()
        {
            SetHostType<DesktopGameHost>();
        }

        /// <summary>
        /// The attribute keeps the public parameterless constructor through trimming, which
        /// Activator.CreateInstance needs.
        /// </summary>
        public static void SetHostType<
            [DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicParameterlessConstructor)]
            TGameHost>()
            where TGameHost : IGameHost, new()
        {
            _type = typeof(TGameHost);
        }

        public static IGameHost CreateHost()
        {
            return (IGameHost) (Activator.CreateInstance(_type) ?? throw new Exception("GameHost was null?"));
        }
    }
}
