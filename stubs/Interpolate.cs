// Stand-in for the Unify-wiki Interpolate helper (not available here): Catmull-Rom path through transforms.
using System.Collections.Generic;
using UnityEngine;

public static class Interpolate
{
    // Yields the first node, then `slices` points per segment up to and including the last node
    // (back to the first node when looping).
    public static IEnumerable<Vector3> NewCatmullRom(IList<Transform> nodes, int slices, bool loop)
    {
        int n = nodes.Count;
        if (n == 0)
        {
            yield break;
        }
        yield return nodes[0].position;
        int segments = loop ? n : n - 1;
        slices = Mathf.Max(slices, 1);
        for (int i = 0; i < segments; i++)
        {
            Vector3 p0 = Node(nodes, i - 1, loop), p1 = Node(nodes, i, loop);
            Vector3 p2 = Node(nodes, i + 1, loop), p3 = Node(nodes, i + 2, loop);
            for (int s = 1; s <= slices; s++)
            {
                float t = (float)s / slices, t2 = t * t, t3 = t2 * t;
                yield return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
            }
        }
    }

    static Vector3 Node(IList<Transform> nodes, int i, bool loop)
    {
        int n = nodes.Count;
        i = loop ? ((i % n) + n) % n : Mathf.Clamp(i, 0, n - 1);
        return nodes[i].position;
    }
}
