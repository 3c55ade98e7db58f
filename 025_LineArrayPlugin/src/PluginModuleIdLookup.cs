/*
 * Reads the PluginModuleIdAttribute applied to type T and throws NotSupportedException when T has
 * none.
 */
using System;
using System.Reflection;

namespace LineArrayPlugin
{
    public static class PluginModuleIdLookup
    {
        private static S4.Plugin.PluginModuleIdAttribute PluginModuleIdAttribute<T>()
        {
            // Attribute.GetCustomAttribute also searches inherited attributes and throws
            // AmbiguousMatchException when more than one is found.
            var info = (S4.Plugin.PluginModuleIdAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(S4.Plugin.PluginModuleIdAttribute));

            if (info == null)
                throw new NotSupportedException("Only types supported that have the 'PluginModuleId'-Attribute set.");

            return info;
        }
    }
}
