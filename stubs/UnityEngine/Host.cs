// Stand-in for the Unity engine: the host API (frame loop, clicks, reset) and the engine's internals (lifecycle,
// coroutines, Invoke, SendMessage, Instantiate, Destroy, blank placeholders for unset serialized references).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
	/// <summary>
	/// Simulates the engine without a player loop. Each Step advances time by FixedStep and runs
	/// one frame in Engine: posted actions, BeforeUpdate, async-operation activation, Start,
	/// FixedUpdate, Update, Invoke timers, coroutines, LateUpdate, end-of-frame actions, due
	/// destroys and scene changes. Run, RunRealtime and RunUntil repeat Step until a frame count,
	/// wall-clock time, condition or quit. Engine holds the global lists of objects, behaviours and
	/// coroutines that GameObject, MonoBehaviour and the frame loop share, and Reset clears them
	/// between runs.
	/// </summary>
	public static class Host
	{
		// scene name -> the objects of that scene, each given as the component types it carries
		public static Dictionary<string, Type[][]> Scenes = new Dictionary<string, Type[][]>();
		public static float FixedStep = 1f / 60f;
		public static event Action BeforeUpdate;

		// true once Application.Quit() was called; the Run loops return.
		public static bool QuitRequested { get { return Engine.s_QuitRequested; } }

		public static void Step() { Engine.Step(); }

		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FixedStep));
			for (int i = 0; i < frames && !Engine.s_QuitRequested; i++) Step();
		}

		public static void RunRealtime(float seconds)
		{
			Stopwatch sw = Stopwatch.StartNew();
			long frame = 0;
			while ((seconds <= 0 || sw.Elapsed.TotalSeconds < seconds) && !Engine.s_QuitRequested)
			{
				Step();
				frame++;
				double wait = frame * FixedStep - sw.Elapsed.TotalSeconds;
				if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
				else if (wait < -1) frame = (long)(sw.Elapsed.TotalSeconds / FixedStep); // fell behind: do not race to catch up
			}
		}

		public static bool RunUntil(Func<bool> done, float timeoutSeconds)
		{
			Stopwatch sw = Stopwatch.StartNew();
			while (true)
			{
				if (done()) return true;
				if (sw.Elapsed.TotalSeconds > timeoutSeconds || Engine.s_QuitRequested) return false;
				Step();
				Thread.Sleep(1);
			}
		}

		public static void Post(Action action) { if (action != null) Engine.s_Posted.Enqueue(action); }

		// What a tap does: pointer down, up and click on the object (or, as the event system does, on the nearest
		// parent that handles clicks). Nothing happens on an inactive object or a non-interactable Selectable.
		public static void Click(GameObject go)
		{
			if (go == null || !go.activeInHierarchy) return;
			GameObject target = go;
			while (target != null && target.GetComponent<IPointerClickHandler>() == null)
				target = target.transform.parent == null ? null : target.transform.parent.gameObject;
			if (target == null) target = go;
			// a CanvasGroup above that blocks raycasts lets the tap through to nothing
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				bool stop = false;
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
				{
					if (!g.enabled) continue;
					if (!g.blocksRaycasts) return;
					if (g.ignoreParentGroups) stop = true;
				}
				if (stop) break;
			}
			foreach (Selectable s in target.GetComponents<Selectable>())
				if (!s.IsInteractable()) return;
			PointerEventData data = new PointerEventData(EventSystem.current);
			data.pointerPress = target; data.rawPointerPress = go; data.pointerEnter = go; data.clickCount = 1; data.clickTime = Time.unscaledTime;
			// Pointer down and up go only to the click target's own components, disabled ones
			// included, and no raycast is made. Unity's input module sends down to the nearest
			// down handler under the hit and skips disabled handlers.
			foreach (IPointerDownHandler h in target.GetComponents<IPointerDownHandler>()) Engine.Guard(() => h.OnPointerDown(data), target);
			foreach (IPointerUpHandler h in target.GetComponents<IPointerUpHandler>()) Engine.Guard(() => h.OnPointerUp(data), target);
			if (!target.activeInHierarchy) return;
			foreach (IPointerClickHandler h in target.GetComponents<IPointerClickHandler>()) Engine.Guard(() => h.OnPointerClick(data), target);
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in Engine.s_Behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_Awoken && mb.gameObject.activeInHierarchy) Engine.CallMessage(mb, "OnApplicationPause", paused);
			foreach (MonoBehaviour mb in Engine.s_Behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_Awoken && mb.gameObject.activeInHierarchy) Engine.CallMessage(mb, "OnApplicationFocus", !paused);
		}

		public static void Quit()
		{
			if (Engine.s_QuitSent) return;
			Engine.s_QuitSent = true;
			Application.RaiseQuitting();
			foreach (MonoBehaviour mb in Engine.s_Behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_Awoken && mb.gameObject.activeInHierarchy) Engine.CallMessage(mb, "OnApplicationQuit");
		}

		public static void Reset() { Engine.Reset(); }

		internal static void RaiseBeforeUpdate() { Action a = BeforeUpdate; if (a != null) a(); }
	}

	internal static class Engine
	{
		internal sealed class InvokeEntry { public string Method; public float At; public float Repeat; }

		internal sealed class Messages
		{
			public MethodInfo Awake, Start, Update, LateUpdate, FixedUpdate;
			public Messages(Type t)
			{
				Awake = Find(t, "Awake"); Start = Find(t, "Start"); Update = Find(t, "Update");
				LateUpdate = Find(t, "LateUpdate"); FixedUpdate = Find(t, "FixedUpdate");
			}
			static MethodInfo Find(Type t, string n) { foreach (MethodInfo m in Methods(t, n)) if (m.GetParameters().Length == 0) return m; return null; }
		}

		internal static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;
		internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
		internal static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();
		internal static readonly List<Action> s_EndOfFrame = new List<Action>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();
		static readonly Dictionary<(Type, string), MethodInfo[]> s_MethodCache = new Dictionary<(Type, string), MethodInfo[]>();
		internal static bool s_InFrame, s_QuitRequested, s_QuitSent;
		const int MaxFillDepth = 2;
		const int PlaceholderArrayLength = 6;
		// an array of assets (sprites, clips: one per emoji, card or rank) holds as many as the largest such set
		const int PlaceholderAssetArrayLength = 32;

		// ---------------- frame loop ----------------
		internal static void Step()
		{
			if (s_InFrame) { Debug.LogError("Host.Step called from inside a frame"); return; }
			s_InFrame = true;
			try
			{
				Time.Advance(Host.FixedStep);
				// only what was posted before this frame: an action that posts again runs next frame
				Action posted;
				for (int n = s_Posted.Count; n > 0 && s_Posted.TryDequeue(out posted); n--) Guard(posted, null);
				Guard(Host.RaiseBeforeUpdate, null);
				foreach (AsyncOperation op in s_Operations.ToArray()) Guard(op.m_Activate, null);
				s_Operations.RemoveAll(o => o.isDone);
				RunStarts();
				// FixedUpdate runs exactly once per frame, since every step advances time by one
				// FixedStep. Unity runs it as many times as fixed steps have passed, which may be
				// none or several.
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (mb.m_Live && mb.m_Started && !mb.m_Destroyed && mb.m_Info.FixedUpdate != null) Call(mb, mb.m_Info.FixedUpdate, null);
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (mb.m_Live && mb.m_Started && !mb.m_Destroyed && mb.m_Info.Update != null) Call(mb, mb.m_Info.Update, null);
				TickInvokes();
				TickCoroutines(false);
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (mb.m_Live && mb.m_Started && !mb.m_Destroyed && mb.m_Info.LateUpdate != null) Call(mb, mb.m_Info.LateUpdate, null);
				TickCoroutines(true);
				foreach (Action a in s_EndOfFrame.ToArray()) Guard(a, null);
				s_EndOfFrame.Clear();
				ProcessDestroys();
				SceneManager.ProcessPending();
				Compact();
				if (s_QuitRequested && !s_QuitSent) Host.Quit();
			}
			finally { s_InFrame = false; }
		}

		static void RunStarts()
		{
			for (int round = 0; round < 8; round++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (!mb.m_Live || mb.m_Started || mb.m_Destroyed) continue;
					mb.m_Started = true; any = true;
					if (mb.m_Info.Start != null) Call(mb, mb.m_Info.Start, null);
				}
				if (!any) break;
			}
		}

		static void Compact()
		{
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			s_GameObjects.RemoveAll(g => g.m_Destroyed);
			s_Coroutines.RemoveAll(c => c.m_Done);
		}

		internal static void Reset()
		{
			foreach (GameObject g in s_GameObjects.ToArray())
				if (!g.m_Destroyed && g.m_Transform.m_Parent == null) DestroyNow(g);
			s_GameObjects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Destroys.Clear(); s_Operations.Clear(); s_EndOfFrame.Clear();
			Action a; while (s_Posted.TryDequeue(out a)) { }
			Host.Scenes = new Dictionary<string, Type[][]>();
			Time.ResetClock();
			SceneManager.ResetState();
			EventSystem.current = null;
			s_QuitRequested = false; s_QuitSent = false;
			PlayerPrefs.Unload();
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Resources.ClearCache();
		}

		// ---------------- calling game code ----------------
		internal static void Guard(Action a, Object context)
		{
			if (a == null) return;
			try { a(); }
			catch (Exception e) { Debug.LogException(e, context); }
		}

		internal static IEnumerable<MethodInfo> Methods(Type t, string name)
		{
			(Type, string) key = (t, name);
			MethodInfo[] found;
			lock (s_MethodCache)
			{
				if (!s_MethodCache.TryGetValue(key, out found))
				{
					List<MethodInfo> l = new List<MethodInfo>();
					for (Type k = t; k != null && k != typeof(Object); k = k.BaseType)
						foreach (MethodInfo m in k.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
							if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !l.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition() && SameParams(x, m)))
								l.Add(m);
					found = l.ToArray();
					s_MethodCache[key] = found;
				}
			}
			return found;
		}
		static bool SameParams(MethodInfo a, MethodInfo b)
		{
			ParameterInfo[] pa = a.GetParameters(), pb = b.GetParameters();
			if (pa.Length != pb.Length) return false;
			for (int i = 0; i < pa.Length; i++) if (pa[i].ParameterType != pb[i].ParameterType) return false;
			return true;
		}

		internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			object r = null;
			try { r = m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); return null; }
			catch (Exception e) { Debug.LogException(e, mb); return null; }
			IEnumerator en = r as IEnumerator;
			if (en != null && m.Name != "GetEnumerator") StartCoroutine(mb, en, m.Name);
			return r;
		}

		// Calls a message method (no argument, or one argument if given) by name on one behaviour; true if it had one.
		internal static bool CallMessage(MonoBehaviour mb, string name, params object[] args)
		{
			bool hasArg = args != null && args.Length == 1;
			MethodInfo m = Pick(mb.GetType(), name, hasArg ? args[0] : null, hasArg, out object[] callArgs);
			if (m == null) return false;
			Call(mb, m, callArgs);
			return true;
		}

		static MethodInfo Pick(Type t, string name, object arg, bool hasArg, out object[] callArgs)
		{
			MethodInfo zero = null, one = null;
			object converted = null;
			foreach (MethodInfo m in Methods(t, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (zero == null) zero = m; continue; }
				if (one != null) continue;
				Type pt = ps[0].ParameterType;
				if (!hasArg) { one = m; converted = pt.IsValueType ? Activator.CreateInstance(pt) : null; continue; }
				if (arg == null) { if (!pt.IsValueType || Nullable.GetUnderlyingType(pt) != null) { one = m; converted = null; } continue; }
				if (pt.IsInstanceOfType(arg)) { one = m; converted = arg; continue; }
				if (pt.IsEnum && (arg is int || arg is long || arg is short || arg is byte || arg.GetType().IsEnum))
				{
					try { converted = Enum.ToObject(pt, Convert.ToInt64(arg)); one = m; } catch (Exception) { }
					continue;
				}
				if (arg is IConvertible && (pt.IsPrimitive || pt == typeof(decimal) || pt == typeof(string)))
				{
					try { converted = Convert.ChangeType(arg, pt); one = m; } catch (Exception) { }
				}
			}
			if (hasArg && one != null) { callArgs = new object[] { converted }; return one; }
			if (zero != null) { callArgs = null; return zero; }
			if (one != null) { callArgs = new object[] { converted }; return one; }
			callArgs = null;
			return null;
		}

		internal static bool SendMessage(GameObject go, string name, object value, bool hasArg, SendMessageOptions options, bool broadcast)
		{
			if (go == null || string.IsNullOrEmpty(name)) return false;
			Component[] targets = broadcast ? go.GetComponentsInChildren(typeof(MonoBehaviour), true) : go.GetComponents(typeof(MonoBehaviour));
			bool any = false;
			foreach (Component c in targets)
			{
				MonoBehaviour mb = (MonoBehaviour)c;
				if (mb.m_Destroyed) continue;
				MethodInfo m = Pick(mb.GetType(), name, value, hasArg, out object[] args);
				if (m == null) continue;
				any = true;
				Call(mb, m, args);
			}
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
			return any;
		}

		internal static IEnumerator CallForEnumerator(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = Pick(mb.GetType(), name, value, value != null, out object[] args);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) return null;
			try { return (IEnumerator)m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); return null; }
		}

		// ---------------- Invoke ----------------
		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			if (mb.m_Destroyed) return;
			mb.m_Invokes.Add(new InvokeEntry { Method = method, At = Time.time + Math.Max(0f, time), Repeat = repeat });
		}

		static void TickInvokes()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Invokes.Count == 0 || mb.m_Destroyed) continue;
				foreach (InvokeEntry e in mb.m_Invokes.ToArray())
				{
					if (mb.m_Destroyed || !mb.m_Invokes.Contains(e) || Time.time < e.At) continue;
					if (e.Repeat > 0) e.At += e.Repeat; else mb.m_Invokes.Remove(e);
					MethodInfo m = null;
					foreach (MethodInfo x in Methods(mb.GetType(), e.Method)) if (x.GetParameters().Length == 0) { m = x; break; }
					if (m == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + e.Method + " couldn't be called."); continue; }
					Call(mb, m, null);
				}
			}
		}

		// ---------------- coroutines ----------------
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null) { Debug.LogError("routine is null"); return null; }
			if (mb.m_Destroyed || mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (mb.m_GameObject == null ? mb.GetType().Name : mb.m_GameObject.name) + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = mb, m_Root = routine, m_MethodName = methodName };
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (!c.m_Done && ReferenceEquals(c.m_Owner, mb) && which(c)) c.m_Done = true;
		}

		static void Advance(Coroutine c)
		{
			for (int guard = 0; guard < 100000; guard++)
			{
				if (c.m_Done) return;
				if (c.m_Stack.Count == 0) { c.m_Done = true; return; }
				IEnumerator top = c.m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, c.m_Owner); c.m_Done = true; return; }
				if (c.m_Done) return;
				if (!moved)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count == 0) { c.m_Done = true; return; }
					continue;
				}
				object cur = top.Current;
				CustomYieldInstruction cy = cur as CustomYieldInstruction;
				if (cy != null)
				{
					bool wait;
					try { wait = cy.keepWaiting; }
					catch (Exception e) { Debug.LogException(e, c.m_Owner); c.m_Done = true; return; }
					if (!wait) continue;
				}
				else if (cur is IEnumerator)
				{
					c.m_Stack.Push((IEnumerator)cur);
					continue;
				}
				c.m_Wait = cur;
				c.m_WaitFrame = Time.frameCount;
				WaitForSeconds ws = cur as WaitForSeconds;
				if (ws != null) c.m_ResumeAt = Time.time + ws.m_Seconds;
				return;
			}
			// After 100000 steps without a real wait, the coroutine is stopped with an error; in
			// Unity such a loop hangs the player.
			Debug.LogError("Coroutine made no progress (endless loop without yield?)");
			c.m_Done = true;
		}

		static bool Ready(Coroutine c)
		{
			object w = c.m_Wait;
			if (w == null) return Time.frameCount > c.m_WaitFrame;
			if (w is WaitForSeconds) return Time.frameCount > c.m_WaitFrame && Time.time >= c.m_ResumeAt - 1e-5f;
			if (w is WaitForEndOfFrame) return false;
			Coroutine other = w as Coroutine;
			if (other != null) return other.m_Done;
			CustomYieldInstruction cy = w as CustomYieldInstruction;
			if (cy != null) return !cy.keepWaiting;
			AsyncOperation op = w as AsyncOperation;
			if (op != null) return op.isDone;
			return Time.frameCount > c.m_WaitFrame;
		}

		static void TickCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done) continue;
				MonoBehaviour o = c.m_Owner;
				if (o.m_Destroyed || o.m_GameObject == null || !o.m_GameObject.activeInHierarchy) { c.m_Done = true; continue; }
				bool eof = c.m_Wait is WaitForEndOfFrame;
				if (eof != endOfFrame) continue;
				bool ready;
				try { ready = endOfFrame || Ready(c); }
				catch (Exception e) { Debug.LogException(e, o); c.m_Done = true; continue; }
				if (!ready) continue;
				c.m_Wait = null;
				Advance(c);
			}
		}

		// ---------------- objects and lifecycle ----------------
		internal static void Register(GameObject go)
		{
			if (go.m_Asset) return;
			go.m_Scene = SceneManager.s_Active;
			s_GameObjects.Add(go);
		}

		internal static IEnumerable<GameObject> LiveGameObjects()
		{
			foreach (GameObject g in s_GameObjects.ToArray()) if (!g.m_Destroyed) yield return g;
		}

		[ThreadStatic] static int t_Depth;

		internal static Component AddComponent(GameObject go, Type type, bool deferred)
		{
			if (go == null || go.m_Destroyed || type == null) return null;
			if (!typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent: " + type + " is not a Component"); return null; }
			if (typeof(Transform).IsAssignableFrom(type)) return go.m_Transform;
			if (type.IsAbstract || type.IsInterface) { Debug.LogError("Cannot add component of abstract type " + type.Name); return null; }
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && !req.IsAbstract && go.GetComponent(req) == null) AddComponent(go, req, deferred);
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, go); return null; }
			c.m_GameObject = go;
			go.m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				mb.m_Info = MessagesOf(type);
				if (!go.m_Asset) { mb.m_Registered = true; s_Behaviours.Add(mb); }
			}
			if (!deferred)
			{
				Fill(c, t_Depth);
				if (mb != null && !go.m_Asset) Refresh(mb);
			}
			return c;
		}

		static Messages MessagesOf(Type t)
		{
			lock (s_Messages)
			{
				Messages m;
				if (!s_Messages.TryGetValue(t, out m)) s_Messages[t] = m = new Messages(t);
				return m;
			}
		}

		// Brings one behaviour's Awake / OnEnable / OnDisable state in line with its object.
		internal static void Refresh(MonoBehaviour mb)
		{
			if (mb.m_Destroyed || mb.m_Destroying || mb.m_GameObject == null || !mb.m_Registered) return;
			GameObject go = mb.m_GameObject;
			bool active = go.activeInHierarchy;
			if (active && !mb.m_Awoken)
			{
				mb.m_Awoken = true;
				if (mb.m_Info.Awake != null) Call(mb, mb.m_Info.Awake, null);
				if (mb.m_Destroyed) return;
				active = go.activeInHierarchy;
			}
			bool want = active && mb.m_Enabled && mb.m_Awoken && !mb.m_Destroying;
			if (want && !mb.m_Live) { mb.m_Live = true; CallMessage(mb, "OnEnable"); }
			else if (!want && mb.m_Live) { mb.m_Live = false; CallMessage(mb, "OnDisable"); }
			if (!go.activeInHierarchy) StopCoroutines(mb, c => true);
		}

		internal static void RefreshTree(GameObject go)
		{
			if (go == null || go.m_Destroyed || go.m_Asset) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) Refresh(mb);
			}
			foreach (Transform ch in go.m_Transform.m_Children.ToArray())
				if (ch.m_GameObject != null) RefreshTree(ch.m_GameObject);
		}

		static void Subtree(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform ch in go.m_Transform.m_Children.ToArray()) if (ch.m_GameObject != null && !ch.m_GameObject.m_Destroyed) Subtree(ch.m_GameObject, into);
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			// Only GameObjects and components wait for the delay. Any other object is marked
			// destroyed at once, whatever t is, whereas Unity delays those too.
			if (obj is GameObject || obj is Component) s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
			else obj.m_Destroyed = true;
		}

		static void ProcessDestroys()
		{
			for (int round = 0; round < 8 && s_Destroys.Count > 0; round++)
			{
				List<KeyValuePair<Object, float>> due = s_Destroys.FindAll(p => p.Value <= Time.time + 1e-5f);
				if (due.Count == 0) break;
				s_Destroys.RemoveAll(p => p.Value <= Time.time + 1e-5f);
				foreach (KeyValuePair<Object, float> p in due) if (!Object.IsNull(p.Key)) DestroyNow(p.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed || obj.m_Destroying) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<GameObject> all = new List<GameObject>();
				Subtree(go, all);
				foreach (GameObject g in all) g.m_Destroying = true;
				foreach (GameObject g in all)
					foreach (Component c in g.m_Components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.m_Live) { mb.m_Live = false; CallMessage(mb, "OnDisable"); }
					}
				foreach (GameObject g in all)
					foreach (Component c in g.m_Components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.m_Awoken && !mb.m_Destroyed) CallMessage(mb, "OnDestroy");
					}
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_Components)
					{
						c.m_Destroyed = true;
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null) { mb.m_Invokes.Clear(); StopCoroutines(mb, x => true); }
					}
					g.m_Destroyed = true;
				}
				Transform p = go.m_Transform.m_Parent;
				if (p != null) p.m_Children.Remove(go.m_Transform);
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
				comp.m_Destroying = true;
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null)
				{
					if (mb.m_Live) { mb.m_Live = false; CallMessage(mb, "OnDisable"); }
					if (mb.m_Awoken) CallMessage(mb, "OnDestroy");
					mb.m_Invokes.Clear();
					StopCoroutines(mb, x => true);
				}
				comp.m_Destroyed = true;
				if (comp.m_GameObject != null) comp.m_GameObject.m_Components.Remove(comp);
				return;
			}
			obj.m_Destroyed = true;
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			if (Object.IsNull(target)) return;
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go == null) return;
			// Marks the root of the object's hierarchy, whereas Unity applies DontDestroyOnLoad
			// only to a root GameObject and just warns for a child.
			go.m_Transform.root.gameObject.m_DontDestroy = true;
		}

		internal static List<Object> FindObjects(Type type, bool includeInactive)
		{
			List<Object> result = new List<Object>();
			if (type == null) return result;
			foreach (GameObject g in s_GameObjects.ToArray())
			{
				if (g.m_Destroyed) continue;
				if (!includeInactive && !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) result.Add(g);
				foreach (Component c in g.m_Components)
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) result.Add(c);
			}
			return result;
		}

		internal static GameObject FindGameObject(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (name.IndexOf('/') >= 0)
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject g in LiveGameObjects())
				{
					if (g.m_Transform.m_Parent != null || g.name != parts[0]) continue;
					Transform t = parts.Length > 1 ? g.m_Transform.Find(parts[1]) : g.m_Transform;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				if (name.StartsWith("/")) return null;
				foreach (GameObject g in LiveGameObjects())
				{
					Transform t = g.m_Transform.Find(name);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject g in LiveGameObjects()) if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		// ---------------- serialized fields ----------------
		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static bool IsGenericBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
		}

		// Fills null serialized references with blank placeholders (what the scene would have set in the editor).
		internal static void Fill(Component c, int depth)
		{
			// Unity leaves an unassigned reference null, but here it becomes a blank child object,
			// component, asset or an existing live component of that type. Arrays and Lists of
			// references get 6 or 32 placeholder elements instead of staying empty, so code that
			// tests such a field for null sees an object. Filling nests at most MaxFillDepth
			// levels.
			if (c == null || depth > MaxFillDepth) return;
			Type t = c.GetType();
			if (t.Assembly == s_EngineAssembly) return;
			int saved = t_Depth;
			t_Depth = depth + 1;
			try
			{
				for (Type k = t; k != null && k.Assembly != s_EngineAssembly; k = k.BaseType)
					foreach (FieldInfo f in k.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					{
						if (!IsSerialized(f) || f.GetValue(c) != null) continue;
						object v;
						try { v = Placeholder(c, f.FieldType, f.Name, true) ?? EmptySerialized(f.FieldType, 0); }
						catch (Exception e) { Debug.LogException(e, c); continue; }
						if (v != null && !c.m_Destroyed) f.SetValue(c, v);
					}
			}
			finally { t_Depth = saved; }
		}

		// Unity never leaves a serialized array, List or [Serializable] class field null: it holds an empty one.
		static bool UnitySerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType) return t.Assembly == s_EngineAssembly || t.IsDefined(typeof(SerializableAttribute), false);
			return IsPlainSerializable(t);
		}
		static bool IsPlainSerializable(Type t)
		{
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
				&& t.Assembly != s_EngineAssembly && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t)
				&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}
		static object EmptySerialized(Type ft, int depth)
		{
			if (ft.IsArray && ft.GetArrayRank() == 1 && UnitySerializable(ft.GetElementType())) return Array.CreateInstance(ft.GetElementType(), 0);
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && UnitySerializable(ft.GetGenericArguments()[0])) return Activator.CreateInstance(ft);
			if (IsPlainSerializable(ft) && depth < 4)
			{
				object o = Activator.CreateInstance(ft, true);
				foreach (FieldInfo f in ft.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!IsSerialized(f) || f.GetValue(o) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
					object v = EmptySerialized(f.FieldType, depth + 1);
					if (v != null) f.SetValue(o, v);
				}
				return o;
			}
			return null;
		}

		// A class that keeps a static reference to its own kind (the s_Instance / instance pattern).
		static bool IsSingleton(Type t)
		{
			for (Type k = t; k != null && k.Assembly != s_EngineAssembly; k = k.BaseType)
			{
				foreach (FieldInfo f in k.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (f.FieldType.IsAssignableFrom(t) && typeof(Component).IsAssignableFrom(f.FieldType)) return true;
			}
			return false;
		}

		static bool Placeable(Type ft)
		{
			if (ft == typeof(GameObject)) return true;
			if (typeof(Component).IsAssignableFrom(ft)) return !ft.IsAbstract && !IsGenericBase(ft);
			if (typeof(Object).IsAssignableFrom(ft)) return !ft.IsAbstract && ft != typeof(Object);
			return false;
		}

		static object Placeholder(Component owner, Type ft, string name, bool allowLive)
		{
			if (ft.IsArray && ft.GetArrayRank() == 1)
			{
				Type et = ft.GetElementType();
				if (!Placeable(et)) return null;
				bool assets = et != typeof(GameObject) && !typeof(Component).IsAssignableFrom(et);
				Array arr = Array.CreateInstance(et, assets ? PlaceholderAssetArrayLength : PlaceholderArrayLength);
				for (int i = 0; i < arr.Length; i++) arr.SetValue(Placeholder(owner, et, name + i, false), i);
				return arr;
			}
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = ft.GetGenericArguments()[0];
				if (!Placeable(et)) return null;
				IList list = (IList)Activator.CreateInstance(ft);
				for (int i = 0; i < PlaceholderArrayLength; i++) list.Add(Placeholder(owner, et, name + i, false));
				return list;
			}
			if (!Placeable(ft)) return null;
			bool prefab = name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
			if (ft == typeof(GameObject))
			{
				GameObject blank = NewChild(owner, name, prefab);
				blank.m_Blank = !prefab;
				return blank;
			}
			if (typeof(Component).IsAssignableFrom(ft))
			{
				if (typeof(Transform).IsAssignableFrom(ft)) return NewChild(owner, name, prefab).transform;
				if (allowLive && !prefab && ft.Assembly != s_EngineAssembly)
				{
					Component same = owner.gameObject.GetComponent(ft);
					if (same != null && !ReferenceEquals(same, owner)) return same;
					foreach (GameObject g in s_GameObjects)
					{
						if (g.m_Destroyed || g.m_Transform.m_Parent != null) continue;
						foreach (Component live in g.m_Components)
							if (live.GetType() == ft && !live.m_Destroyed && !ReferenceEquals(live, owner)) return live;
					}
				}
				GameObject child = NewChild(owner, name, prefab);
				// A stand-in for a singleton that does not live yet stays inactive, so it neither claims the
				// singleton in Awake nor shows up in FindObjectOfType.
				if (!prefab && ft.Assembly != s_EngineAssembly && IsSingleton(ft)) child.m_ActiveSelf = false;
				return AddComponent(child, ft, false);
			}
			if (typeof(ScriptableObject).IsAssignableFrom(ft)) return ScriptableObject.CreateInstance(ft);
			return Assets.Blank(ft, name);
		}

		static GameObject NewChild(Component owner, string name, bool prefab)
		{
			bool asset = prefab || owner.gameObject.m_Asset;
			GameObject g = new GameObject(name, asset);
			if (!prefab) Link(g.m_Transform, owner.transform);
			return g;
		}

		// Parents without running lifecycle (objects being built).
		static void Link(Transform child, Transform parent)
		{
			if (child.m_Parent != null) child.m_Parent.m_Children.Remove(child);
			child.m_Parent = parent;
			if (parent != null) parent.m_Children.Add(child);
		}

		// ---------------- Instantiate ----------------
		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			Component srcComp = original as Component;
			if (src == null && srcComp == null)
			{
				return original.CloneAsset();
			}
			if (src == null) src = srcComp.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(src, map, pairs);
			root.name = src.name + "(Clone)";
			if (parent != null && !parent.m_Destroyed)
			{
				Link(root.m_Transform, parent);
			}
			if (position.HasValue) { root.m_Transform.position = position.Value; root.m_Transform.rotation = rotation ?? Quaternion.identity; }
			else if (parent != null && worldStays) { root.m_Transform.position = src.m_Transform.position; root.m_Transform.rotation = src.m_Transform.rotation; }
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			RefreshTree(root);
			if (srcComp != null) return map[srcComp];
			return root;
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name, false);
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.tag = src.tag; dst.layer = src.layer;
			dst.m_Transform.CopyFrom(src.m_Transform);
			map[src] = dst;
			map[src.m_Transform] = dst.m_Transform;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component n = AddComponent(dst, c.GetType(), true);
				if (n == null) continue;
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform ch in src.m_Transform.m_Children)
			{
				if (ch.m_GameObject == null || ch.m_GameObject.m_Destroyed) continue;
				GameObject cc = CopyTree(ch.m_GameObject, map, pairs);
				Link(cc.m_Transform, dst.m_Transform);
			}
			return dst;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			Behaviour sb = src as Behaviour;
			if (sb != null) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
			for (Type k = src.GetType(); k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component); k = k.BaseType)
			{
				bool engine = k.Assembly == s_EngineAssembly;
				foreach (FieldInfo f in k.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsStatic || f.IsLiteral || f.IsNotSerialized) continue;
					if (engine ? f.IsInitOnly : !IsSerialized(f)) continue;
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			if (v is Events.UnityEventBase)
			{
				try { return Activator.CreateInstance(v.GetType(), true); } catch (Exception) { return v; }
			}
			Array arr = v as Array;
			if (arr != null)
			{
				Array n = (Array)arr.Clone();
				for (int i = 0; i < n.Length; i++) { object e = n.GetValue(i); if (e is Object) n.SetValue(Remap(e, map), i); }
				return n;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)v, n = (IList)Activator.CreateInstance(t);
				foreach (object e in src) n.Add(e is Object ? Remap(e, map) : e);
				return n;
			}
			// A [Serializable] class value stays shared with the original, as do the non-Object
			// elements of a copied array or List, whereas Unity's Instantiate gives the clone its
			// own copies.
			return v;
		}
	}
}
