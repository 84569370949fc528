using UnityEngine;

public static class TransformExt
{
    public static Transform FindChildRecursively(this Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; ++i)
        {
            Transform child = parent.GetChild(i);
            Transform found = child.name == name ? child : child.FindChildRecursively(name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static void DestroyAllChildren(this Transform parent, bool immediate, System.Func<Transform, bool> filter = null)
    {
        for (int i = parent.childCount - 1; i >= 0; --i)
        {
            Transform child = parent.GetChild(i);
            if (filter == null || filter(child))
            {
                if (immediate)
                {
                    Object.DestroyImmediate(child.gameObject);
                }
                else
                {
                    Object.Destroy(child.gameObject);
                }
            }
        }
    }
}
