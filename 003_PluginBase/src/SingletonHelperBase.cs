/*
 * Creates one static T for each closed generic type and returns it through Instance, reachable
 * across application domains.
 */
using System;

namespace PluginBase
{
    public class SingletonHelperBase<T> : MarshalByRefObject ,ISingletonHelper where T : IPlugin , new()
    {
        private static readonly T _plugin = new T();

        public override object InitializeLifetimeService()
        {
            // A null lease means the remote object never expires.
            return null;
        }

        public IPlugin Instance
        {
            get
            {
                return _plugin;
            }
        }

    }
}
