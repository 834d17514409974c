/*
 * Lets JsonUtility, which cannot read a bare top-level array, handle arrays by wrapping them in an
 * object with one "array" field.
 */
using UnityEngine;

public class JsonHelper : MonoBehaviour
{
    public static T[] getJsonArray<T>(string json)
    {
        string newJson = "{ \"array\": " + json + "}";
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(newJson);
        return wrapper.array;
    }

    public static string arrayToJson<T>(T[] array)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.array = array;
        return JsonUtility.ToJson(wrapper);
    }
    [System.Serializable]
    private class Wrapper<T>
    {
        public T[] array;
    }
}
