// Stand-in for the cloud SDK's asset service (ServiceAssets, AssetsInfoDict, namespace Ralriro.Assets).
using System;
using System.Collections.Generic;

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
        public ServiceAssets() { }

        // Local path of a loaded asset, or null.
        public string Get(string name) { throw new NotImplementedException(); }

        public void Load(StringList names, Action<StringDict> onLoaded, Action<StringList, StringList, Assets.ErrorCode, string> onError,
            Action<StringDict, StringList, double, double> onProgress)
        {
            throw new NotImplementedException();
        }

        public void LoadMetadata(Action<AssetsInfoDict> onLoaded, Action<StringList, StringList, Assets.ErrorCode, string> onError)
        {
            throw new NotImplementedException();
        }
    }
}
