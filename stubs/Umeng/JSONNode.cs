// Stand-in for the SimpleJSON base under the Umeng SDK: JSONNode, its value nodes and JSONNode.Parse (via System.Text.Json).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Umeng
{
    public enum JSONNodeType { None, Object, String, Number, Boolean, NullValue }

    public abstract class JSONNode
    {
        public abstract JSONNodeType Tag { get; }
        public virtual bool IsObject { get { return false; } }
        public virtual JSONNode this[string aKey] { get { return null; } set { } }
        public virtual JSONNode this[int aIndex] { get { return null; } set { } }
        public virtual int Count { get { return 0; } }
        public virtual void Add(string aKey, JSONNode aItem) { }
        public virtual JSONNode Remove(string aKey) { return null; }
        public virtual JSONNode Remove(int aIndex) { return null; }
        public virtual JSONNode Remove(JSONNode aNode) { return null; }
        public virtual IEnumerable<JSONNode> Children { get { yield break; } }
        public abstract void Serialize(BinaryWriter aWriter);

        // Indented text: each nesting level adds aIndent.
        public string ToString(string aIndent) { return ToString(aIndent, ""); }
        internal virtual string ToString(string aIndent, string aPrefix) { return ToString(); }

        public static string Escape(string aText)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in aText) {
                switch (c) {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        // Objects and values only: no array node is stood in for.
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON))
                return FromElement(doc.RootElement);
        }

        static JSONNode FromElement(JsonElement e)
        {
            switch (e.ValueKind) {
                case JsonValueKind.Object:
                    JSONObject obj = new JSONObject();
                    foreach (JsonProperty p in e.EnumerateObject())
                        obj.Add(p.Name, FromElement(p.Value));
                    return obj;
                case JsonValueKind.String: return new JSONValue(JSONNodeType.String, e.GetString());
                case JsonValueKind.Number: return new JSONValue(JSONNodeType.Number, e.GetRawText());
                case JsonValueKind.True: return new JSONValue(JSONNodeType.Boolean, "true");
                case JsonValueKind.False: return new JSONValue(JSONNodeType.Boolean, "false");
                case JsonValueKind.Null: return new JSONNull();
                default: throw new JsonException("JSON arrays are not supported");
            }
        }
    }

    // A string, number or boolean; Value is its text.
    public class JSONValue : JSONNode
    {
        private JSONNodeType mTag;
        public string Value { get; private set; }
        public JSONValue(JSONNodeType aTag, string aValue) { mTag = aTag; Value = aValue; }
        public override JSONNodeType Tag { get { return mTag; } }

        public override string ToString()
        {
            return mTag == JSONNodeType.String ? "\"" + Escape(Value) + "\"" : Value;
        }

        // A tag byte, then the value (nothing for null).
        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)mTag);
            if (mTag == JSONNodeType.String)
                aWriter.Write(Value);
            else if (mTag == JSONNodeType.Number)
                aWriter.Write(double.Parse(Value, CultureInfo.InvariantCulture));
            else if (mTag == JSONNodeType.Boolean)
                aWriter.Write(Value == "true");
        }
    }

    public class JSONNull : JSONValue
    {
        public JSONNull() : base(JSONNodeType.NullValue, "null") { }
    }

    // Stands for an absent key: reads as null; writing a key through it creates an object and stores it in the owner.
    public class JSONLazyCreator : JSONNull
    {
        private JSONNode mOwner;
        private string mKey;
        private JSONObject mCreated;
        public JSONLazyCreator(JSONNode aOwner, string aKey) { mOwner = aOwner; mKey = aKey; }
        public override JSONNodeType Tag { get { return JSONNodeType.None; } }
        /// <summary>
        /// Comparing this node or a JSONNull to null with == gives false here, since no equality
        /// operator is defined; SimpleJSON's JSONNode operators make both of them equal null.
        /// </summary>
        public override JSONNode this[string aKey] { get { return new JSONLazyCreator(this, aKey); } set { Create()[aKey] = value; } }
        public override void Add(string aKey, JSONNode aItem) { Create().Add(aKey, aItem); }

        JSONObject Create()
        {
            if (mCreated == null) {
                mCreated = new JSONObject();
                mOwner[mKey] = mCreated;
            }
            return mCreated;
        }
    }
}
