// Stand-in for the Firebase Unity SDK's app object (Firebase), its editor hook (Firebase.Unity.Editor) and its
// task extension (Firebase.Extensions): one default app; setting the editor database URL does nothing (the
// database is a local file); ContinueWithOnMainThread runs the continuation on the frame loop, Unity's main thread.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(FirebaseApp app, string databaseUrl) { }
    }
}

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
        {
            return task.ContinueWith(continuation, UnityEngine.Engine.Scheduler);
        }

        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            return task.ContinueWith(continuation, UnityEngine.Engine.Scheduler);
        }
    }
}
