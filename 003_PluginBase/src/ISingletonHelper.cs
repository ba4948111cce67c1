/*
 * Exposes a single plugin object through a read-only Instance property.
 */
namespace PluginBase
{
    public interface ISingletonHelper
    {
        IPlugin Instance{get;}
    }
}
