/*
 * Looks up text by key in the assembly's "Strings" resources through one shared resource manager.
 */
using System.Resources;

namespace SW.Common.Helpers
{
    public static class ResourceHelper
    {
        private static readonly ResourceManager strings = new ResourceManager("Strings", typeof(ResourceHelper).Assembly);

        public static string GetResourceString(string key)
        {
            return strings.GetString(key);
        }
    }
}
