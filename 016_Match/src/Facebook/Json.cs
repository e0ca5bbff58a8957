/*
 * Wraps parsed JSON made of lists and string-keyed dictionaries, reading values by slash-separated
 * paths. Typed getters resolve a path through GetValueHelper and convert the result, returning
 * defaults when nothing is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.Facebook
{
	public class Json
	{
		private object json = null;

		public Json(object json)
		{
			this.json = json;
		}

		/// <summary>
		/// Yields nothing when the path is missing or does not lead to a list.
		/// </summary>
		public IEnumerable<Json> Enumerate(string path)
		{
			IList<object> list = GetValueHelper(json, path) as IList<object>;
			if (list != null) {
				foreach(object item in list) {
					yield return new Json(item);
				}
			}
		}

		public bool GetBool(string path)
		{
			return GetValue<bool>(path);
		}

		/// <summary>
		/// Accepts a boxed long or int; any other or missing value gives 0.
		/// </summary>
		public int GetInt(string path)
		{
			object value = GetValueHelper(json, path);
			if (value is long)
				return (int)(long)value;
			if (value is int)
				return (int)value;
			return 0;
		}

		public string GetString(string path)
		{
			object value = GetValueHelper(json, path);
			if (value != null)
				return value.ToString();
			return null;
		}

		/// <summary>
		/// Missing values give DateTime.MinValue; a present but unparsable string makes
		/// DateTime.Parse throw.
		/// </summary>
		public DateTime GetDateTime(string path)
		{
			object value = GetValueHelper(json, path);
			if (value != null)
				return DateTime.Parse(value.ToString());
			return DateTime.MinValue;
		}

		/// <summary>
		/// Uses a direct unboxing cast, so the stored value must already be exactly T.
		/// </summary>
		private T GetValue<T>(string path) where T : new()
		{
			object value = GetValueHelper(json, path);
			if (value != null)
				return (T)value;
			if (default(T) != null)
				return default(T);
			return new T();
		}

		/// <summary>
		/// Descends through nested dictionaries one segment at a time. For "a/b", where a holds {b:
		/// 5}, it returns 5. The first non-dictionary value is returned even if segments remain.
		/// </summary>
		private static object GetValueByPath(IDictionary<string, object> dictionary, string path)
		{
			var root = path.Split('/').First();
			if (dictionary.ContainsKey(root)) {
				var value = dictionary[root];
				var innerDictionary = value as IDictionary<string, object>;
				if (innerDictionary != null) {
					var remainingPath = path.Substring(root.Length);
					if (remainingPath.StartsWith("/")) {
						var rest = new char[remainingPath.Length - 1];
						remainingPath.CopyTo(1, rest, 0, rest.Length);
						remainingPath = new string(rest);
					}
					return GetValueByPath(innerDictionary, remainingPath);
				}
				return value;
			}
			return null;
		}

		/// <summary>
		/// List segments are parsed as integer indices, and an index past the end gives null. Once
		/// a dictionary is reached, the whole path goes to GetValueByPath. Any other node type
		/// throws InvalidOperationException.
		/// </summary>
		private static object GetValueHelper(object json, string path)
		{
			foreach (var c in path.Split('/')) {
				var list = json as IList<object>;
				var dictionary = json as IDictionary<string, object>;
				if (list != null) {
					var i = int.Parse(c);
					if (i >= list.Count)
						return null;
					json = list[i];
				} else if (dictionary != null) {
					return GetValueByPath(dictionary, path);
				} else {
					throw new InvalidOperationException();
				}
			}
			return json;
		}
	}
}
