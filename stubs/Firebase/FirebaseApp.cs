// Stand-in for the Firebase Unity SDK's app object (Firebase) and its editor hook (Firebase.Unity.Editor):
// one default app; setting the editor database URL does nothing (the database is a local file).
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
