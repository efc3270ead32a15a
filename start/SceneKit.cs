/*
 * Stands in for the Unity editor when building objects in code. Obj makes objects; a root starts
 * inactive so that its fields can be set before Awake. Add and Set write serialized fields by name
 * through reflection, with ConvertValue coercing each value to the field's type. Fill and
 * FillObject give every serialized field still null an empty string, an empty collection, or a
 * placeholder object or child. The intended order is to build, then set fields, then Fill, which
 * changes only fields that are still null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the editor does for a scene: objects, components, serialized fields and blank placeholders
/// for the art and UI that the game's code only holds.
/// </summary>
public static class SceneKit
{
    /// <summary>
    /// DeclaredOnly is added where these flags are used. Base classes are then walked one by one,
    /// because a derived type's lookup does not return private fields declared in its bases.
    /// </summary>
    private const BindingFlags Fields = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    /// <summary>
    /// A new object; a root stays inactive until the scene builder activates it, so that fields are set
    /// before Awake.
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null)
    {
        GameObject gameObject = new GameObject(name);
        if (parent == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            // With worldPositionStays false the child keeps its local values, so it starts at the
            // parent's origin. A child stays active and follows its root's activation.
            gameObject.transform.SetParent(parent, false);
        }
        return gameObject;
    }

    public static T Add<T>(GameObject gameObject, params object[] fieldValues) where T : Component
    {
        T component = gameObject.AddComponent<T>();
        Set(component, fieldValues);
        return component;
    }

    /// <summary>
    /// Sets serialized fields by name: Set(x, "field", value, "other", value).
    /// </summary>
    public static T Set<T>(T target, params object[] fieldValues)
    {
        // Arguments come as name/value pairs: each name must be a string, and an odd count fails
        // on the last name.
        for (int i = 0; i < fieldValues.Length; i += 2)
        {
            // The search starts at the object's actual type and climbs the hierarchy, so fields
            // inherited from bases are found too.
            FieldInfo field = FindField(target.GetType(), (string)fieldValues[i]);
            if (field == null)
            {
                throw new ArgumentException(target.GetType().Name + " has no field " + fieldValues[i]);
            }
            field.SetValue(target, ConvertValue(fieldValues[i + 1], field.FieldType));
        }
        return target;
    }

    public static object Get(object target, string fieldName)
    {
        // Looks the field up the same way Set does and returns its value without conversion.
        return FindField(target.GetType(), fieldName).GetValue(target);
    }

    public static T Asset<T>(string name, params object[] fieldValues) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return Set(asset, fieldValues);
    }

    public static List<T> List<T>(params T[] items)
    {
        return new List<T>(items);
    }

    /// <summary>
    /// Fills every null engine-typed serialized field under root with a blank one (sprites, clips,
    /// texts, images, buttons, panels) and every null list or array with an empty one.
    /// </summary>
    public static void Fill(GameObject root)
    {
        // Includes inactive objects, which covers roots that Obj left inactive. The list is a
        // snapshot, so behaviours that Blank creates during the pass are not filled themselves.
        foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>(true).ToList())
        {
            FillObject(behaviour, behaviour.transform);
        }
    }

    public static void FillObject(object target, Transform holder)
    {
        // The walk stops before MonoBehaviour and ScriptableObject, so only the game's own
        // declared fields are considered.
        for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(ScriptableObject); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(Fields | BindingFlags.DeclaredOnly))
            {
                // Skips fields that are not serialized and fields that already hold a value. A
                // destroyed Unity object compares equal to null and is refilled.
                if (!IsSerialized(field) || field.GetValue(target) != null && !(field.GetValue(target) is UnityEngine.Object o && o == null))
                {
                    continue;
                }
                object blank = Blank(field.FieldType, field.Name, holder);
                if (blank != null)
                {
                    field.SetValue(target, blank);
                }
            }
        }
    }

    /// <summary>
    /// Strings become empty, arrays and generic lists become empty, and other non-Unity types are
    /// left null. Unity types are filled only when declared in Host's assembly and a holder is
    /// given.
    /// </summary>
    private static object Blank(Type type, string name, Transform holder)
    {
        if (type == typeof(string)) return "";
        if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
        if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType) return Activator.CreateInstance(type);
        if (!typeof(UnityEngine.Object).IsAssignableFrom(type) || type.Assembly != typeof(Host).Assembly || holder == null) return null;
        if (typeof(ScriptableObject).IsAssignableFrom(type) || !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
        {
            // Asset-like types are created directly and named after the field, so they get no
            // GameObject.
            UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        if (type == typeof(Transform)) return Obj(name, holder).transform;
        if (type == typeof(GameObject)) return Obj(name, holder);
        if (type == typeof(RectTransform) || type.IsAbstract) return null;
        // Any other component goes on a new child named after the field. For example, a field
        // "icon" of type Image becomes a child "icon" with an Image.
        return Obj(name, holder).AddComponent(type);
    }

    private static bool IsSerialized(FieldInfo field)
    {
        // A field counts as serialized when it is public or carries SerializeField, and is neither
        // static, readonly nor marked NonSerialized.
        return !field.IsStatic && !field.IsInitOnly && (field.IsPublic || field.GetCustomAttribute<SerializeField>() != null)
            && field.GetCustomAttribute<NonSerializedAttribute>() == null;
    }

    private static FieldInfo FindField(Type type, string name)
    {
        // The first declaration found from the concrete type upward wins, so a field that hides a
        // base field of the same name is the one used.
        for (; type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, Fields | BindingFlags.DeclaredOnly);
            if (field != null) return field;
        }
        return null;
    }

    private static object ConvertValue(object value, Type type)
    {
        // Values that already fit the field are passed through as the same instance; null passes
        // through too.
        if (value == null || type.IsInstanceOfType(value)) return value;
        // Lets a raw int become an enum value, as with the cast threat levels.
        if (type.IsEnum) return Enum.ToObject(type, value);
        // Sequences are rebuilt into a new List of the field's type, and each item is converted by
        // the same rules.
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && value is IEnumerable items)
        {
            IList list = (IList)Activator.CreateInstance(type);
            foreach (object item in items) list.Add(ConvertValue(item, type.GetGenericArguments()[0]));
            return list;
        }
        // A GameObject assigned to a component field becomes that object's component of the
        // field's type, or null if it has none.
        if (value is GameObject gameObject && typeof(Component).IsAssignableFrom(type)) return gameObject.GetComponent(type);
        if (value is Component component && type == typeof(GameObject)) return component.gameObject;
        if (value is Component other && typeof(Component).IsAssignableFrom(type)) return other.GetComponent(type);
        // Anything left is converted by ChangeType with the invariant culture; for example, int 3
        // for a float field becomes 3f.
        return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
    }
}
