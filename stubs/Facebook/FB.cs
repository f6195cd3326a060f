// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): a sign-in service that is
// not rebuilt. Init succeeds; a login succeeds as the profile the host set with
// FacebookStandIn.SetProfile and is cancelled without one; the graph answers "/me" and
// "/me/picture" from that profile and fails any other query; a share is cancelled.
// Callbacks run at once. Nothing connects to any address.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook
{
}

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<in T>(T result) where T : IResult;
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE,
	}

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string UserId { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }

		internal AccessToken(string userId, IEnumerable<string> permissions)
		{
			UserId = userId;
			Permissions = permissions;
		}
	}

	public static class FB
	{
		public static bool IsInitialized { get { return FacebookStandIn.initialized; } }

		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			FacebookStandIn.initialized = true;
			if (onInitComplete != null) {
				onInitComplete();
			}
		}

		public static void ActivateApp()
		{
		}

		/// <summary>Signs in as the host's profile with the permissions asked; cancelled when there is none.</summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			var profile = FacebookStandIn.profile;
			FacebookResult result;
			if (profile == null) {
				result = FacebookResult.Cancel();
			} else {
				AccessToken.CurrentAccessToken = new AccessToken(profile.id, new List<string>(permissions ?? new string[0]));
				result = new FacebookResult(new Dictionary<string, object> { { "user_id", profile.id } });
			}
			if (callback != null) {
				callback(result);
			}
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>Answers GET "/me" (id, name, first_name) and "/me/picture" (data.url) for the signed-in profile.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, WWWForm formData = null)
		{
			var profile = FacebookStandIn.profile;
			string path = query.TrimStart('/');
			int mark = path.IndexOf('?');
			if (mark >= 0) {
				path = path.Substring(0, mark);
			}
			FacebookResult result;
			if (!IsLoggedIn || profile == null) {
				result = FacebookResult.Fail("not logged in");
			} else if (method == HttpMethod.GET && path == "me") {
				string firstName = profile.name.Split(' ')[0];
				result = new FacebookResult(new Dictionary<string, object> { { "first_name", firstName }, { "id", profile.id }, { "name", profile.name } });
			} else if (method == HttpMethod.GET && path == "me/picture") {
				var data = new Dictionary<string, object> { { "url", profile.pictureUrl } };
				result = new FacebookResult(new Dictionary<string, object> { { "data", data } });
			} else {
				result = FacebookResult.Fail("the sign-in stand-in does not answer " + method + " " + query);
			}
			if (callback != null) {
				callback(result);
			}
		}

		/// <summary>Sharing is not available here: every share is cancelled.</summary>
		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			if (callback != null) {
				callback(FacebookResult.Cancel());
			}
		}
	}

	internal class FacebookResult : ILoginResult, IGraphResult, IShareResult
	{
		public string Error { get; private set; }
		public bool Cancelled { get; private set; }
		public string RawResult { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public string PostId { get { return null; } }

		internal FacebookResult(Dictionary<string, object> data)
		{
			ResultDictionary = data;
			RawResult = JsonSerializer.Serialize(data);
		}

		internal static FacebookResult Cancel()
		{
			var result = new FacebookResult(new Dictionary<string, object> { { "cancelled", true } });
			result.Cancelled = true;
			return result;
		}

		internal static FacebookResult Fail(string error)
		{
			var result = new FacebookResult(new Dictionary<string, object> { { "error", error } });
			result.Error = error;
			return result;
		}

		public override string ToString()
		{
			return Error != null ? "Error: " + Error : RawResult;
		}
	}
}
