// Stand-in for SimpleJSON's JSONNode (SimpleJSON.cs, the half of the library src/SimpleJSON/JSON.cs does not
// hold), over System.Text.Json. As in SimpleJSON, a missing key or index gives a node that equals null,
// reads as "" / 0 / false, and converts to a null string; Parse of empty text gives null.
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonNode node;     // null for a missing key or a JSON null

        JSONNode(JsonNode node) { this.node = node; }

        public static JSONNode Parse(string aJSON)
        {
            return string.IsNullOrWhiteSpace(aJSON) ? null : new JSONNode(JsonNode.Parse(aJSON));
        }

        public JSONNode this[string aKey]
        {
            get { return new JSONNode(node is JsonObject obj && obj.TryGetPropertyValue(aKey, out JsonNode child) ? child : null); }
        }

        public JSONNode this[int aIndex]
        {
            get { return new JSONNode(node is JsonArray arr && aIndex >= 0 && aIndex < arr.Count ? arr[aIndex] : null); }
        }

        public int Count
        {
            get { return node is JsonObject obj ? obj.Count : node is JsonArray arr ? arr.Count : 0; }
        }

        // Text of a string, number or bool; "" otherwise.
        public string Value
        {
            get { return node is JsonValue value ? (value.TryGetValue(out string text) ? text : value.ToJsonString()) : ""; }
        }

        public int AsInt
        {
            get { return double.TryParse(Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? (int)d : 0; }
        }

        public bool AsBool
        {
            get { return bool.TryParse(Value, out bool b) ? b : Value != ""; }
        }

        public override string ToString() { return node == null ? "" : node.ToJsonString(); }

        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

        public static bool operator ==(JSONNode a, object b)
        {
            bool aIsNull = ReferenceEquals(a, null) || a.node == null;
            bool bIsNull = b == null || b is JSONNode n && n.node == null;
            return aIsNull && bIsNull || !aIsNull && ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b) { return !(a == b); }
    }
}
