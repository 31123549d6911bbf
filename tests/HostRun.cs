using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Starts the host as the README does, in its own process, types the commands and returns what it
/// printed. Prefs lines ("int\tKey\t1") seed the prefs file the way an earlier run would have left it.
/// </summary>
public sealed class HostRun {
	public readonly string Output;
	public readonly string PrefsFile;

	public HostRun(string commands, string prefs = null, int seed = 1, string prefsFile = null) {
		PrefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
		if (prefs != null) File.WriteAllText(PrefsFile, prefs.Replace("; ", "\n").Replace(" = ", "\t"));
		var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" --prefs \"" + PrefsFile + "\" --seed " + seed) {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
		};
		using (var process = Process.Start(start)) {
			var error = process.StandardError.ReadToEndAsync();
			process.StandardInput.Write(commands.Replace("; ", "\n") + "\n");
			process.StandardInput.Close();
			Output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			Output += error.Result;
		}
		Assert.DoesNotContain("Exception:", Output);
	}

	/// <summary>The output cut at each `find #N` marker (not in any scene): part i is what came before the (i+1)th marker.</summary>
	public string[] Parts() { return Regex.Split(Output, "#\\d+: not in the scene"); }

	public static int Count(string text, string what) { return Regex.Matches(text, Regex.Escape(what)).Count; }

	/// <summary>The output after the last line that contains the marker (e.g. what the last `gui` printed).</summary>
	public string After(string marker) {
		int i = Output.LastIndexOf(marker, StringComparison.Ordinal);
		return i < 0 ? "" : Output.Substring(i);
	}
}
