// Host side of the Facebook SDK stand-in (not part of the SDK): the profile a login signs in as.
using UnityEngine;

namespace Facebook.Unity
{
	public static class FacebookStandIn
	{
		internal class Profile
		{
			public string id;
			public string name;
			public string pictureUrl;
		}

		internal static Profile profile;
		internal static bool initialized;

		static FacebookStandIn()
		{
			Engine.Resetting += Reset;
		}

		/// <summary>The next login succeeds as this profile (pictureUrl may be null: no picture).</summary>
		public static void SetProfile(string id, string name, string pictureUrl)
		{
			profile = new Profile { id = id, name = name, pictureUrl = pictureUrl ?? string.Empty };
		}

		/// <summary>No profile: a login is cancelled. Signs out.</summary>
		public static void Clear()
		{
			profile = null;
			AccessToken.CurrentAccessToken = null;
		}

		private static void Reset()
		{
			Clear();
			initialized = false;
		}
	}
}
