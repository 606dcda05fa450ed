// Stand-in for the Unity engine: SceneManager and Scene, building scenes from the Host.Scenes table.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }
	public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }
	public enum LocalPhysicsMode { None = 0, Physics2D = 1, Physics3D = 2 }

	public struct LoadSceneParameters
	{
		public LoadSceneMode loadSceneMode { get; set; }
		public LocalPhysicsMode localPhysicsMode { get; set; }
		public LoadSceneParameters(LoadSceneMode mode) { loadSceneMode = mode; localPhysicsMode = LocalPhysicsMode.None; }
	}

	public struct Scene : IEquatable<Scene>
	{
		readonly string m_Name;
		internal Scene(string name) { m_Name = name; }
		public string name { get { return m_Name ?? ""; } }
		/// <summary>
		/// The path is built from a fixed folder and the name, so it need not match any asset;
		/// Unity returns the scene's real asset path.
		/// </summary>
		public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
		public int buildIndex { get { return SceneManager.IndexOf(m_Name); } }
		public bool isLoaded { get { return m_Name != null && SceneManager.s_Loaded.Contains(m_Name); } }
		public bool isDirty { get { return false; } }
		/// <summary>
		/// The handle is the name's hash code, so every scene of one name shares it and == compares
		/// names; in Unity each loaded scene gets its own handle.
		/// </summary>
		public int handle { get { return m_Name == null ? 0 : m_Name.GetHashCode(); } }
		public int rootCount { get { return GetRootGameObjects().Length; } }
		public bool IsValid() { return !string.IsNullOrEmpty(m_Name); }
		public GameObject[] GetRootGameObjects()
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject g in Engine.LiveGameObjects())
				if (g.transform.parent == null && g.scene.name == name) l.Add(g);
			return l.ToArray();
		}
		public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(GetRootGameObjects()); }
		public static bool operator ==(Scene a, Scene b) { return a.name == b.name; }
		public static bool operator !=(Scene a, Scene b) { return !(a == b); }
		public bool Equals(Scene o) { return this == o; }
		public override bool Equals(object o) { return o is Scene s && Equals(s); }
		public override int GetHashCode() { return handle; }
	}

	public static class SceneManager
	{
		internal static string s_Active = "";
		internal static readonly List<string> s_Loaded = new List<string>();
		static readonly List<KeyValuePair<string, LoadSceneMode>> s_Pending = new List<KeyValuePair<string, LoadSceneMode>>();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		public static int sceneCount { get { return Math.Max(1, s_Loaded.Count); } }
		public static int sceneCountInBuildSettings { get { return Host.Scenes.Count; } }

		internal static int IndexOf(string name)
		{
			int i = 0;
			foreach (string k in Host.Scenes.Keys) { if (k == name) return i; i++; }
			return -1;
		}
		static string NameOf(int index)
		{
			int i = 0;
			foreach (string k in Host.Scenes.Keys) { if (i == index) return k; i++; }
			return null;
		}

		public static Scene GetActiveScene() { return new Scene(s_Active); }
		public static Scene GetSceneByName(string name) { return s_Loaded.Contains(name) ? new Scene(name) : new Scene(null); }
		public static Scene GetSceneByBuildIndex(int buildIndex) { return GetSceneByName(NameOf(buildIndex)); }
		/// <summary>
		/// An index out of range gives the active scene here, while Unity throws an
		/// ArgumentException.
		/// </summary>
		public static Scene GetSceneAt(int index) { return index >= 0 && index < s_Loaded.Count ? new Scene(s_Loaded[index]) : new Scene(s_Active); }
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) return false;
			Scene old = GetActiveScene();
			s_Active = scene.name;
			UnityAction<Scene, Scene> a = activeSceneChanged;
			if (a != null) a(old, scene);
			return true;
		}
		public static void MoveGameObjectToScene(GameObject go, Scene scene) { if (go != null) { go.m_Scene = scene.name; go.m_DontDestroy = false; } }

		// Loads at once when called outside the frame loop; inside a frame it happens at the end of that frame.
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex) ?? ("#" + sceneBuildIndex), LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(NameOf(sceneBuildIndex) ?? ("#" + sceneBuildIndex), mode); }
		public static void LoadScene(string sceneName, LoadSceneParameters parameters) { LoadScene(sceneName, parameters.loadSceneMode); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (!Exists(sceneName)) return;
			if (Engine.s_InFrame) s_Pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
			else Load(sceneName, mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex) ?? ("#" + sceneBuildIndex), LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(NameOf(sceneBuildIndex) ?? ("#" + sceneBuildIndex), mode); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneParameters parameters) { return LoadSceneAsync(sceneName, parameters.loadSceneMode); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (!Exists(sceneName)) return null;
			AsyncOperation op = new AsyncOperation();
			op.m_StartFrame = Time.frameCount;
			// Progress jumps to 0.9 one frame after the call and the load runs on the second frame
			// at the earliest, a fixed timing where Unity loads over as many frames as it needs.
			op.m_Activate = () =>
			{
				int frames = Time.frameCount - op.m_StartFrame;
				if (frames >= 1 && op.m_Progress < 0.9f) op.m_Progress = 0.9f;
				if (frames >= 2 && op.allowSceneActivation && !op.isDone)
				{
					Load(sceneName, mode);
					op.Finish();
				}
			};
			Engine.s_Operations.Add(op);
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			// Unloads at once and returns a finished operation, where Unity unloads over later
			// frames.
			AsyncOperation op = new AsyncOperation();
			Unload(sceneName);
			op.Finish();
			return op;
		}
		public static AsyncOperation UnloadSceneAsync(Scene scene) { return UnloadSceneAsync(scene.name); }
		public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return UnloadSceneAsync(NameOf(sceneBuildIndex)); }
		[Obsolete] public static bool UnloadScene(string sceneName) { Unload(sceneName); return true; }

		static bool Exists(string sceneName)
		{
			if (sceneName != null && Host.Scenes != null && Host.Scenes.ContainsKey(sceneName)) return true;
			Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
			return false;
		}

		static void Unload(string sceneName)
		{
			foreach (GameObject g in Engine.LiveGameObjects())
				if (g.transform.parent == null && !g.m_DontDestroy && g.m_Scene == sceneName) Engine.DestroyNow(g);
			s_Loaded.Remove(sceneName);
			UnityAction<Scene> u = sceneUnloaded;
			if (u != null) u(new Scene(sceneName));
		}

		internal static void ProcessPending()
		{
			while (s_Pending.Count > 0)
			{
				KeyValuePair<string, LoadSceneMode> p = s_Pending[0];
				s_Pending.RemoveAt(0);
				Load(p.Key, p.Value);
			}
		}

		internal static void ResetState()
		{
			s_Active = "";
			s_Loaded.Clear();
			s_Pending.Clear();
		}

		static void Load(string sceneName, LoadSceneMode mode)
		{
			Type[][] objects;
			if (Host.Scenes == null || !Host.Scenes.TryGetValue(sceneName, out objects)) { Exists(sceneName); return; }
			if (mode == LoadSceneMode.Single)
			{
				List<string> old = new List<string>(s_Loaded);
				foreach (GameObject g in Engine.LiveGameObjects())
					if (g.transform.parent == null && !g.m_DontDestroy) Engine.DestroyNow(g);
				s_Loaded.Clear();
				UnityAction<Scene> u = sceneUnloaded;
				if (u != null) foreach (string n in old) Engine.Guard(() => u(new Scene(n)), null);
				Scene before = GetActiveScene();
				s_Active = sceneName;
				Time.LevelLoaded();
				UnityAction<Scene, Scene> a = activeSceneChanged;
				if (a != null) Engine.Guard(() => a(before, new Scene(sceneName)), null);
			}
			if (!s_Loaded.Contains(sceneName)) s_Loaded.Add(sceneName);
			string saved = s_Active;
			s_Active = sceneName;
			List<GameObject> created = new List<GameObject>();
			List<Component> components = new List<Component>();
			foreach (Type[] types in objects ?? new Type[0][])
			{
				if (types == null || types.Length == 0) continue;
				GameObject go = new GameObject(types[0].Name);
				go.m_Scene = sceneName;
				created.Add(go);
				foreach (Type t in types)
				{
					Component c = Engine.AddComponent(go, t, true);
					if (c != null) components.Add(c);
				}
			}
			s_Active = mode == LoadSceneMode.Single ? sceneName : saved;
			foreach (Component c in components) Engine.Fill(c, 0);
			foreach (GameObject go in created) Engine.RefreshTree(go);
			if (mode == LoadSceneMode.Single)
			{
				int index = IndexOf(sceneName);
				foreach (MonoBehaviour mb in Engine.s_Behaviours.ToArray())
					if (!mb.m_Destroyed && mb.m_Awoken && mb.gameObject.activeInHierarchy) Engine.CallMessage(mb, "OnLevelWasLoaded", index);
			}
			UnityAction<Scene, LoadSceneMode> loaded = sceneLoaded;
			if (loaded != null) Engine.Guard(() => loaded(new Scene(sceneName), mode), null);
		}
	}
}
