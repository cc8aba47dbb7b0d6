// Stand-in for the game's native Android SDK bridge: it answers every request at once with the reply
// the host gave it (by default an install with no attribution).
using System;

public class SdkBridge
{
	static SdkBridge instance;

	public string reply = "{\"content\":\"\"}";

	public static SdkBridge getInstance() => instance ??= new SdkBridge();

	public void CallSdkForCSharp(string args, int code, Action<string> callback) => callback?.Invoke(reply);
}
