// Stand-in for SmartFoxServer 2X client's data containers (Sfs2X.Entities.Data): ISFSObject/SFSObject, ISFSArray/SFSArray.
using System.Collections.Generic;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
	/// <summary>
	/// The real ISFSObject also has typed getters and setters for long, double, short, byte and
	/// other types; this stub declares only these few.
	/// </summary>
	public interface ISFSObject
	{
		string GetUtfString(string key);
		int GetInt(string key);
		bool GetBool(string key);
		int[] GetIntArray(string key);
		ByteArray GetByteArray(string key);
		ISFSArray GetSFSArray(string key);
		void PutUtfString(string key, string val);
		void PutInt(string key, int val);
		void PutBool(string key, bool val);
		void PutIntArray(string key, int[] val);
		void PutByteArray(string key, ByteArray val);
		void PutSFSArray(string key, ISFSArray val);
	}

	public interface ISFSArray
	{
		int Size();
		string GetUtfString(int index);
		ByteArray GetByteArray(int index);
		ISFSObject GetSFSObject(int index);
		void AddUtfString(string val);
		void AddByteArray(ByteArray val);
		void AddSFSObject(ISFSObject val);
	}

	/// <summary>Keyed values; a typed get of a missing key gives the type's default.</summary>
	public class SFSObject : ISFSObject
	{
		readonly Dictionary<string, object> mData = new Dictionary<string, object>();

		T Get<T>(string key)
		{
			object val;
			return mData.TryGetValue(key, out val) && val != null ? (T)val : default(T);
		}

		public string GetUtfString(string key) { return Get<string>(key); }
		public int GetInt(string key) { return Get<int>(key); }
		public bool GetBool(string key) { return Get<bool>(key); }
		public int[] GetIntArray(string key) { return Get<int[]>(key); }
		public ByteArray GetByteArray(string key) { return Get<ByteArray>(key); }
		public ISFSArray GetSFSArray(string key) { return Get<ISFSArray>(key); }

		public void PutUtfString(string key, string val) { mData[key] = val; }
		public void PutInt(string key, int val) { mData[key] = val; }
		public void PutBool(string key, bool val) { mData[key] = val; }
		public void PutIntArray(string key, int[] val) { mData[key] = val; }
		public void PutByteArray(string key, ByteArray val) { mData[key] = val; }
		public void PutSFSArray(string key, ISFSArray val) { mData[key] = val; }

		/// <summary>A deep copy, as the object arrives after a trip over the wire.</summary>
		internal SFSObject Copy()
		{
			var ret = new SFSObject();
			foreach (var kv in mData)
				ret.mData[kv.Key] = Wire.Copy(kv.Value);
			return ret;
		}
	}

	public class SFSArray : ISFSArray
	{
		readonly List<object> mData = new List<object>();

		public int Size() { return mData.Count; }

		public string GetUtfString(int index) { return (string)mData[index]; }
		public ByteArray GetByteArray(int index) { return (ByteArray)mData[index]; }
		public ISFSObject GetSFSObject(int index) { return (ISFSObject)mData[index]; }

		public void AddUtfString(string val) { mData.Add(val); }
		public void AddByteArray(ByteArray val) { mData.Add(val); }
		public void AddSFSObject(ISFSObject val) { mData.Add(val); }

		internal SFSArray Copy()
		{
			var ret = new SFSArray();
			foreach (var val in mData)
				ret.mData.Add(Wire.Copy(val));
			return ret;
		}
	}

	static class Wire
	{
		internal static object Copy(object val)
		{
			if (val is SFSObject o) return o.Copy();
			if (val is SFSArray a) return a.Copy();
			if (val is ByteArray b) return b.Copy();
			if (val is int[] ia) return ia.Clone();
			return val;
		}
	}
}
