using System;
using System.Collections.Generic;
using UnityEngine;

public struct UniWebViewMessage
{
	public string	rawMessage {get; private set; }
	
	public string	scheme {get; private set; }
	
	public string	path {get; private set; }

	public Dictionary<string, string> args {get; private set; }

	public UniWebViewMessage(string rawMessage) {
		this.rawMessage = rawMessage;
		
		string[] components = rawMessage.Split(new string[]{"://"}, StringSplitOptions.None);
		if (components.Length >= 2) {
			scheme = components[0];
			string pathAndArgs = string.Empty;
			for (int i = 1; i < components.Length; i++) {
				pathAndArgs += components[i];
			}
			string[] subComponents = pathAndArgs.Split('?');
			path = subComponents[0];

			args = new Dictionary<string, string>();
			if (subComponents.Length > 1) {
				var argsString = subComponents[1].Split('&');
				foreach (var item in argsString) {
					// Pairs without '=' are skipped, only the text after the first '=' is kept,
					// and a repeated key keeps its last value.
					var oneArg = item.Split('=');
					if (oneArg.Length > 1) {
						args[oneArg[0]] = WWW.UnEscapeURL (oneArg[1]);
					}
				}
			}
		} else {
			// Without '://' only rawMessage is set, and scheme, path and args stay null.
			Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
		}
	}
}
