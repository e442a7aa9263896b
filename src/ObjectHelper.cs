using System.Collections.Generic;
using UnityEngine;

public static  class ObjectHelper
{
    /// <summary>
    /// 扩展方法
    /// 对象转json字符串，使用官方接口
    /// </summary>
    public static string JsonSerialize<T>(this T jsonObj) where T : class
    {
        // A null object gives null without calling JsonUtility.
        if (jsonObj == null)
        {
            return null;
        }
        return JsonUtility.ToJson(jsonObj);
    }

    /// <summary>
    /// 扩展方法
    /// json字符串转对象
    /// </summary>
    public static T JsonDeserialize<T>(this string jsonStr)
    {
        // Null or empty text gives default(T): null for classes, zeroed fields for structs.
        if (string.IsNullOrEmpty(jsonStr))
        {
            return default(T);
        }
        else
        {
            return JsonUtility.FromJson<T>(jsonStr);
        }
    }

    public static int ToInt(this string str)
    {
        return int.Parse(str);
    }

    /// <summary>
    /// A random element by UnityEngine.Random; default when the list is empty.
    /// </summary>
    public static T GetRandom<T>(this List<T> list)
    {
        return list.Count == 0 ? default(T) : list[Random.Range(0, list.Count)];
    }

    /// <summary>
    /// The value of key; default when it is absent.
    /// </summary>
    public static V TryGet<K, V>(this Dictionary<K, V> dict, K key)
    {
        V value;
        dict.TryGetValue(key, out value);
        return value;
    }

    public static RectTransform GetRectTransform(this Component component)
    {
        return component.transform as RectTransform;
    }

    public static RectTransform GetRectTransform(this GameObject obj)
    {
        return obj.transform as RectTransform;
    }
}
