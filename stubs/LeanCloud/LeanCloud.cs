// Stand-in for the LeanCloud SDK: the real backend is not available here; objects are kept in local JSON files, one per class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace LeanCloud
{
	public class AVObject
	{
		// Continuations run on the thread pool, so file access is serialized.
		static readonly object s_lock = new object();

		internal Dictionary<string, object> m_data = new Dictionary<string, object>();
		internal string ClassName { get; set; }
		public string ObjectId { get; internal set; }

		internal AVObject() { }
		public AVObject(string className) { ClassName = className; }

		public object this[string key] { get { return m_data[key]; } set { m_data[key] = value; } }

		public T Get<T>(string key) { return (T)Convert.ChangeType(m_data[key], typeof(T)); }

		/// <summary>
		/// The file is written before the task is returned, so the task is already complete,
		/// whereas the SDK sends the object to the server and completes later.
		/// </summary>
		public Task SaveAsync()
		{
			lock (s_lock)
			{
				Dictionary<string, Dictionary<string, object>> table = load(ClassName);
				if (ObjectId == null)
				{
					ObjectId = Guid.NewGuid().ToString("N");
				}
				table[ObjectId] = new Dictionary<string, object>(m_data);
				store(ClassName, table);
			}
			return Task.CompletedTask;
		}

		public Task DeleteAsync()
		{
			lock (s_lock)
			{
				Dictionary<string, Dictionary<string, object>> table = load(ClassName);
				table.Remove(ObjectId);
				store(ClassName, table);
			}
			return Task.CompletedTask;
		}

		static string file(string c_class)
		{
			string dir = Environment.GetEnvironmentVariable("LEANCLOUD_STORE");
			if (string.IsNullOrEmpty(dir))
			{
				dir = Path.Combine(Path.GetTempPath(), "game-leancloud");
			}
			Directory.CreateDirectory(dir);
			return Path.Combine(dir, c_class + ".json");
		}

		static void store(string c_class, Dictionary<string, Dictionary<string, object>> c_table)
		{
			File.WriteAllText(file(c_class), JsonSerializer.Serialize(c_table));
		}

		// objectId -> fields
		internal static Dictionary<string, Dictionary<string, object>> load(string c_class)
		{
			Dictionary<string, Dictionary<string, object>> table = new Dictionary<string, Dictionary<string, object>>();
			lock (s_lock)
			{
				string path = file(c_class);
				if (!File.Exists(path))
				{
					return table;
				}
				foreach (JsonProperty obj in JsonDocument.Parse(File.ReadAllText(path)).RootElement.EnumerateObject())
				{
					Dictionary<string, object> fields = table[obj.Name] = new Dictionary<string, object>();
					foreach (JsonProperty f in obj.Value.EnumerateObject())
					{
						fields[f.Name] = value(f.Value);
					}
				}
			}
			return table;
		}

		static object value(JsonElement e)
		{
			int i;
			long l;
			switch (e.ValueKind)
			{
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Number:
					if (e.TryGetInt32(out i)) return i;
					if (e.TryGetInt64(out l)) return l;
					return e.GetDouble();
			}
			return null;
		}
	}

	public class AVUser : AVObject
	{
		public static AVQuery<AVUser> Query { get { return new AVQuery<AVUser>("_User"); } }
	}

	public class AVInstallation : AVObject
	{
		public static AVQuery<AVInstallation> Query { get { return new AVQuery<AVInstallation>("_Installation"); } }
	}

	public class AVQuery<T> where T : AVObject
	{
		string m_className;
		Dictionary<string, object> m_where = new Dictionary<string, object>();

		public AVQuery(string className) { m_className = className; }

		// As in the SDK, a query is not changed: a new one is returned.
		public AVQuery<T> WhereEqualTo(string key, object value)
		{
			AVQuery<T> q = new AVQuery<T>(m_className);
			q.m_where = new Dictionary<string, object>(m_where);
			q.m_where[key] = value;
			return q;
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			List<T> found = new List<T>();
			foreach (KeyValuePair<string, Dictionary<string, object>> rec in AVObject.load(m_className))
			{
				if (m_where.All(w => rec.Value.ContainsKey(w.Key) && Equals(norm(rec.Value[w.Key]), norm(w.Value))))
				{
					found.Add(make(rec.Key, rec.Value));
				}
			}
			return Task.FromResult<IEnumerable<T>>(found);
		}

		public Task<T> GetAsync(string objectId)
		{
			Dictionary<string, object> fields;
			if (!AVObject.load(m_className).TryGetValue(objectId, out fields))
			{
				return Task.FromException<T>(new KeyNotFoundException("no " + m_className + " object " + objectId));
			}
			return Task.FromResult(make(objectId, fields));
		}

		T make(string c_id, Dictionary<string, object> c_fields)
		{
			T o = (T)Activator.CreateInstance(typeof(T), true);
			o.ClassName = m_className;
			o.ObjectId = c_id;
			o.m_data = c_fields;
			return o;
		}

		// numbers compare by value, whatever their type
		static object norm(object v)
		{
			return v == null || v is string || v is bool ? v : Convert.ToDouble(v);
		}
	}

	public class AVPush
	{
		public string Alert;
		public AVQuery<AVInstallation> Query;

		// Each push is kept as a "_Push" object naming its installation.
		public Task SendAsync()
		{
			// Result does not wait here, because the stub's FindAsync returns an already finished
			// task; the SDK's AVPush sends notifications to the devices instead.
			foreach (AVInstallation inst in Query.FindAsync().Result)
			{
				AVObject push = new AVObject("_Push");
				push["alert"] = Alert;
				push["installation"] = inst.ObjectId;
				push.SaveAsync();
			}
			return Task.CompletedTask;
		}
	}
}
