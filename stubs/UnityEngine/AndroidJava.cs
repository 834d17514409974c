// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass (UnityEngine): there is no Java here;
// calls do nothing and return default values (a Java object: an empty one).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public T Call<T>(string methodName, params object[] args) { return Empty<T>(); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return Empty<T>(); }
        public T Get<T>(string fieldName) { return Empty<T>(); }
        public T GetStatic<T>(string fieldName) { return Empty<T>(); }

        static T Empty<T>() { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
