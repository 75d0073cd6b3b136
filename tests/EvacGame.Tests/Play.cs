using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using EvacGameHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvacGame.Tests {
	/// <summary>A host session on a fresh data folder, keeping what it prints.</summary>
	public sealed class Play : IDisposable {
		public readonly List<string> Output = new List<string>();
		public readonly string DataPath;
		public Session Session { get; private set; }

		public Play(string deviceModel = null, string dataPath = null) {
			// The game's background sends must not post back to xunit's context, which waits for them when a test ends.
			SynchronizationContext.SetSynchronizationContext(null);
			DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "evacgame-tests", Guid.NewGuid().ToString("N"));
			Session = new Session(line => { lock (Output) Output.Add(line); }, DataPath, deviceModel);
		}

		public string Scene {
			get { return SceneManager.GetActiveScene().name; }
		}

		/// <summary>Runs frames until the condition holds, for at most the given seconds of real time.</summary>
		public bool Until(Func<bool> condition, double seconds = 10) {
			var watch = Stopwatch.StartNew();
			while (!condition()) {
				if (watch.Elapsed.TotalSeconds > seconds)
					return false;
				Session.Frame();
				Thread.Sleep(5);
			}
			return true;
		}

		/// <summary>Runs frames until the condition holds, for at most the given seconds of game time.</summary>
		public bool UntilGameTime(Func<bool> condition, float seconds) {
			for (float t = 0f; !condition(); t += Session.FrameTime) {
				if (t > seconds)
					return false;
				Session.Frame();
			}
			return true;
		}

		/// <summary>Walks forward until the condition holds, for at most 30 s of game time.</summary>
		public void WalkUntil(Func<bool> condition, string message = null) {
			StandInPlayer.SetAxis("Vertical", 1f);
			Assert.True(UntilGameTime(condition, 30), message);
			StandInPlayer.SetAxis("Vertical", 0f);
		}

		/// <summary>Turns the body to the heading (degrees, 0 towards the front) with the "Horizontal" axis.</summary>
		public void Face(Transform user, float heading) {
			float turn = ((heading - user.eulerAngles.y) % 360f + 540f) % 360f - 180f;
			Session.Run(FormattableString.Invariant($"hold Horizontal {Math.Sign(turn)} {Math.Abs(turn) / 90f - 0.02f}"));
		}

		/// <summary>The stored records, read back through DBManager's own decryption.</summary>
		public string[] Records() {
			string file = Path.Combine(DataPath, "logData.db");
			DBManager manager = UnityEngine.Object.FindObjectOfType<DBManager>();
			if (!File.Exists(file) || manager == null)
				return new string[0];
			MethodInfo decrypt = typeof(DBManager).GetMethod("Decrypt", BindingFlags.Instance | BindingFlags.NonPublic);
			string key = (string)typeof(DBManager).GetField("key", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			return File.ReadAllLines(file).Select(line => (string)decrypt.Invoke(manager, new object[] { line, key })).ToArray();
		}

		public void Dispose() {
			Session.Dispose();
		}
	}
}
