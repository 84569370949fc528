using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// What the Unity Editor did for the scenes and prefabs: objects, components and their Inspector fields.
public static class SceneBuilder
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public static GameObject Create(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    public static T Add<T>(string name, Transform parent) where T : Component
    {
        return Create(name, parent, typeof(T)).GetComponent<T>();
    }

    static FieldInfo FindField(Type type, string field)
    {
        for (; type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, Fields);
            if (info != null)
            {
                return info;
            }
        }
        throw new MissingFieldException(field);
    }

    // Sets an Inspector field (public or [SerializeField] private) as the Editor did.
    public static T Set<T>(T target, string field, object value)
    {
        FindField(target.GetType(), field).SetValue(target, value);
        return target;
    }

    public static object Get(object target, string field)
    {
        return FindField(target.GetType(), field).GetValue(target);
    }

    // Gives every empty Inspector reference of the component a blank child object of the field's type, named
    // after the field, and every empty array or list an empty one: the plainest prefab the code can run on.
    // Components of the game's own that it adds are wired the same way, a few levels deep.
    public static T AutoWire<T>(T component, int depth = 3) where T : Component
    {
        for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (FieldInfo info in type.GetFields(Fields))
            {
                if (info.IsStatic || info.IsInitOnly || (!info.IsPublic && info.GetCustomAttribute<SerializeField>() == null))
                {
                    continue;
                }
                object value = info.GetValue(component);
                Type fieldType = info.FieldType;
                if (value != null && !(value is UnityEngine.Object && (UnityEngine.Object)value == null))
                {
                    continue;
                }
                if (fieldType.IsArray)
                {
                    info.SetValue(component, Array.CreateInstance(fieldType.GetElementType(), 0));
                }
                else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    info.SetValue(component, Activator.CreateInstance(fieldType));
                }
                else if (fieldType == typeof(GameObject))
                {
                    info.SetValue(component, Create(info.Name, component.transform));
                }
                else if (typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract)
                {
                    Component child = Create(info.Name, component.transform, fieldType).GetComponent(fieldType);
                    info.SetValue(component, child);
                    if (depth > 0 && fieldType.Assembly == typeof(SceneBuilder).Assembly)
                    {
                        AutoWire(child, depth - 1);
                    }
                }
                else if (fieldType == typeof(Sprite))
                {
                    info.SetValue(component, new Sprite());
                }
                else if (typeof(Texture).IsAssignableFrom(fieldType) && !fieldType.IsAbstract)
                {
                    info.SetValue(component, new Texture2D(1, 1));
                }
            }
        }
        return component;
    }
}
