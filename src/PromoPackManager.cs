using System;

public class PromoPackManager : SingletonMonoBehaviour<PromoPackManager, SingletonPolicyDontDestroy>
{
    public bool IsCurrentPackReady
    {
        get { throw new NotImplementedException(); }
    }

    public bool IsCurrentPackStarted
    {
        get { throw new NotImplementedException(); }
    }

    public PromoPackConfig.ConfigData Config
    {
        get { throw new NotImplementedException(); }
    }

    public void LoadLocal(string packName, bool isEditorTesting)
    {
        throw new NotImplementedException();
    }

    public string DumpCurrentPackInfo()
    {
        throw new NotImplementedException();
    }
}
