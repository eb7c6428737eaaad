/*
 * Exercises HttpServiceRequest against a GameServer that the static constructor starts once, on
 * the port parsed from GameConfig.GameServerURL, so requests built without a host reach it.
 * Answers come back on worker threads and are handed to callbacks by DefferredCallbackManager.
 * Most tests therefore call EnsureInitialised first, then pump frames with Until, which steps
 * until a condition holds or 5 seconds pass. The cases cover success and failure callbacks, error
 * bodies decoded for ExplicitFailureCallback, an ordered queue that carries on past failures, a
 * server that drops mid-body, a callback that throws, GameConfig's version file, and fake
 * responses that never reach the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The REST client against the game-server stand-in, started here on the port of the
/// GameServerUrl asset (the client's default host).
/// </summary>
public class RestTests : GameTest
{
	/// <summary>
	/// Body type for PUT and for parsed answers; its public fields are the JSON keys the tests send
	/// and check, as in the fake response {"Driver":"Cy","Seconds":21}.
	/// </summary>
	public class LapRecord
	{
		public string Driver;
		public float Seconds;
	}

	/// <summary>
	/// A static constructor runs once per process, before the first test of this class, so every
	/// test shares one server on that port.
	/// </summary>
	static RestTests() { GameServer.Start(new Uri(GameConfig.GameServerURL).Port); }

	// Runs frames until done (the answers come from the server on other threads).
	static void Until(Func<bool> done)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		// Each pass runs one frame so the callback manager's Update can dispatch any answers that
		// arrived, then sleeps 5 ms to let the worker threads progress. The 5000 ms cap stops a
		// lost answer from hanging the run, and the Assert below turns the timeout into a failure.
		while (!done() && clock.ElapsedMilliseconds < 5000) { StandIn.Step(); Thread.Sleep(5); }
		Assert.True(done());
	}

	[Fact]
	public void ReadmeExample()
	{
		DefferredCallbackManager.EnsureInitialised();	// runs the callbacks on the main thread, in its Update

		// The trailing argument fills {0}, so the path is /laps/ann.
		var load = new HttpServiceRequest<LapRecord>("/laps/{0}", HttpMethod.GET, "ann");
		load.SuccessCallback = record => Debug.Log("Read " + record.Driver + " " + record.Seconds);

		var save = new HttpServiceRequest<LapRecord>("/laps/{0}", HttpMethod.PUT, "ann");
		save.DataObject = new LapRecord { Driver = "Ann", Seconds = 20.15f };
		// Issuing the GET from the PUT's success callback orders it after the store; sent side by
		// side, the GET could race the PUT and read nothing.
		save.SuccessCallback = stored => load.Request();
		save.Request();

		// Nothing is stored under /laps/nobody, so FailureCallback gets ServerNotFound, which the
		// wait below looks for.
		var missing = new HttpServiceRequest<LapRecord>("/laps/{0}", HttpMethod.GET, "nobody");
		missing.FailureCallback = error => Debug.Log("Missing: " + error);
		missing.Request();

		// This request and the save/load chain run concurrently, so only the presence of both log
		// lines is checked, not their order.
		Until(() => Log.ToString().Contains("Read Ann 20.15") && Log.ToString().Contains("Missing: ServerNotFound"));
	}

	[Fact]
	public void BodyThatIsNotJsonIsAnExplicitFailureOrElseOther()
	{
		DefferredCallbackManager.EnsureInitialised();
		WarriorsErrorDTO explicitFailure = null;
		var failures = new List<ServiceReturnError>();
		// DataString sends the raw text in place of a serialized DataObject, so the server
		// receives a body that is not JSON.
		var explained = new HttpServiceRequest<LapRecord>("/laps/bad", HttpMethod.POST) { DataString = "not json" };
		// The test expects this request, which has an ExplicitFailureCallback, to report the
		// decoded error there, and the plain one below, which has none, to land in FailureCallback
		// as Other.
		explained.ExplicitFailureCallback = error => explicitFailure = error;
		explained.FailureCallback = failures.Add;
		explained.Request();
		var plain = new HttpServiceRequest<LapRecord>("/laps/bad", HttpMethod.POST) { DataString = "not json" };
		plain.FailureCallback = failures.Add;
		plain.Request();

		Until(() => explicitFailure != null && failures.Count == 1);
		// Error and Title are the fields of the error body that the server sends for the bad JSON.
		Assert.Equal("BAD_JSON", explicitFailure.Error);
		Assert.Equal("Body is not JSON", explicitFailure.Title);
		Assert.Equal(ServiceReturnError.Other, failures[0]);
	}

	// A server at a free local port that announces 100 bytes of body, sends 4 and drops the connection while the rest is awaited.
	static string CutOffServer()
	{
		// Port 0 lets the OS pick a free port, which is read back from LocalEndpoint on the return
		// line.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		new Thread(() => {
			using (TcpClient client = listener.AcceptTcpClient())
			{
				// One read consumes the request head; its content is ignored.
				client.GetStream().Read(new byte[4096], 0, 4096);
				// The header promises 100 bytes, but only the 4 after the blank line are sent, so
				// the client keeps waiting for the other 96.
				byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: 100\r\n\r\n{\"Dr");
				client.GetStream().Write(head, 0, head.Length);
				// Keeps the connection open for 200 ms before the using block closes it, so the
				// client sees the drop while it is reading the body, not as a refused connection.
				Thread.Sleep(200);
			}
			// Only one connection is accepted; the listener is stopped after it.
			listener.Stop();
		}) { IsBackground = true }.Start();
		return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
	}

	[Fact]
	public void QueuedRequestsRunInOrderAfterFailuresAndAnswerOnTheMainThread()
	{
		DefferredCallbackManager.EnsureInitialised();
		var answers = new List<string>();
		// Lets each success callback append whether it ran on the test's thread, which is the
		// thread that runs the frames.
		int mainThread = Thread.CurrentThread.ManagedThreadId;
		// All five requests share the queue "laps", so each waits for the one before it. The
		// expected answer list, in issue order, shows that the three failures do not stall the two
		// requests behind them.
		var explained = new HttpServiceRequest<LapRecord>("/laps/bad", HttpMethod.POST) { DataString = "not json", Queue = "laps" };
		explained.ExplicitFailureCallback = error => answers.Add(error.Error);
		var missing = new HttpServiceRequest<LapRecord>("/laps/nobody", HttpMethod.GET) { Queue = "laps" };
		missing.FailureCallback = error => answers.Add(error.ToString());
		// This overload takes a base URL; the cut-off connection is expected to surface as
		// Offline.
		var cut = new HttpServiceRequest<LapRecord>(CutOffServer(), "/laps/cut", HttpMethod.GET) { Queue = "laps" };
		cut.FailureCallback = error => answers.Add(error.ToString());
		var put = new HttpServiceRequest<LapRecord>("/laps/queued", HttpMethod.PUT) { Queue = "laps" };
		put.DataObject = new LapRecord { Driver = "Zoë", Seconds = 19f };
		// The callback appends "True" when it runs on the main thread, giving "put ZoëTrue".
		put.SuccessCallback = record => answers.Add("put " + record.Driver + (Thread.CurrentThread.ManagedThreadId == mainThread));
		var get = new HttpServiceRequest<LapRecord>("/laps/queued", HttpMethod.GET) { Queue = "laps" };
		// Queued behind the PUT, the GET reads the record just stored, and the non-ASCII name must
		// survive the round trip.
		get.SuccessCallback = record => answers.Add("get " + record.Driver + (Thread.CurrentThread.ManagedThreadId == mainThread));
		foreach (var request in new[] { explained, missing, cut, put, get })
			request.Request();

		Until(() => answers.Count == 5);
		Assert.Equal(new[] { "BAD_JSON", "ServerNotFound", "Offline", "put ZoëTrue", "get ZoëTrue" }, answers);
	}

	[Fact]
	public void ACallbackThatThrowsIsLoggedAndTheOthersStillRun()
	{
		DefferredCallbackManager.EnsureInitialised();
		bool ran = false;
		// The first callback throws; the manager must log the exception and still run the second
		// callback.
		DefferredCallbackManager.AddCallback(() => { throw new InvalidOperationException("bad answer"); });
		DefferredCallbackManager.AddCallback(() => ran = true);
		// Two frames give the manager's Update the chance to run both queued callbacks.
		StandIn.Step(2);
		Assert.True(ran);
		Assert.Contains("bad answer", Log.ToString());
	}

	[Fact]
	public void AVersionFileOfOneLineGivesItsVersionAndTheDefaultBuildTime()
	{
		string resources = StandIn.ResourcesFolder;
		// A GUID-named folder under the temp path keeps runs from sharing files.
		string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		// The swapped-in resources folder still needs GameServerUrl.txt alongside the version
		// file.
		File.Copy(Path.Combine(resources, "GameServerUrl.txt"), Path.Combine(folder, "GameServerUrl.txt"));
		File.WriteAllText(Path.Combine(folder, "VersionAndBuildTimestamp.txt"), "1.8.0");
		// _versionString holds the parsed version; clearing it by reflection makes GameConfig read
		// the file again from the new folder.
		FieldInfo version = typeof(GameConfig).GetField("_versionString", BindingFlags.NonPublic | BindingFlags.Static);
		StandIn.ResourcesFolder = folder;
		version.SetValue(null, null);
		try
		{
			Assert.Equal("1.8.0", GameConfig.VersionString);
			// With no second line in the file, BuildTime falls back to "???".
			Assert.Equal("???", GameConfig.BuildTime);
		}
		finally { StandIn.ResourcesFolder = resources; version.SetValue(null, null); }
	}

	[Fact]
	public void FakeResponseArrivesAfterADelayWithoutTheServer()
	{
		LapRecord record = null;
		var fake = new HttpServiceRequest<LapRecord>("/laps/fake", HttpMethod.GET);
		// The request answers with FakeResponseDataString and never contacts the server.
		fake.UseFakeDataForThisRequestOnly = true;
		fake.FakeResponseDataString = "{\"Driver\":\"Cy\",\"Seconds\":21}";
		fake.SuccessCallback = r => record = r;
		fake.Request();
		// After 6 frames there is still no answer; by 66 frames it has arrived, so the fake reply
		// is delayed, not immediate.
		StandIn.Step(6);
		Assert.Null(record);
		StandIn.Step(60);
		Assert.Equal("Cy", record.Driver);
		// GameServer logs each request it serves as "[GameServer] METHOD path"; the missing line
		// shows that no request was sent.
		Assert.DoesNotContain("[GameServer] GET /laps/fake", Log.ToString());

		var noData = new HttpServiceRequest<LapRecord>("/laps/fake", HttpMethod.GET);
		noData.UseFakeDataForThisRequestOnly = true;
		noData.SuccessCallback = r => record = r;
		// Fake mode without FakeResponseDataString throws from Request itself, before any
		// callback.
		Assert.Throws<InvalidOperationException>(() => noData.Request());
	}
}
