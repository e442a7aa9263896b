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
}
