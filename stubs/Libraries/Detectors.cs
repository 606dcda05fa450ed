// Replacement of Anti-Cheat Toolkit's detectors (Code Stage, CodeStage.AntiCheat.Detectors): StartDetection puts
// the detector on a kept-alive object and keeps the callback; a callback runs only when cheating is detected
// (OnCheatingDetected, which only a test calls), and nothing here alters the game's speed, loads foreign code or
// tampers with obscured values.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
	public abstract class ActDetectorBase : MonoBehaviour
	{
		const string ContainerName = "Anti-Cheat Toolkit Detectors";
		static GameObject container;

		public bool autoDispose = true;
		public bool keepAlive = true;
		protected Action detectionAction;

		public bool IsRunning { get; protected set; }

		protected static T Start<T>(T instance, Action callback) where T : ActDetectorBase, new()
		{
			if (instance == null)
			{
				if (container == null)
				{
					container = new GameObject(ContainerName);
					DontDestroyOnLoad(container);
				}
				instance = container.AddComponent<T>();
			}
			instance.detectionAction = callback;
			instance.IsRunning = true;
			return instance;
		}

		// A detection: the callback runs. Nothing in this replacement detects anything by itself; a test calls this.
		public void OnCheatingDetected()
		{
			if (IsRunning && detectionAction != null)
				detectionAction();
		}
	}

	public class SpeedHackDetector : ActDetectorBase
	{
		public float interval = 1f;
		public byte maxFalsePositives = 3;
		public int coolDown = 30;

		public static SpeedHackDetector Instance { get; private set; }

		public static void StartDetection(Action callback, float checkInterval, byte maxFalsePositives, int coolDown)
		{
			Instance = Start(Instance, callback);
			Instance.interval = checkInterval;
			Instance.maxFalsePositives = maxFalsePositives;
			Instance.coolDown = coolDown;
		}
	}

	public class InjectionDetector : ActDetectorBase
	{
		public static InjectionDetector Instance { get; private set; }

		public static void StartDetection(Action callback)
		{
			Instance = Start(Instance, callback);
		}
	}

	public class ObscuredCheatingDetector : ActDetectorBase
	{
		public static ObscuredCheatingDetector Instance { get; private set; }

		public static void StartDetection(Action callback)
		{
			Instance = Start(Instance, callback);
		}
	}
}
