using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Services
{
    /// <summary>
    /// Holds the services of the running game, each under the type it was registered with.
    /// </summary>
    public class ServiceLocator
    {
        private static ServiceLocator instance;

        private readonly Dictionary<Type, IProvider> services;

        public static ServiceLocator Instance
        {
            get { return instance; }
        }

        private ServiceLocator(Dictionary<Type, IProvider> i_services)
        {
            services = new Dictionary<Type, IProvider>(i_services);
        }

        /// <summary>
        /// Replaces the running services: the previous ones are destroyed, then every new provider
        /// gets Awake and after that Start, so a provider may look up the others in Start and, as
        /// the instance is set first, in Awake.
        /// </summary>
        public static void Boot(Dictionary<Type, IProvider> i_services)
        {
            if (instance != null)
            {
                foreach (IProvider provider in instance.services.Values)
                {
                    provider.Destroy();
                }
            }

            instance = new ServiceLocator(i_services);

            foreach (IProvider provider in instance.services.Values)
            {
                provider.Awake();
            }
            foreach (IProvider provider in instance.services.Values)
            {
                provider.Start();
            }
        }

        /// <summary>
        /// Returns the service registered under T, or the default of T when there is none.
        /// </summary>
        public T GetService<T>()
        {
            IProvider provider;
            if (services.TryGetValue(typeof(T), out provider))
            {
                return (T)provider;
            }
            return default(T);
        }
    }
}
