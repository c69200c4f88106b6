/*
 * The Facebook stand-in's local data and Graph answers. The data file is plain JSON:
 *   { "me": "<id of the user who logs in>",
 *     "users": [ { "id": "...", "first_name": "...", "name": "...", "friends": ["<id>", ...],
 *                  "picture": "<image file beside the data file, or a URL>" }, ... ] }
 * It is read from the path in the environment variable FACEBOOK_LOCAL_DATA, else from
 * Facebook/FacebookLocalData.json beside the program. Answered paths (GET):
 *   /{id|me}?fields=a,b,friends.limit(n).fields(c,d)  the user's fields; the friends edge lists the
 *                                                     friends' own fields, with a total count
 *   /{id|me}/picture?type=...&redirect=false           {"data":{"url","width","height","is_silhouette"}};
 *                                                     a user without a picture gets silhouette.png
 * An unknown user or field is answered with the Graph's error text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Facebook.Unity
{
	internal class LocalGraph
	{
		private const string DATA_PATH_VARIABLE = "FACEBOOK_LOCAL_DATA";
		private const string SILHOUETTE_FILE = "silhouette.png";
		private const int DEFAULT_FRIENDS_LIMIT = 25;

		private readonly string m_folder;
		private readonly Dictionary<string, Dictionary<string, object>> m_users = new Dictionary<string, Dictionary<string, object>>();

		public string MeId { get; private set; }

		private LocalGraph(string p_folder, string p_meId)
		{
			m_folder = p_folder;
			MeId = p_meId;
		}

		public static LocalGraph Load(out string p_error)
		{
			string _path = Environment.GetEnvironmentVariable(DATA_PATH_VARIABLE);
			if (string.IsNullOrEmpty(_path))
			{
				_path = Path.Combine(AppContext.BaseDirectory, "Facebook", "FacebookLocalData.json");
			}
			try
			{
				Dictionary<string, object> _data = (Dictionary<string, object>)ToValue(JsonDocument.Parse(File.ReadAllText(_path)).RootElement);
				LocalGraph _graph = new LocalGraph(Path.GetDirectoryName(Path.GetFullPath(_path)), (string)_data["me"]);
				foreach (object _user in (List<object>)_data["users"])
				{
					Dictionary<string, object> _fields = (Dictionary<string, object>)_user;
					_graph.m_users[(string)_fields["id"]] = _fields;
				}
				if (!_graph.m_users.ContainsKey(_graph.MeId))
				{
					throw new InvalidDataException("no user with the id given as \"me\"");
				}
				p_error = null;
				return _graph;
			}
			catch (Exception _exception)
			{
				p_error = "Local Facebook data " + _path + " unusable: " + _exception.Message;
				return null;
			}
		}

		public Dictionary<string, object> Answer(string p_meId, string p_query, out string p_error)
		{
			p_error = null;
			int _mark = p_query.IndexOf('?');
			string[] _path = (_mark < 0 ? p_query : p_query.Substring(0, _mark)).Trim('/').Split('/');
			Dictionary<string, string> _parameters = new Dictionary<string, string>();
			if (_mark >= 0)
			{
				foreach (string _pair in p_query.Substring(_mark + 1).Split('&', StringSplitOptions.RemoveEmptyEntries))
				{
					string[] _parts = _pair.Split('=', 2);
					_parameters[Uri.UnescapeDataString(_parts[0])] = _parts.Length > 1 ? Uri.UnescapeDataString(_parts[1]) : "";
				}
			}

			string _id = _path[0] == "me" ? p_meId : _path[0];
			Dictionary<string, object> _user;
			if (!m_users.TryGetValue(_id, out _user))
			{
				p_error = "(#803) Some of the aliases you requested do not exist: " + _path[0];
				return null;
			}
			if (_path.Length == 1)
			{
				string _fields;
				return Node(_user, _parameters.TryGetValue("fields", out _fields) ? _fields : "id,name", out p_error);
			}
			if (_path.Length == 2 && _path[1] == "picture")
			{
				string _redirect;
				// The Graph API answers a picture request without redirect=false by redirecting to
				// the image itself; here that is an error.
				if (!_parameters.TryGetValue("redirect", out _redirect) || _redirect != "false")
				{
					p_error = "(#100) The local Graph answers pictures as data only (redirect=false)";
					return null;
				}
				string _type;
				return Picture(_user, _parameters.TryGetValue("type", out _type) ? _type : "small");
			}
			p_error = "(#100) Unknown path components: /" + string.Join("/", _path, 1, _path.Length - 1);
			return null;
		}

		// One user node with the requested fields, e.g. "id,first_name,friends.limit(100).fields(first_name,id)".
		private Dictionary<string, object> Node(Dictionary<string, object> p_user, string p_fields, out string p_error)
		{
			p_error = null;
			Dictionary<string, object> _node = new Dictionary<string, object>();
			foreach (string _spec in SplitTopLevel(p_fields, ','))
			{
				List<string> _parts = SplitTopLevel(_spec.Trim(), '.');
				string _name = _parts[0];
				int _limit = DEFAULT_FRIENDS_LIMIT;
				string _subFields = "id,name";
				for (int _i = 1; _i < _parts.Count; _i++)
				{
					string _modifier = _parts[_i];
					int _open = _modifier.IndexOf('(');
					string _argument = _open < 0 ? "" : _modifier.Substring(_open + 1, _modifier.Length - _open - 2);
					if (_modifier.StartsWith("limit("))
					{
						_limit = int.Parse(_argument);
					}
					else if (_modifier.StartsWith("fields("))
					{
						_subFields = _argument;
					}
				}
				if (_name == "friends")
				{
					List<object> _data = new List<object>();
					List<object> _friendIds = p_user.ContainsKey("friends") ? (List<object>)p_user["friends"] : new List<object>();
					foreach (object _friendId in _friendIds)
					{
						Dictionary<string, object> _friend;
						if (_data.Count < _limit && m_users.TryGetValue((string)_friendId, out _friend))
						{
							_data.Add(Node(_friend, _subFields, out p_error));
							if (p_error != null)
							{
								return null;
							}
						}
					}
					// Every friend in the data file is listed, where the Graph API lists only
					// friends who also use the app. No paging object is added and friends past the
					// limit can't be fetched, unlike the Graph API's friends edge, which pages its
					// results.
					_node["friends"] = new Dictionary<string, object>
					{
						{ "data", _data },
						{ "summary", new Dictionary<string, object> { { "total_count", (long)_friendIds.Count } } }
					};
				}
				else if (_name == "picture")
				{
					_node["picture"] = Picture(p_user, "small");
				}
				else if (p_user.ContainsKey(_name))
				{
					_node[_name] = p_user[_name];
				}
				else
				{
					p_error = "(#100) Tried accessing nonexisting field (" + _name + ") on node type (User)";
					return null;
				}
			}
			return _node;
		}

		private Dictionary<string, object> Picture(Dictionary<string, object> p_user, string p_type)
		{
			int _size = p_type == "normal" ? 100 : p_type == "large" ? 200 : 50;
			string _picture = p_user.ContainsKey("picture") ? (string)p_user["picture"] : null;
			string _url = _picture != null && _picture.Contains("://")
				? _picture
				: new Uri(Path.Combine(m_folder, _picture ?? SILHOUETTE_FILE)).AbsoluteUri;
			return new Dictionary<string, object>
			{
				{
					"data", new Dictionary<string, object>
					{
						{ "height", (long)_size },
						{ "is_silhouette", _picture == null },
						{ "url", _url },
						{ "width", (long)_size }
					}
				}
			};
		}

		private static List<string> SplitTopLevel(string p_text, char p_separator)
		{
			List<string> _parts = new List<string>();
			int _depth = 0;
			int _start = 0;
			for (int _i = 0; _i < p_text.Length; _i++)
			{
				if (p_text[_i] == '(')
				{
					_depth++;
				}
				else if (p_text[_i] == ')')
				{
					_depth--;
				}
				else if (p_text[_i] == p_separator && _depth == 0)
				{
					_parts.Add(p_text.Substring(_start, _i - _start));
					_start = _i + 1;
				}
			}
			_parts.Add(p_text.Substring(_start));
			return _parts;
		}

		// JSON values as the SDK gives them: Dictionary<string, object>, List<object>, string, long, double, bool, null.
		private static object ToValue(JsonElement p_element)
		{
			switch (p_element.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> _object = new Dictionary<string, object>();
					foreach (JsonProperty _property in p_element.EnumerateObject())
					{
						_object[_property.Name] = ToValue(_property.Value);
					}
					return _object;
				case JsonValueKind.Array:
					List<object> _array = new List<object>();
					foreach (JsonElement _item in p_element.EnumerateArray())
					{
						_array.Add(ToValue(_item));
					}
					return _array;
				case JsonValueKind.String:
					return p_element.GetString();
				case JsonValueKind.Number:
					long _long;
					return p_element.TryGetInt64(out _long) ? (object)_long : p_element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		public static string ToJson(Dictionary<string, object> p_value)
		{
			return p_value == null ? "" : JsonSerializer.Serialize(p_value);
		}
	}
}
