// Stand-in for the XNA framework: GameServiceContainer, services registered by type.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public class GameServiceContainer : IServiceProvider
    {
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider)
        {
            if (!type.IsInstanceOfType(provider))
                throw new ArgumentException("The provider does not implement the service type.", nameof(provider));

            _services.Add(type, provider);
        }

        public void AddService<T>(T provider) => AddService(typeof(T), provider);

        public object GetService(Type type) => _services.TryGetValue(type, out object service) ? service : null;

        public T GetService<T>() where T : class => (T)GetService(typeof(T));

        public void RemoveService(Type type) => _services.Remove(type);
    }
}
