// Stand-in for the Firebase Realtime Database (Firebase.Database): one JSON tree in the data folder
// (firebase_db.json), read for each call and saved after each write. Values come back as Firebase gives
// them (objects as Dictionary<string, object>, arrays as List<object>, whole numbers as long, other numbers
// as double); queries order by key or by a child and filter with EqualTo and LimitToLast. Tasks are
// returned completed; the game's ContinueWith continuations run on the frame loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

        public DatabaseReference RootReference { get { return new DatabaseReference(new string[0]); } }

        public DatabaseReference GetReference(string path) { return RootReference.Child(path); }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "firebase_db.json"); } }

        /// <summary>
        /// Every read and write reloads this local file in full, so nothing goes to a server and no
        /// other client sees the changes.
        /// </summary>
        internal static JsonObject Load()
        {
            return File.Exists(FilePath) ? JsonNode.Parse(File.ReadAllText(FilePath)).AsObject() : new JsonObject();
        }

        internal static void Save(JsonObject root) { File.WriteAllText(FilePath, root.ToJsonString()); }

        internal static string[] Parts(string path) { return path.Split('/', StringSplitOptions.RemoveEmptyEntries); }

        // The node at a path below node, or null.
        internal static JsonNode At(JsonNode node, IEnumerable<string> path)
        {
            foreach (string part in path)
            {
                if (node is JsonObject obj) node = obj[part];
                else if (node is JsonArray arr && int.TryParse(part, out int i) && i >= 0 && i < arr.Count) node = arr[i];
                else return null;
            }
            return node;
        }

        // Puts value at a path below root (null removes it), making objects on the way.
        internal static void Put(JsonObject root, string[] path, JsonNode value)
        {
            JsonObject parent = root;
            for (int i = 0; i < path.Length - 1; i++)
            {
                if (!(parent[path[i]] is JsonObject next)) parent[path[i]] = next = new JsonObject();
                parent = next;
            }
            if (value == null) parent.Remove(path[path.Length - 1]);
            else parent[path[path.Length - 1]] = value;
        }

        internal static IEnumerable<KeyValuePair<string, JsonNode>> Pairs(JsonNode node)
        {
            if (node is JsonObject obj) return obj;
            if (node is JsonArray arr) return arr.Select((n, i) => new KeyValuePair<string, JsonNode>(i.ToString(), n));
            return Enumerable.Empty<KeyValuePair<string, JsonNode>>();
        }

        internal static object ToObject(JsonNode node)
        {
            if (node is JsonObject obj) return obj.ToDictionary(p => p.Key, p => ToObject(p.Value));
            if (node is JsonArray arr) return arr.Select(ToObject).ToList();
            if (node == null) return null;
            JsonValue value = node.AsValue();
            switch (value.GetValueKind())
            {
                case JsonValueKind.Number:
                    string text = value.ToJsonString();
                    if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long l)) return l;
                    return double.Parse(text, CultureInfo.InvariantCulture);
                case JsonValueKind.String: return value.GetValue<string>();
                default: return value.GetValueKind() == JsonValueKind.True;
            }
        }

        // Keys order as in Firebase: 32-bit integer keys first, by value, then the rest as text.
        internal static int KeyCompare(string a, string b)
        {
            bool ia = int.TryParse(a, out int x), ib = int.TryParse(b, out int y);
            if (ia && ib) return x.CompareTo(y);
            if (ia != ib) return ia ? -1 : 1;
            return string.CompareOrdinal(a, b);
        }

        // Child values order as in Firebase: missing, false, true, numbers, strings, objects.
        internal static int ValueCompare(JsonNode a, JsonNode b)
        {
            int c = Rank(a).CompareTo(Rank(b));
            if (c != 0) return c;
            if (Rank(a) == 3) return Convert.ToDouble(ToObject(a)).CompareTo(Convert.ToDouble(ToObject(b)));
            if (Rank(a) == 4) return string.CompareOrdinal((string)ToObject(a), (string)ToObject(b));
            return 0;
        }

        static int Rank(JsonNode node)
        {
            if (node == null) return 0;
            if (!(node is JsonValue value)) return 5;
            switch (value.GetValueKind())
            {
                case JsonValueKind.False: return 1;
                case JsonValueKind.True: return 2;
                case JsonValueKind.Number: return 3;
                default: return 4;
            }
        }
    }

    public class Query
    {
        internal string[] path;
        string orderChild;
        JsonNode equal;
        int last;

        internal Query(string[] path) { this.path = path; }

        Query With(Action<Query> change)
        {
            Query query = (Query)MemberwiseClone();
            change(query);
            return query;
        }

        public Query OrderByChild(string path) { return With(q => q.orderChild = path); }

        public Query OrderByKey() { return With(q => q.orderChild = null); }

        public Query EqualTo(string value) { return With(q => q.equal = JsonValue.Create(value)); }

        public Query LimitToLast(int limit) { return With(q => q.last = limit); }

        /// <summary>
        /// Returns a task that has already completed, unlike Firebase, whose task completes only
        /// after the data arrives.
        /// </summary>
        public Task<DataSnapshot> GetValueAsync()
        {
            JsonNode node = FirebaseDatabase.At(FirebaseDatabase.Load(), path);
            string key = path.Length == 0 ? null : path[path.Length - 1];
            if (orderChild == null && equal == null && last == 0)
                return Task.FromResult(new DataSnapshot(key, node, false));

            IEnumerable<KeyValuePair<string, JsonNode>> children = FirebaseDatabase.Pairs(node).ToList();
            if (equal != null)
                children = children.Where(p => orderChild != null
                    ? FirebaseDatabase.ValueCompare(OrderValue(p), equal) == 0
                    : p.Key == (string)FirebaseDatabase.ToObject(equal));
            children = children.OrderBy(p => p, Comparer<KeyValuePair<string, JsonNode>>.Create(Compare));
            if (last > 0) children = children.TakeLast(last);

            JsonObject result = new JsonObject();
            foreach (var p in children) result[p.Key] = p.Value == null ? null : p.Value.DeepClone();
            return Task.FromResult(new DataSnapshot(key, result.Count == 0 ? null : result, true));
        }

        JsonNode OrderValue(KeyValuePair<string, JsonNode> child)
        {
            return FirebaseDatabase.At(child.Value, FirebaseDatabase.Parts(orderChild));
        }

        int Compare(KeyValuePair<string, JsonNode> a, KeyValuePair<string, JsonNode> b)
        {
            int c = orderChild != null ? FirebaseDatabase.ValueCompare(OrderValue(a), OrderValue(b)) : 0;
            return c != 0 ? c : FirebaseDatabase.KeyCompare(a.Key, b.Key);
        }
    }

    public class DatabaseReference : Query
    {
        static long lastTicks;

        internal DatabaseReference(string[] path) : base(path) { }

        public string Key { get { return path.Length == 0 ? null : path[path.Length - 1]; } }

        public DatabaseReference Child(string pathString)
        {
            return new DatabaseReference(path.Concat(FirebaseDatabase.Parts(pathString)).ToArray());
        }

        // A new child with a unique key that sorts after every key pushed before it: "-" and the time in
        // ticks, in base 36.
        public DatabaseReference Push()
        {
            // Firebase push keys are 20 characters of milliseconds plus random text. Here the key
            // is the tick count, bumped by one when the clock has not moved, so two pushes in one
            // tick still differ.
            lastTicks = Math.Max(DateTime.UtcNow.Ticks, lastTicks + 1);
            string key = "";
            for (long n = lastTicks; n > 0; n /= 36) key = "0123456789abcdefghijklmnopqrstuvwxyz"[(int)(n % 36)] + key;
            return Child("-" + key);
        }

        /// <summary>
        /// Writes inside the call and returns a completed task, where Firebase sends the write and
        /// completes the task once the server accepts it.
        /// </summary>
        public Task SetRawJsonValueAsync(string jsonValue)
        {
            JsonObject root = FirebaseDatabase.Load();
            FirebaseDatabase.Put(root, path, JsonNode.Parse(jsonValue));
            FirebaseDatabase.Save(root);
            return Task.CompletedTask;
        }

        // Runs the handler once on the stored value and writes what it leaves; an exception in the
        // handler fails the task and writes nothing.
        public Task<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
        {
            JsonObject root = FirebaseDatabase.Load();
            JsonNode current = FirebaseDatabase.At(root, path);
            JsonObject box = new JsonObject { ["v"] = current == null ? null : current.DeepClone() };
            try
            {
                // The handler runs once, on the stored value, and its TransactionResult is
                // ignored. Firebase may call it several times, first with a cached or null value,
                // and lets it abort.
                transaction(new MutableData(box, new[] { "v" }));
            }
            catch (Exception e)
            {
                return Task.FromException<DataSnapshot>(e);
            }
            JsonNode value = box["v"];
            box.Remove("v");
            FirebaseDatabase.Put(root, path, value);
            FirebaseDatabase.Save(root);
            return Task.FromResult(new DataSnapshot(Key, value, false));
        }
    }

    public class DataSnapshot
    {
        readonly JsonNode node;
        readonly bool queryOrder;

        internal DataSnapshot(string key, JsonNode node, bool queryOrder)
        {
            Key = key;
            this.node = node;
            this.queryOrder = queryOrder;
        }

        public string Key { get; }

        public object Value { get { return FirebaseDatabase.ToObject(node); } }

        public bool Exists { get { return node != null; } }

        public long ChildrenCount { get { return FirebaseDatabase.Pairs(node).LongCount(); } }

        // In the query's order for a query's result, otherwise by key.
        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                var pairs = FirebaseDatabase.Pairs(node);
                if (!queryOrder) pairs = pairs.OrderBy(p => p.Key, Comparer<string>.Create(FirebaseDatabase.KeyCompare));
                return pairs.Select(p => new DataSnapshot(p.Key, p.Value, false)).ToList();
            }
        }

        public DataSnapshot Child(string path)
        {
            string[] parts = FirebaseDatabase.Parts(path);
            return new DataSnapshot(parts[parts.Length - 1], FirebaseDatabase.At(node, parts), false);
        }

        public string GetRawJsonValue() { return node == null ? null : node.ToJsonString(); }
    }

    public class MutableData
    {
        readonly JsonObject box;     // holds the transaction's value under "v"
        readonly string[] path;

        internal MutableData(JsonObject box, string[] path)
        {
            this.box = box;
            this.path = path;
        }

        public MutableData Child(string path)
        {
            return new MutableData(box, this.path.Concat(FirebaseDatabase.Parts(path)).ToArray());
        }

        public object Value
        {
            get { return FirebaseDatabase.ToObject(FirebaseDatabase.At(box, path)); }
            set { FirebaseDatabase.Put(box, path, value == null ? null : JsonSerializer.SerializeToNode(value)); }
        }
    }

    public class TransactionResult
    {
        /// <summary>
        /// The result data is dropped here, since RunTransaction reads the edited value straight
        /// from its box.
        /// </summary>
        public static TransactionResult Success(MutableData resultData) { return new TransactionResult(); }
    }
}
