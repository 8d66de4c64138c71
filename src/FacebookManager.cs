using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Facebook.MiniJSON;

/// <summary>
/// Login, the player and their friends, and their pictures, cached in files.
/// </summary>
public static class FacebookManager
{
	public struct Friend
	{
		public string userName;
		public Texture texture;
		/// <summary>Last level the friend has a score on, once isOk.</summary>
		public int score;
		public bool isOk;
	}

	/// <summary>The player and their friends, by id.</summary>
	public static Dictionary<string, Friend> friends = new Dictionary<string, Friend>();
	public static Texture UserTexture;
	/// <summary>False from Login until the login and the friends' load have ended.</summary>
	public static bool IsInitOk = false;

	public static bool IsLogin
	{
		get { return FB.IsLoggedIn; }
	}

	public static string UserId
	{
		get { return FB.UserId; }
	}

	public static void Init()
	{
		FB.Init(OnInitComplete);
	}

	/// <summary>
	/// A session kept from an earlier run is logged in already: the player and friends load then.
	/// </summary>
	private static void OnInitComplete()
	{
		if(FB.IsLoggedIn)
			FB.API("/me", Facebook.HttpMethod.GET, OnUser);
		else
			IsInitOk = true;
	}

	public static void Login()
	{
		IsInitOk = false;
		FB.Login("email,user_friends", OnLogin);
	}

	private static void OnLogin(FBResult result)
	{
		if(FB.IsLoggedIn)
		{
			FB.API("/me", Facebook.HttpMethod.GET, OnUser);
		}
		else
		{
			Debug.Log("Facebook login failed: " + result.Error);
			IsInitOk = true;
		}
	}

	private static void OnUser(FBResult result)
	{
		Dictionary<string, object> user = Json.Deserialize(result.Text) as Dictionary<string, object>;
		Friend me = new Friend();
		me.userName = user != null ? (string)user["name"] : string.Empty;
		me.isOk = true;
		friends[UserId] = me;
		FB.API("/me/friends", Facebook.HttpMethod.GET, OnFriends);
	}

	private static void OnFriends(FBResult result)
	{
		Dictionary<string, object> response = Json.Deserialize(result.Text) as Dictionary<string, object>;
		object data;
		if(response != null && response.TryGetValue("data", out data))
		{
			foreach(object f in (List<object>) data)
			{
				Dictionary<string, object> friend = (Dictionary<string, object>) f;
				string id = (string)friend["id"];
				if(!friends.ContainsKey(id))
				{
					Friend newFriend = new Friend();
					newFriend.userName = (string)friend["name"];
					friends[id] = newFriend;
				}
			}
		}
		else
		{
			Debug.Log("There was an error getting the friends: " + result.Error);
		}
		IsInitOk = true;
	}

	public static string GetMd5Hash(MD5 md5Hash, string input)
	{
		byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
		StringBuilder sBuilder = new StringBuilder();
		for(int i = 0; i < data.Length; i++)
		{
			sBuilder.Append(data[i].ToString("x2"));
		}
		return sBuilder.ToString();
	}

	private static string PicturePath(string id)
	{
		return Path.Combine(Application.persistentDataPath, "picture_" + id + ".png");
	}

	private static void SetTexture(string id, Texture texture)
	{
		if(id == UserId)
			UserTexture = texture;
		if(friends.ContainsKey(id))
		{
			Friend friend = friends[id];
			friend.texture = texture;
			friends[id] = friend;
		}
	}

	public static IEnumerator GetPicture(string id)
	{
		FBResult picture = null;
		FB.API("/" + id + "/picture?type=square&width=128&height=128", Facebook.HttpMethod.GET, result => picture = result);
		while(picture == null)
			yield return null;
		if(picture.Error != null)
		{
			Debug.Log("There was an error getting the picture: " + picture.Error);
		}
		else
		{
			SetTexture(id, picture.Texture);
			File.WriteAllBytes(PicturePath(id), picture.Texture.EncodeToPNG());
		}
	}

	/// <summary>
	/// Shows the picture cached by GetPicture, if there is one, until a fresh one arrives.
	/// </summary>
	public static void LoadTextureFromFile(string id, int width, int height)
	{
		if(File.Exists(PicturePath(id)))
		{
			Texture2D texture = new Texture2D(width, height);
			texture.LoadImage(File.ReadAllBytes(PicturePath(id)));
			SetTexture(id, texture);
		}
	}
}
