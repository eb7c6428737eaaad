using System;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class PhoneTests : GameTest
{
	[Fact]
	public void Probe()
	{
		Boot(); string a = Ss(); StandIn.Step(100);
		var o = Console.Out; Console.SetOut(Console.Error);
		System.IO.File.WriteAllText("/tmp/phone/probe.txt", Log.ToString() + "\nSS:\n" + a + "\nSS2\n" + Ss());
	}
	static string Ss() { return System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("ss", "-uanp") { RedirectStandardOutput = true }).StandardOutput.ReadToEnd();
	}
}
