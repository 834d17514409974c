// Stand-in for Firebase Storage (Firebase.Storage): a bucket path "gs://bucket/a/b" is the file
// <data folder>/storage/a/b. Put copies a local file in, Get copies it out; the tasks come back completed,
// faulted when a file is missing.
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Storage
{
    public class FirebaseStorage
    {
        public static FirebaseStorage DefaultInstance { get; } = new FirebaseStorage();

        // "gs://bucket/map" -> "map"
        public StorageReference GetReferenceFromUrl(string fullUrl)
        {
            // The bucket name is dropped, so every bucket maps into one local folder, while
            // Firebase keeps buckets apart.
            string path = fullUrl.Substring(fullUrl.IndexOf("://") + 3);
            int slash = path.IndexOf('/');
            return new StorageReference(slash < 0 ? "" : path.Substring(slash + 1).Trim('/'));
        }
    }

    public class StorageReference
    {
        readonly string path;

        internal StorageReference(string path) { this.path = path; }

        string FilePath { get { return Path.Combine(Application.persistentDataPath, "storage", path); } }

        public StorageReference Child(string pathString)
        {
            return new StorageReference(path == "" ? pathString.Trim('/') : path + "/" + pathString.Trim('/'));
        }

        /// <summary>
        /// Copies the file and completes at once with empty metadata, where Firebase uploads it and
        /// fills in its name, size and times.
        /// </summary>
        public Task<StorageMetadata> PutFileAsync(string filePath)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.Copy(filePath, FilePath, true);
                return Task.FromResult(new StorageMetadata());
            }
            catch (Exception e)
            {
                return Task.FromException<StorageMetadata>(e);
            }
        }

        public Task GetFileAsync(string destinationFilePath)
        {
            try
            {
                File.Copy(FilePath, destinationFilePath, true);
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }
    }

    public class StorageMetadata { }
}
