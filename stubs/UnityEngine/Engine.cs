// Stand-in for the Unity engine, not the engine itself: time, random numbers, the log and the
// screen settings.
using System;

namespace UnityEngine {

	public static class Time {

		/// <summary>
		/// Seconds since the start, counted up by the frame loop.
		/// </summary>
		public static float time { get; internal set; }

		public static float deltaTime { get { return 0.02f; } }
	}

	public static class Random {

		static System.Random random = new System.Random();

		/// <summary>
		/// Never returns max; min when the range is empty.
		/// </summary>
		public static int Range (int min, int max) {

			return random.Next(min, max);
		}
	}

	public static class Debug {

		public static void Log (object message) {

			Console.WriteLine(message);
		}
	}

	public static class Screen {

		public static int sleepTimeout;
	}

	public static class SleepTimeout {

		public const int NeverSleep = -1;
	}
}
