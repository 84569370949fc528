using System.Collections.Generic;

public interface IDictionarySerializable
{
    Dictionary<string, object> GetData();
    void SetData(Dictionary<string, object> data);
    string GetDataKey();
}
