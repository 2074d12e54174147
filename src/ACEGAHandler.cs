/*
 * Joins its arguments into one event string with ':' between them.
 */
using UnityEngine;

public static class ACEGAHandler {
	#region Methods

	public static string CreateEvent (params string[] events) {
		string evnt = string.Empty;
		foreach(string s in events) {
			evnt += s + ":";
		}

		// ("a", "b") builds "a:b:" and trims to "a:b". Any colons at the end of the last argument
		// are trimmed as well.
		evnt = evnt.TrimEnd(new char[] {':'});

		return evnt;
	}
	#endregion
}
