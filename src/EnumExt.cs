using System;
using System.Collections.Generic;

public static class EnumExt
{
    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (T item in source)
        {
            action(item);
        }
    }

    public static void ForEachIndex<T>(this IEnumerable<T> source, Action<int, T> action)
    {
        int index = 0;
        foreach (T item in source)
        {
            action(index++, item);
        }
    }
}
