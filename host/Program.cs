using System;
using System.IO;

namespace EvacGameHost {
	/// <summary>
	/// dotnet run --project host [scene] [--data folder] [--device model]: starts at the start scene (or the
	/// scene named) and reads one command a line from standard input (see Session.Run); at the end of the
	/// input it lets two more seconds run, then quits.
	/// </summary>
	public static class Program {
		public static int Main(string[] args) {
			string scene = Session.StartScene, data = null, device = null;
			for (int i = 0; i < args.Length; i++) {
				if (args[i] == "--data" && i + 1 < args.Length)
					data = args[++i];
				else if (args[i] == "--device" && i + 1 < args.Length)
					device = args[++i];
				else
					scene = args[i];
			}
			using (var session = new Session(Console.WriteLine, data, device)) {
				session.Start(scene);
				string line;
				while ((line = Console.ReadLine()) != null) {
					if (!session.Run(line))
						return 0;
				}
				session.Run("wait 2");
			}
			return 0;
		}
	}
}
