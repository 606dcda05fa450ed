// Stand-in for the Unity engine: Time, Screen, Application, SystemInfo, Debug, Input and related enums.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		static float s_Time, s_Unscaled, s_Delta, s_UnscaledDelta, s_LevelLoad;
		static int s_Frame;
		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return s_Delta; } }
		public static float unscaledTime { get { return s_Unscaled; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDelta; } }
		/// <summary>
		/// Returns the raw deltaTime, where Unity gives a smoothed value.
		/// </summary>
		public static float smoothDeltaTime { get { return s_Delta; } }
		/// <summary>
		/// Both real-time properties report the simulated unscaled clock advanced by each step, not
		/// wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_Unscaled; } }
		public static double realtimeSinceStartupAsDouble { get { return s_Unscaled; } }
		public static double timeAsDouble { get { return s_Time; } }
		public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoad; } }
		/// <summary>
		/// Fixed time follows frame time here; in Unity it advances in fixedDeltaTime steps.
		/// </summary>
		public static float fixedTime { get { return s_Time; } }
		public static float fixedUnscaledTime { get { return s_Unscaled; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get { return s_Frame; } }
		public static int captureFramerate { get; set; }
		/// <summary>
		/// The step is taken as given: Unity caps deltaTime at maximumDeltaTime, which is not
		/// consulted here.
		/// </summary>
		internal static void Advance(float step)
		{
			s_UnscaledDelta = step;
			s_Delta = step * timeScale;
			s_Time += s_Delta;
			s_Unscaled += step;
			s_Frame++;
		}
		internal static void LevelLoaded() { s_LevelLoad = s_Time; }
		internal static void ResetClock() { s_Time = s_Unscaled = s_Delta = s_UnscaledDelta = s_LevelLoad = 0; s_Frame = 0; timeScale = 1f; }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }
	public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static float dpi { get { return 160f; } }
		public static bool fullScreen { get; set; } = true;
		public static FullScreenMode fullScreenMode { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Landscape;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
		/// <summary>
		/// Width and height change at once; Unity applies a new resolution when the current frame
		/// finishes.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }
		public static void SetResolution(int width, int height, FullScreenMode mode) { SetResolution(width, height, mode != FullScreenMode.Windowed); }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English = 10, Unknown = 42 }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		public static event Action quitting;
		public static event Func<bool> wantsToQuit;
		public static event Action<bool> focusChanged;
		public static event Action lowMemory;

		/// <summary>
		/// The platform is always Android and mobile here, whatever machine runs the code, while
		/// Unity reports the real one.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isMobilePlatform { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isFocused { get { return true; } }
		public static bool isConsolePlatform { get { return false; } }
		public static string version { get { return "1.0"; } }
		public static string unityVersion { get { return "2019.4.0f1"; } }
		public static string productName { get { return "Game"; } }
		public static string companyName { get { return "AldaRex"; } }
		public static string identifier { get { return "com.aldarex.game"; } }
		public static string bundleIdentifier { get { return identifier; } }
		public static string installerName { get { return ""; } }
		public static string cloudProjectId { get { return ""; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static string persistentDataPath { get { return Folder("data"); } }
		public static string temporaryCachePath { get { return Folder("cache"); } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static string absoluteURL { get { return ""; } }
		public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
		public static string loadedLevelName { get { return SceneManagement.SceneManager.s_Active; } }
		public static bool isLoadingLevel { get { return false; } }
		public static bool genuine { get { return true; } }
		public static bool genuineCheckAvailable { get { return false; } }

		/// <summary>
		/// Data and cache folders sit under the same PREFS_DIR root as the prefs file and are
		/// created on each read, whereas Unity uses a path set by the platform.
		/// </summary>
		static string Folder(string sub)
		{
			string root = Environment.GetEnvironmentVariable("PREFS_DIR");
			if (string.IsNullOrEmpty(root)) root = Path.Combine(Directory.GetCurrentDirectory(), ".prefs");
			string p = Path.Combine(root, sub);
			Directory.CreateDirectory(p);
			return p;
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit()");
			Engine.s_QuitRequested = true;
			if (!Engine.s_InFrame && !Engine.s_QuitSent) Host.Quit();
		}
		/// <summary>
		/// The exit code is ignored, where Unity passes it to the process on exit.
		/// </summary>
		public static void Quit(int exitCode) { Quit(); }
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL(" + url + ")"); LastOpenedURL = url; }
		// what the last OpenURL asked for (no browser here)
		public static string LastOpenedURL { get; private set; }
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
		public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }
		public static AsyncOperation LoadLevelAsync(int index) { return SceneManagement.SceneManager.LoadSceneAsync(index); }
		public static void LoadLevelAdditive(string name) { SceneManagement.SceneManager.LoadScene(name, SceneManagement.LoadSceneMode.Additive); }
		public static void ExternalCall(string functionName, params object[] args) { }
		public static bool CanStreamedLevelBeLoaded(string levelName) { return Host.Scenes.ContainsKey(levelName); }
		public static void RegisterLogCallback(LogCallback handler) { logMessageReceived += handler; }
		public static void RegisterLogCallbackThreaded(LogCallback handler) { logMessageReceivedThreaded += handler; }
		public static bool HasUserAuthorization(UserAuthorization mode) { return false; }
		public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { AsyncOperation op = new AsyncOperation(); op.Finish(); return op; }

		internal static void RaiseLog(string condition, string stack, LogType type)
		{
			LogCallback a = logMessageReceived, b = logMessageReceivedThreaded;
			try { if (a != null) a(condition, stack, type); if (b != null) b(condition, stack, type); }
			catch (Exception) { }
		}
		internal static void RaiseQuitting() { Action q = quitting; if (q != null) Engine.Guard(q, null); }
	}

	public enum UserAuthorization { WebCam = 1, Microphone = 2 }

	public static class SystemInfo
	{
		/// <summary>
		/// Comes from DEVICE_ID or from a random id kept in the data folder and created on first
		/// read; Unity derives the id from the device.
		/// </summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = Environment.GetEnvironmentVariable("DEVICE_ID");
				if (!string.IsNullOrEmpty(id)) return id;
				string f = Path.Combine(Application.persistentDataPath, "device-id");
				if (File.Exists(f)) return File.ReadAllText(f).Trim();
				id = Guid.NewGuid().ToString("N");
				File.WriteAllText(f, id);
				return id;
			}
		}
		public static string deviceModel { get { return "StandIn Device"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static string operatingSystem { get { return "Android OS 10 / API-29"; } }
		public static int systemMemorySize { get { return 4096; } }
		public static int graphicsMemorySize { get { return 1024; } }
		public static string graphicsDeviceName { get { return "None"; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return "CPU"; } }
		public static bool supportsVibration { get { return false; } }
		public static bool supportsAccelerometer { get { return false; } }
		public static bool supportsGyroscope { get { return false; } }
		public static bool supportsLocationService { get { return false; } }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
		public static int antiAliasing { get; set; }
		public static string[] names { get { return new[] { "Low", "Medium", "High" }; } }
		static int s_Level = 2;
		public static int GetQualityLevel() { return s_Level; }
		public static void SetQualityLevel(int index) { s_Level = index; }
		/// <summary>
		/// The second argument is ignored; Unity uses it to choose whether expensive settings such
		/// as anti-aliasing change.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = index; }
	}

	public static class Debug
	{
		static readonly object s_Lock = new object();
		public static bool isDebugBuild { get { return true; } }
		public static bool developerConsoleVisible { get; set; }

		static void Write(LogType type, string text)
		{
			string line = type == LogType.Log ? text : type == LogType.Warning ? "Warning: " + text : type == LogType.Exception ? "Exception: " + text : "Error: " + text;
			lock (s_Lock) { Console.Out.WriteLine(line); Console.Out.Flush(); }
			// Callbacks get an empty stack trace, where Unity passes the trace of the logging
			// call.
			Application.RaiseLog(text, "", type);
		}
		static string Str(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Write(LogType.Log, Str(message)); }
		/// <summary>
		/// The context object is ignored, as in every overload here; in the Unity editor it marks
		/// which object the message belongs to.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, Str(message)); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, Str(message)); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, Str(message)); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogWarningFormat(Object context, string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, Str(message)); }
		public static void LogError(object message, Object context) { Write(LogType.Error, Str(message)); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogErrorFormat(Object context, string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception exception)
		{
			if (exception == null) { Write(LogType.Exception, "Null"); return; }
			// the reflection frames of the engine's own calls say nothing about the fault
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (string line in exception.ToString().Split('\n'))
			{
				string l = line.TrimEnd('\r');
				if (l.Contains(" System.Reflection.") || l.Contains("InvokeStub_")) continue;
				if (sb.Length > 0) sb.Append('\n');
				sb.Append(l);
			}
			Write(LogType.Exception, sb.ToString());
		}
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void LogAssertion(object message) { Write(LogType.Assert, Str(message)); }
		/// <summary>
		/// Asserts always run and only log, where Unity compiles these calls out of builds without
		/// UNITY_ASSERTIONS.
		/// </summary>
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, Str(message)); }
		public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message); }
		public static void Assert(bool condition, object message, Object context) { if (!condition) Write(LogType.Assert, Str(message)); }
		/// <summary>
		/// Empty: Unity pauses the editor here.
		/// </summary>
		public static void Break() { }
		public static void ClearDeveloperConsole() { }
		/// <summary>
		/// The draw calls do nothing; Unity draws these lines in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum TouchType { Direct, Indirect, Stylus }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
		public TouchType type { get; set; }
		public float pressure { get; set; }
	}
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum IMECompositionMode { Auto, On, Off }

	public class Compass { public float trueHeading { get { return 0; } } public bool enabled { get; set; } }
	public class Gyroscope { public bool enabled { get; set; } public Quaternion attitude { get { return Quaternion.identity; } } }

	// No keyboard, mouse or touch screen here: input reads as idle unless a test sets it.
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; set; }
		public static Vector2 mouseScrollDelta { get; set; }
		public static Vector3 acceleration { get; set; }
		public static bool anyKey { get { return s_Held.Count > 0; } }
		public static bool anyKeyDown { get { return false; } }
		public static string inputString { get { return ""; } }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool touchSupported { get { return true; } }
		public static bool mousePresent { get { return false; } }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.LandscapeLeft; } }
		public static IMECompositionMode imeCompositionMode { get; set; }
		public static string compositionString { get { return ""; } }
		public static Compass compass { get; } = new Compass();
		public static Gyroscope gyro { get; } = new Gyroscope();
		public static LocationService location { get; } = new LocationService();
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		/// <summary>
		/// Key names never count as held: only the KeyCode overload looks at the held set, while
		/// Unity maps a name to its key.
		/// </summary>
		public static bool GetKey(string name) { return false; }
		/// <summary>
		/// Key and button edges are always false here, even for held keys, whereas Unity reports
		/// the frame a key goes down or up.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetKeyUp(string name) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }
		public static void ResetInputAxes() { }
	}

	public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }
	public struct LocationInfo { public float latitude { get; set; } public float longitude { get; set; } public float altitude { get; set; } public double timestamp { get; set; } }
	public class LocationService
	{
		public bool isEnabledByUser { get { return false; } }
		public LocationServiceStatus status { get { return LocationServiceStatus.Stopped; } }
		public LocationInfo lastData { get { return new LocationInfo(); } }
		/// <summary>
		/// Start does nothing, so status stays Stopped; Unity begins location updates here.
		/// </summary>
		public void Start() { }
		public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) { }
		public void Stop() { }
	}

	public static class Handheld
	{
		public static void Vibrate() { }
		public static bool use32BitDisplayBuffer { get; set; }
		public static void PlayFullScreenMovie(string path) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}
	public enum CursorLockMode { None, Locked, Confined }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}
}
