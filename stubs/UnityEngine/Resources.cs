// Stand-in for Unity's Resources: the assets of the build's Resources folders, which the host registers under their paths.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        internal static void Register(string path, Object asset) => Assets[path] = asset;

        internal static void Clear() => Assets.Clear();

        /// <summary>The asset at the path, or null when there is none of that type.</summary>
        public static T Load<T>(string path) where T : Object => Assets.TryGetValue(path, out Object asset) ? asset as T : null;
    }
}
