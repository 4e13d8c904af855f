/*
 * A JSON object node keeping key-to-node pairs in a dictionary, which can be reached by key or by
 * enumeration position. Stored nulls become JSON null nodes. Reading an absent key returns a lazy
 * creator bound to this object and key, never null. The node renders as compact text, as indented
 * text or as a binary stream, and JSON.Parse forwards to JSONNode.Parse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.IO;

namespace Umeng
{
	public class JSONObject : JSONNode, IEnumerable
	{
		private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();
		public JSONObject() { }
		public override JSONNodeType Tag { get { return JSONNodeType.Object; } }
		public override bool IsObject { get { return true; } }
		
		public override JSONNode this[string aKey]
		{
			get
			{
				if (m_Dict.ContainsKey(aKey))
					return m_Dict[aKey];
				else
					return new JSONLazyCreator(this, aKey);
			}
			set
			{
				if (value == null)
					value = new JSONNull();
				if (m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = value;
				else
					m_Dict.Add(aKey, value);
			}
		}
		public override JSONNode this[int aIndex]
		{
			get
			{
				// Positions follow the dictionary's enumeration order, and ElementAt walks the
				// entries linearly; an out-of-range position gives null.
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return null;
				return m_Dict.ElementAt(aIndex).Value;
			}
			set
			{
				if (value == null)
					value = new JSONNull();
				// Only replaces an existing entry; out-of-range positions are ignored, so nothing
				// is ever added by position.
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return;
				string key = m_Dict.ElementAt(aIndex).Key;
				m_Dict[key] = value;
			}
		}
		public override int Count { get { return m_Dict.Count; } }
		
		public override void Add(string aKey, JSONNode aItem)
		{
			if (aItem == null)
				aItem = new JSONNull();
			
			// A duplicate key overwrites the old value, and a null or empty key gets a fresh GUID
			// key instead.
			if (!string.IsNullOrEmpty(aKey))
			{
				if (m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = aItem;
				else
					m_Dict.Add(aKey, aItem);
			}
			else
				m_Dict.Add(Guid.NewGuid().ToString(), aItem);
		}
		
		public override JSONNode Remove(string aKey)
		{
			if (!m_Dict.ContainsKey(aKey))
				return null;
			JSONNode tmp = m_Dict[aKey];
			m_Dict.Remove(aKey);
			return tmp;
		}
		
		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_Dict.Count)
				return null;
			var item = m_Dict.ElementAt(aIndex);
			m_Dict.Remove(item.Key);
			return item.Value;
		}
		
		public override JSONNode Remove(JSONNode aNode)
		{
			try
			{
				// First throws when nothing matches, and the catch turns that into a null result.
				var item = m_Dict.Where(k => k.Value == aNode).First();
				m_Dict.Remove(item.Key);
				return aNode;
			}
			catch
			{
				return null;
			}
		}
		
		public override IEnumerable<JSONNode> Children
		{
			get
			{
				foreach (KeyValuePair<string, JSONNode> N in m_Dict)
					yield return N.Value;
			}
		}
		public IEnumerator GetEnumerator()
		{
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
				yield return N;
		}
		
		public override string ToString()
		{
			string result = "{";
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
			{
				// The separator goes before every entry but the first: "{" has length 1, and one
				// entry makes the length exceed 2.
				if (result.Length > 2)
					result += ", ";
				result += "\"" + JSONNode.Escape(N.Key) + "\":" + N.Value.ToString();
			}
			result += "}";
			return result;
		}
		
		internal override string ToString(string aIndent, string aPrefix)
		{
		    string result = "{ ";
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
			{
				// The string starts at length 2, so this test passes only after an entry has been
				// added.
				if (result.Length > 3)
					result += ", ";
				result += "\n" + aPrefix + aIndent + "\"" + JSONNode.Escape(N.Key) + "\" : ";
				// Each nesting level extends the prefix by one indent.
				result += N.Value.ToString(aIndent, aPrefix + aIndent);
			}

			result += "\n" + aPrefix + "}";
			return result;
		}


		public override void Serialize (System.IO.BinaryWriter aWriter)
		{
				// The layout is a tag byte, then the entry count, then each key followed by its
				// value's own serialization.
				aWriter.Write((byte)JSONNodeType.Object);
				aWriter.Write(m_Dict.Count);
				foreach(string K in m_Dict.Keys)
				{
						aWriter.Write(K);
						m_Dict[K].Serialize(aWriter);
				}
		}
	}

	public static class JSON
	{
		public static JSONNode Parse(string aJSON)	{ return JSONNode.Parse(aJSON); }
	}
}
