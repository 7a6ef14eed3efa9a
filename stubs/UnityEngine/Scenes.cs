// Stand-in for the Unity engine (not Unity's code): scenes, registered and built by the host.
using System;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }

	public struct Scene
	{
		public int buildIndex { get; internal set; }
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		/// <summary>Raised after the Awake calls of a loaded scene, before its Start calls.</summary>
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() => Engine.SceneAt(Engine.active);

		/// <summary>Takes effect at the end of the frame; an unknown index is logged and ignored.</summary>
		public static void LoadScene(int sceneBuildIndex)
		{
			if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.scenes.Count)
				Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded");
			else Engine.pendingLoad = sceneBuildIndex;
		}

		public static void LoadScene(string sceneName)
		{
			int i = Engine.scenes.FindIndex(s => s.name == sceneName);
			if (i < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded");
			else Engine.pendingLoad = i;
		}

		internal static void Raise(Scene s)
		{
			if (sceneLoaded is null) return;
			foreach (Action<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList())
			{
				try { h(s, LoadSceneMode.Single); }
				catch (Exception e) { Engine.Report(e); }
			}
		}

		internal static void Reset() => sceneLoaded = null;
	}
}
