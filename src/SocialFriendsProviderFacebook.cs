/*
 * Wraps a dictionary produced by Facebook.MiniJSON and reads values by dot-separated paths such as
 * "picture.data.url". SocialFriendsProviderFacebook requests the invitable friends list when
 * constructed and turns each entry of the "data" array into a SocialFriend. It then replaces
 * Friends and raises SocialFriendsRefreshed, or raises that event with the error when the request
 * fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

public class JsonTree
{

	public JsonTree(Dictionary<string, object> tree)
	{
		Tree = tree;
	}

	public Dictionary<string, object> Tree { get; private set; }

	public object this[string path]
	{
		get
		{
			return Get<object>(path);
		}
	}

	public static JsonTree Create(string json)
	{
		// The tree is null when the top level of the JSON is not an object.
		return new JsonTree(Facebook.MiniJSON.Json.Deserialize(json) as Dictionary<string, object>);
	}

	public bool HasOption(string fullName)
	{
		string name = fullName;
		Dictionary<string, object> current = Tree;

		// For "picture.data.url" the loop steps into "picture" and "data", then checks "url" in
		// that dictionary. Empty segments are dropped, so "a..b" is read as "a.b".
		if (IsPath(fullName))
		{
			string[] parts = SplitName(fullName);

			for (int i = 0; i < parts.Length - 1; i++)
			{
				string key = parts[i];
				
				if (!current.ContainsKey(key))
				{
					return false;
				}

				current = current[key] as Dictionary<string, object>;
			}

			name = parts.Last();
		}

		return current.ContainsKey(name);
	}

	public JsonTree GetChildTree(string name)
	{
		return HasOption(name) ? new JsonTree(GetOptionWithPath(name) as Dictionary<string, object>) : null;
	}

	public T Get<T>(string name) where T : class
	{
		// Null when the path is missing; a value of another type makes the cast throw
		// InvalidCastException.
		return HasOption(name) ? (T)GetOptionWithPath(name) : (T)(object)null;
	}

	public int GetInt(string name)
	{
		// Reads the value as a string. A missing value yields 0, and text that is not an integer
		// makes Int32.Parse throw FormatException, whereas TryGetInt returns false with value 0.
		var val = Get<string>(name);
		if (val == null) return 0;
		return Int32.Parse(val);
	}

	public bool TryGetInt(string name, out int value)
	{
		value = 0;
		var val = Get<string>(name);
		if (val == null) return false;
		return Int32.TryParse(val, out value);
	}

	public float GetFloat(string name)
	{
		var val = Get<string>(name);
		if (val == null) return 0.0f;
		return Single.Parse(val);
	}

	public bool TryGetFloat(string name, out float value)
	{
		value = 0.0f;
		var val = Get<string>(name);
		if (val == null) return false;
		return Single.TryParse(val, out value);
	}

	public bool IsOptionOfType(string name, Type t)
	{
		// Requires an exact type match, so a value of a derived type does not count.
		return HasOption(name) && Get<object>(name).GetType() == t;
	}

	public bool IsOptionOfType<T>(string name)
	{
		return IsOptionOfType(name, typeof(T));
	}
	
	private string[] SplitName(string n)
	{
		return n.Split(new string[] {"."}, System.StringSplitOptions.RemoveEmptyEntries);
	}

	private bool IsPath(string n)
	{
		return n.Contains(".");
	}
	
	/// <summary>
	/// Assumes HasOption already succeeded; a missing key makes the dictionary indexer throw
	/// KeyNotFoundException.
	/// </summary>
	private object GetOptionWithPath(string n)
	{
		if (IsPath(n))
		{
			string[] parts = SplitName(n);
			
			Dictionary<string, object> current = Tree;
			
			for (int i = 0; i < parts.Length - 1; i++)
			{
				string key = parts[i];
				
				current = current[key] as Dictionary<string, object>;
			}
			
			return current[parts.Last()];
		}
		else
		{
			return Tree[n];
		}
	}
}

public class SocialFriendsProviderFacebook : SocialFriendsProviderBase
{
	/// <summary>
	/// The request is sent as soon as the provider is constructed, and results arrive later in
	/// OnInvitableFriendsCompleted.
	/// </summary>
	public SocialFriendsProviderFacebook() { FB.API("/me/invitable_friends", Facebook.HttpMethod.GET, OnInvitableFriendsCompleted); }

	void OnInvitableFriendsCompleted(FBResult result)
	{
		if (HasErrors(result)) return;

		JsonTree root = Deserialize(result);
		List<object> data = root.Get<List<object>>("data");

		List<SocialFriend> lst = new List<SocialFriend>();
		foreach (var item in data)
		{
			JsonTree idObject = new JsonTree(item as Dictionary<string, object>);

			// Id and SocialId both hold the Facebook id, and AlreadyPlaying is set false for every
			// entry.
			SocialFriend info = new SocialFriend
			{
				Provider = SocialEnums.Network.Facebook,
				Id = idObject.Get<string>("id"),
				SocialId = idObject.Get<string>("id"),
				Name = idObject.Get<string>("name"),
			};

			if (idObject.HasOption("picture.data.url"))
			{
				info.AvatarUrl = idObject.Get<string>("picture.data.url");
			}

			info.AlreadyPlaying = false;

			lst.Add(info);
		}

		// The list is replaced as a whole before the success event, which LeaderboardManager
		// answers by refetching its Map and Stars boards.
		Friends = lst;

		EventManager.SendEvent(new SocialFriendsRefreshed { IsSuccess = true });
	}

	private bool HasErrors(FBResult result)
	{
		if (result.Error != null)
		{
			EventManager.SendEvent(new SocialFriendsRefreshed { Error = result.Error });
			return true;
		}
		return false;
	}

	private JsonTree Deserialize(FBResult result)
	{
		return JsonTree.Create(result.Text);
	}
}
