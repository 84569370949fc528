// Stand-in for the cloud SDK's asset service (ServiceAssets, AssetsInfoDict, namespace Ralriro.Assets): the
// "CDN" is the folder <Application.dataPath>/assets; a loaded asset's local path is its file there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace Ralriro.Assets
{
    public enum ErrorCode { ErrorUnknown, ErrorNotFound, ErrorNetwork }
}

namespace Ralriro
{
    public class AssetsInfo
    {
        public string Name { get; set; }
        public string Hash { get; set; }
        public string CdnUrl { get; set; }
        public uint Size { get; set; }
    }

    public class AssetsInfoDict : Dictionary<string, AssetsInfo>
    {
    }

    public class ServiceAssets
    {
        private readonly HashSet<string> m_loaded = new HashSet<string>();

        public ServiceAssets()
        {
            Engine.OnReset += m_loaded.Clear;
        }

        private static string PathOf(string name)
        {
            return Path.Combine(Application.dataPath, "assets", name);
        }

        // Local path of a loaded asset, or null.
        public string Get(string name)
        {
            return m_loaded.Contains(name) ? PathOf(name) : null;
        }

        public void Load(StringList names, Action<StringDict> onLoaded, Action<StringList, StringList, Assets.ErrorCode, string> onError,
            Action<StringDict, StringList, double, double> onProgress)
        {
            var missing = new StringList(names.Where(n => !File.Exists(PathOf(n))));
            if (missing.Count > 0)
            {
                onError(new StringList(names.Except(missing)), missing, Assets.ErrorCode.ErrorNotFound, "not found: " + string.Join(", ", missing));
                return;
            }
            var paths = new StringDict();
            foreach (string name in names)
            {
                m_loaded.Add(name);
                paths[name] = PathOf(name);
            }
            onLoaded(paths);
        }

        public void LoadMetadata(Action<AssetsInfoDict> onLoaded, Action<StringList, StringList, Assets.ErrorCode, string> onError)
        {
            var dict = new AssetsInfoDict();
            var dir = new DirectoryInfo(PathOf(""));
            foreach (FileInfo file in dir.Exists ? dir.GetFiles() : new FileInfo[0])
            {
                dict[file.Name] = new AssetsInfo { Name = file.Name, CdnUrl = file.FullName, Size = (uint)file.Length };
            }
            onLoaded(dict);
        }
    }
}
