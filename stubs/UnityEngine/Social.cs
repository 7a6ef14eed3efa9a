// Stand-in for the Unity engine (not Unity's code): the sign-in service, reduced to a local user
// that signs in at once and calls that are printed.
using System;
using System.Globalization;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		string id { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }
			public string id { get; private set; } = "";

			public void Authenticate(Action<bool> callback)
			{
				// Signs in at once and always succeeds without asking any service, unlike Unity's
				// platform sign-in.
				authenticated = true;
				id = "local";
				callback?.Invoke(true);
			}
		}

		static LocalUser user = new LocalUser();

		public static ILocalUser localUser => user;

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Console.WriteLine("Social: ReportScore " + score + " " + board);
			callback?.Invoke(true);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Console.WriteLine("Social: ReportProgress " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture));
			callback?.Invoke(true);
		}

		public static void ShowAchievementsUI() => Console.WriteLine("Social: ShowAchievementsUI");
		public static void ShowLeaderboardUI() => Console.WriteLine("Social: ShowLeaderboardUI");

		internal static void Reset() => user = new LocalUser();
	}
}
