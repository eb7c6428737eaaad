using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Base for one HTTP request and response cycle. Sending, timeout and reading all run on thread
/// pool threads, so subclasses decide how Success and Failure reach the main thread.
/// </summary>
public abstract class BaseHttpWebServiceRequest
{
	//FIELDS
	private static readonly int BUFFER_SIZE = 1024;
	private static readonly int TIME_OUT = 5000;
	
	//If this variable is set then our service requests will always fail, so the library will revert to using the offline data provided.
	private static readonly bool USE_FAKE_DATA_GLOBALLY = false;
	
	/// <summary>
	/// Empty means not set yet. The property getter then loads GameConfig.GameServerURL, and
	/// setting it back to empty returns to that value on the next read.
	/// </summary>
	private static string _CurrentDefaultServiceHostUri = string.Empty;
	
	/// <summary>
	/// Keyed by Queue name. The head of each queue is the request in flight. Always read and
	/// changed while holding a lock on this dictionary.
	/// </summary>
	private static readonly Dictionary<string, Queue<BaseHttpWebServiceRequest>> _requestQueues =
		new Dictionary<string, Queue<BaseHttpWebServiceRequest>>();
	
	private HttpWebRequest _httpWebRequest;
	protected HttpWebResponse _httpWebResponse;
	/// <summary>
	/// Reused for every chunk of the body, 1024 bytes at a time.
	/// </summary>
	private byte[] _readBuffer = new byte[BUFFER_SIZE];
	protected string _responseData;
	/// <summary>
	/// Disposed and set to null once the whole body has been read, so each instance reads only one
	/// response.
	/// </summary>
	private MemoryStream _responseDataMemoryStream = new MemoryStream();
	private object _dataObject;
	
	#region random delay provisions
	//These are protected so that they can be overridden for tuning from offline service.
	protected float _minRandomDelay = 0.2f;
	protected float _maxRandomDelay = 1.0f;
	#endregion

	private string _dataString = string.Empty;
	/// <summary>
	/// The formatted Uri without the g= parameter. Every attempt, retries included, rebuilds from
	/// this.
	/// </summary>
	private string _uriWithoutGUID;
	
	//CONSTRUCTORS
	public BaseHttpWebServiceRequest (string serviceHostUri, string uri, HttpMethod method, bool addHash, params object[] uriArgs)
	{
		//Due to an issue in Mono not recognising self created certificates
		//we cannot make HTTPS requests to a server without letting it bypass
		//auth. See our policy object
		//This code makes it possible for http clients to make https requests
		ServicePointManager.CertificatePolicy = new WarriorsCertificatePolicy();
		
		if (!serviceHostUri.EndsWith("/"))
		{
			throw new InvalidOperationException("Service host URI must end with a slash: " + serviceHostUri);
		}
		
		if (!uri.StartsWith("/"))
		{
			throw new InvalidOperationException("URI must start with a slash: " + uri);
		}

		ServiceHostUri = serviceHostUri.TrimEnd(new []{'/'});
		// Braces in uri are format placeholders, so a literal brace must be doubled.
		Uri = string.Format(uri, uriArgs);
		_uriWithoutGUID = Uri;
		HttpMethod = method;
		AddHash = addHash;
	}
	
	public BaseHttpWebServiceRequest (string uri, HttpMethod method, bool addHash, params object[] uriArgs) :
		this (CurrentDefaultServiceHostUri, uri, method, addHash, uriArgs) { }

	public static string CurrentDefaultServiceHostUri
	{
		get
		{
			if (string.IsNullOrEmpty(_CurrentDefaultServiceHostUri))
			{
				_CurrentDefaultServiceHostUri = GameConfig.GameServerURL;
			}
			
			return _CurrentDefaultServiceHostUri;
		}
		set
		{
			_CurrentDefaultServiceHostUri = value;
		}
	}
	
	public string Uri
	{
		get;
		private set;
	}
	
	public string ServiceHostUri
	{
		get;
		private set;
	}
	
	public string FullUri
	{
		get
		{
			return ServiceHostUri + Uri;
		}
	}
	
	public HttpMethod HttpMethod
	{
		get;
		private set;
	}
	
	public string DataString
	{
		get
		{
			return _dataString;
		}
		set
		{
			_dataString = value;
		}
	}
	
	public object DataObject
	{
		get
		{
			return _dataObject;
		}
		set
		{
			_dataObject = value;
		}
	}
	
	public	Dictionary<string, string> Headers
	{
		get;
		set;
	}
	
	public	bool AddHash
	{
		get;
		set;
	}
	
	public	string Queue
	{
		get;
		set;
	}
	
	public	bool UseFakeDataForThisRequestOnly
	{
		get;
		set;
	}

	public	ServiceReturnError? ForceFailureWithErrorCode
	{
		get;
		set;
	}
	
	public int? TimeoutMillis
	{
		get;
		set;
	}

	#region retries
	/// <summary>
	/// Extra attempts allowed after a WebException that no handler took. It counts down by one per
	/// retry.
	/// </summary>
	public int Retries
	{
		private get;
		set;
	}
	#endregion

	//METHODS
	public void Request()
	{
		//Validate the request before even attempting to send it. If the partner has don't things properly then it doesn't make sense
		//to go sending useless requests to the server.
		if (Uri == string.Empty) {
			throw new InvalidOperationException("Created a service request without a valid Uri");
		}
	
		if (Headers == null)
		{
			Headers = new Dictionary<string, string>();
		}
	
		// Overwrites any OSVersion header the caller supplied.
		Headers["OSVersion"] = SystemInfo.operatingSystem;
		bool useFakeData = UseFakeDataForThisRequestOnly || USE_FAKE_DATA_GLOBALLY;

		if (Application.internetReachability == NetworkReachability.NotReachable ||
		    useFakeData) {
			
			//If fake data was provided, spoof a success after a randomly chosen delay.
			if (useFakeData) {
				DebugLog("Internet isn't available but fake data was provided");
				// With fake data but no success callback, neither callback ever fires.
				if(HasCallback()) {
					CallbackAfterRandomDelay();
				}
			} else {
				DebugLog("Internet isn't available and no fake data provided");
				// Offline failures here never touch the queue, because this request was never
				// enqueued.
				Failure(ServiceReturnError.Offline);
			}
			
		} else {
			//Random bad connection simulation
			if (ServiceHostUri == _CurrentDefaultServiceHostUri.TrimEnd(new []{'/'}) && RandomBadConnectionSimulator.FailOnWayToServer) {
				// Simulated failures only hit the default host. ServiceHostUri is stored trimmed,
				// so the default is trimmed before comparing.
				Debug.LogWarning("[BadConnectionSimulator: Failing request on way to server: " + FullUri + "]");
				Failure(ServiceReturnError.Offline);
			} else {
				//We are a reachable callback with actual internet so we need to manage the queue
				lock (_requestQueues) {
					// Under the lock, a count of 1 after Enqueue means nothing else with this name
					// is in flight. Otherwise the current head's StartNextInQueue starts this one
					// later.
					Queue<BaseHttpWebServiceRequest> myQueue = GetQueue();
					
					if (myQueue == null) { 
						//This request wants to run independently of the others
						InternalRequest();
					} else {
						//Requests is queued, add it to the end of the queue.
						myQueue.Enqueue(this); 
						//If we are only request in the queue then initiate it
						if (myQueue.Count == 1) {
							InternalRequest(); 
						}
					}
				}
			}
		} 
	}
	
	private void InternalRequest()
	{
		DebugLog ("Queueing InternalRequest for " + FullUri);

		// From here on, every step runs off the main thread.
		ThreadPool.QueueUserWorkItem(delegate { TryCatchInternalRequest_Worker(); });
	}

	private void TryCatchInternalRequest_Worker()
	{
		try
		{
			InternalRequest_Worker();
		}
		catch(Exception ex)
		{
			Debug.LogError("Top level thread caught exception when sending request: " + ex);
			// Any escaped exception ends the cycle and still advances the queue, so later requests
			// with the same Queue do not stall.
			Failure(ServiceReturnError.Other);
			StartNextInQueue();
		}
	}

	private void InternalRequest_Worker()
	{
		DebugLog ("Now executing InternalRequest_Worker function on separate thread");
		
		if (DataObject != null)
		{
			// A non-null DataObject replaces DataString with its JSON.
			_dataString = JsonWriter.Serialize(DataObject);
		}
		
		//Add a fresh hash to the Uri.
		//It's important this is the same guid as the RequestGUID header so we have a system which gives us a guaranteed unique URI string
		Guid newRequestGUID = Guid.NewGuid();
		//A retry replaces the hash of the attempt before instead of adding another
		Uri = _uriWithoutGUID;
		
		//We only want to affect the default service host
		if (_CurrentDefaultServiceHostUri.TrimEnd(new []{'/'}) == ServiceHostUri) {
			// "/a" becomes "/a?g=<guid>", and "/a?x=1" becomes "/a?x=1&g=<guid>".
			if (!Uri.Contains('?')) {
				Uri += "?";
			} else {
				Uri += "&";
			}
			
			// The same Guid is sent as the RequestGUID header below.
			Uri += "g=" + newRequestGUID;
		}

		//Most calls will be silent.  Only log the request sent if it has data.
		if (!ServiceHostUri.Contains("eventing")) {
			// Hosts containing "eventing" are never logged.
			Debug.Log (HttpMethod + " " + ServiceHostUri + Uri + (string.IsNullOrEmpty(_dataString) ? string.Empty : " Data: " + _dataString));
		}
		
		//URIs come directly from config, no need to prepend
		DebugLog("Creating HttpWebRequest...");
		//This code makes it possible for http clients to make https requests
		ServicePointManager.CertificatePolicy = new WarriorsCertificatePolicy();
		
		_httpWebRequest = (HttpWebRequest)WebRequest.Create (ServiceHostUri + Uri);
		_httpWebRequest.Method = HttpMethodString(HttpMethod);
		_httpWebRequest.ContentType = "application/json";
		_httpWebRequest.KeepAlive = false;
		_httpWebRequest.ProtocolVersion = HttpVersion.Version10; //Http 1.0 doesn't support chunked responses. The default is 1.1
		// Covers reads and writes on the streams. The wait for the response itself is bounded
		// separately by the registered wait below, which uses the same value (5000 ms by default).
		_httpWebRequest.ReadWriteTimeout = TimeoutMillis ?? TIME_OUT;

		if (Headers != null)
		{
			foreach (var header in Headers)
			{
				// Caller headers go first, so the fixed headers set below win on a name clash.
				_httpWebRequest.Headers[header.Key] = header.Value;
			}
		}

		_httpWebRequest.Headers["ClientType"] = GameConfig.ClientType;
		_httpWebRequest.Headers["ClientVersion"] = GameConfig.VersionString;
		_httpWebRequest.Headers["RequestGUID"] = newRequestGUID.ToString();
		_httpWebRequest.Headers["IsDebugClient"] = "true";

		//60 - Health	
		_httpWebRequest.Headers["StateKey"] = ZensaRexAnalytics.StateKey;        

		
		if (!ServiceHostUri.Contains("eventing")) {

			Debug.Log("Sending request for " + FullUri + " with headers:\n" + 
				string.Join("\n",_httpWebRequest.Headers.AllKeys.Select(header => "\t" + header + ":" + _httpWebRequest.Headers[header]).ToArray()));
		}
		
		if(!string.IsNullOrEmpty(_dataString))
		{
			byte[] dataBytes = Encoding.UTF8.GetBytes(_dataString);
			// Length in UTF-8 bytes, not chars: "é" is one char but two bytes.
			_httpWebRequest.ContentLength = dataBytes.Length;

			Stream requestStream = null;
			try
			{
				DebugLog ("Getting request stream...");
				requestStream = _httpWebRequest.GetRequestStream();
				DebugLog ("...got request stream");
			}
			catch (WebException webEx)
			{				
				Debug.LogWarning ("WebException received, calling failure callback. Source exception: " + webEx.GetType() + " ~ " + webEx.Message + "\n" + webEx.StackTrace);
				// A failure to open the request stream is reported as Offline and the queue moves
				// on. Exceptions from Write are not caught here and end up as Other.
				Failure (ServiceReturnError.Offline);
				StartNextInQueue();
				return;
			}
			
			DebugLog ("Writing to data stream...");
			requestStream.Write(dataBytes, 0, dataBytes.Length);
			requestStream.Close();
			DebugLog ("...wrote to and closed data stream");
		}
		
		DebugLog ("...HttpWebRequestCreated");

		#region trying asynchronous and setting a timeout
		IAsyncResult asyncResult = _httpWebRequest.BeginGetResponse(ResponseCallback, this);

		// Runs once only. On timeout the request is aborted, which makes EndGetResponse throw a
		// WebException that ResponseCallback handles.
		ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle,
	                                       TimeoutCallback,
	                                       _httpWebRequest,
	                                       TimeoutMillis ?? TIME_OUT,
	                                       true);
		#endregion
	}
	#region RequestCreationHelpers
	private static byte[] GetBytes(string hex)
	{
		 return Enumerable.Range(0, hex.Length)
						  .Where(x => x%2 == 0)
						  .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
						  .ToArray();
	}
	#endregion

	private void ResponseCallback(IAsyncResult asyncResult)
	{
		// HTTP Status Codes:
		// 200 OK
		// 201 Created
		// 202 Accepted
		// 204 No Content
		// 400 Bad Request
		// 401 Unauthorized
		// 404 Not Found
		// 500 Internal Server Error

		Debug.Log("Response callback called");
		
		try {
			// HttpWebRequest throws WebException here for error status codes and for aborted or
			// unreachable requests.
			_httpWebResponse = (HttpWebResponse) _httpWebRequest.EndGetResponse (asyncResult);

			DebugLog ("Got response for " + FullUri + " with status " + _httpWebResponse.StatusCode + " and headers: ");
			foreach (string header in _httpWebResponse.Headers.AllKeys) {
				DebugLog ("\t" + header + ": " + _httpWebResponse.Headers[header]);
			}
			
			Stream stream = _httpWebResponse.GetResponseStream ();
			if (stream != null)
			{
				// The body is read as a chain of ReadCallback calls until the stream ends.
				stream.BeginRead(_readBuffer, 0, BUFFER_SIZE, ReadCallback, this);
			}
			else
			{
				//NOTE: this should never happen, not 100% sure why I have left this in.
				ChooseCallbackFromStatusCode();
				StartNextInQueue();
			}
		}
		catch (WebException e)
		{
			DebugLog ("WebException: " + e.Message + " " + _httpWebRequest.RequestUri);
			try {
				//Do not Debug.LogError here.  This is a normal use case for a 400 response w/validation errors.
				var errResponse = (HttpWebResponse) e.Response;
				// Null when no HTTP response arrived (connection failure or abort). That case maps
				// to ServerNotFound below.
				if (errResponse != null) {
					//If we're going to throw an error, don't bother retrying.
					if (HandleErrorResponseWithBody(errResponse)) {
						StartNextInQueue();
						return;
					}
				}
			} catch (Exception exc) {
				// Problems reading the error body are logged only, and handling goes on to retry
				// or failure.
				DebugLog ("Exception getting the httpwebresponse: " + exc + "   " + exc.Message);
			}
			
			Debug.LogError (e + "\nURI: " + _httpWebRequest.RequestUri);					
			var returnStatus = HttpWebResponseToServiceReturnError((HttpWebResponse)e.Response);
			
			if (Retries > 0) {
				Debug.LogWarning ("Request failed with " + Retries + " retries left with error response: " + e.Response);
				Retries--;
				// Retries synchronously on this callback thread with a new Guid. This request
				// stays at the queue head, so queued requests keep waiting.
				TryCatchInternalRequest_Worker();
			} else {
				Failure (returnStatus);
				StartNextInQueue();
			}	
			
			return;
		} catch (Exception e) {
			Debug.LogException (e);
			Failure (ServiceReturnError.Other);
			StartNextInQueue();
			return;
		}
	}
	
	/// <summary>
	/// Reads the whole error body. Returns true only if a RecoverableErrors action was deferred or
	/// ExplicitFailure returned true.
	/// </summary>
	private bool HandleErrorResponseWithBody(HttpWebResponse errResponse) {
		var dataStream = errResponse.GetResponseStream();
		var body = string.Empty;
		
		if (dataStream != null) {
			body = new StreamReader(dataStream).ReadToEnd();
		}
		
		bool explicitlyHandled = false;

		Debug.LogError ("URI: " + errResponse.ResponseUri + " responded with error\n" + body + "");
		
		//Deal with the recoverable errors.  This is for cases where some action can
		//be taken to resolve the condition and the main thing we want to tell the player is
		//that they should wait until the condition is resolved or recovered.
		if(RecoverableErrors != null && RecoverableErrors.ContainsKey(errResponse.StatusCode)) {
			var action = RecoverableErrors[errResponse.StatusCode];
			
			/*	StartNextInQueue should be called before the read callback is fired on the main thread.
			 *	StartNextInQueue handles the logic of queueing requests that need queuing,  and we don't want
			 *	to miss off the next request on the queue. 
			 */
			DebugLog ("Read body from error response: '" + body + "'");
			// Runs on the main thread, with the body captured.
			DefferredCallbackManager.AddCallback(()=>action.Invoke(body));
			
			explicitlyHandled = true;
		}
		
		//check for an explicit failure, signified by a 400 code and an error/warriors_devlog field at all.
		//This is not raising an error for any 400 codes because some of those codes might be sent for recoverable errors
		//such as WARRIOR_ALREADY_IN_PARTY, which the UserDataService can then convert into a strip down
		//and re-request.
		if (errResponse.StatusCode == HttpStatusCode.BadRequest) {
			// A 400 body that does not parse throws out of this method. The caller catches it and
			// goes on to retry or failure.
			var explicitFailure = JsonReader.Deserialize<WarriorsErrorDTO> (body);
			if (explicitFailure != null) {
				if (ExplicitFailure (explicitFailure)) {
					explicitlyHandled = true;
				}
			}
		}
		
		return explicitlyHandled;
	}
	
	/// <summary>
	/// timedOut is false when the wait handle was signalled in time. Even then the request is
	/// aborted if no response was recorded.
	/// </summary>
	private void TimeoutCallback(object state, bool timedOut)
	{
		var request = state as HttpWebRequest;
		if (request != null) {
			DebugLog ("Timed out with timedOut " + timedOut + " and request.HaveResponse " + request.HaveResponse);

			//If asynchronous call failed then cancel it
			if (timedOut) {
				request.Abort ();
			} else {				
				//I think this is enough of a defence at this stage, but subtle outcomes may happen.
				//Without this the earlier fix doesn't work, we're still getting OutOfMemoryExceptions -- the thread is killed
				//But the request item isn't aborted, and so it carries on, causing threads not to die properly and clogging up
				//The stream reading memory.
				//Once the Abort is called it does cause the EndGetResponse of threads that were awaiting a responce to throw an exception,
				//So this doesn't create a knock on affect of infinite recursion a.k.a. disaster.
				if (!request.HaveResponse) {
					request.Abort();
				}
			}
		}
	}

	/// <summary>
	/// Each call handles one chunk. EndRead returning 0 marks the end of the body.
	/// </summary>
	private void ReadCallback(IAsyncResult asyncResult)
	{
		var responseStream = _httpWebResponse.GetResponseStream();
		
		int bytesRead;
		try {
			bytesRead = responseStream.EndRead(asyncResult);
		} catch (Exception e) {
			//The connection dropped or the timeout aborted the request while the body was read
			Debug.LogWarning ("Reading the response of " + FullUri + " failed: " + e.Message);
			Failure (ServiceReturnError.Offline);
			StartNextInQueue();
			return;
		}
		DebugLog ("ReadCallback read " + bytesRead + " bytes" );
		
		//This is like the official example from
		//Microsoft https://msdn.microsoft.com/en-us/library/system.net.httpwebresponse.getresponsestream.aspx 
		if (bytesRead > 0) {
			_responseDataMemoryStream.Write(_readBuffer, 0, bytesRead);
			responseStream.BeginRead(_readBuffer, 0, BUFFER_SIZE, ReadCallback, this);
		} else {
			// Decoding happens only after all chunks are collected, so a UTF-8 character split
			// across a 1024-byte boundary still decodes correctly.
			_responseDataMemoryStream.Seek(0, SeekOrigin.Begin);
			var responseData = new byte[_responseDataMemoryStream.Length];
			_responseDataMemoryStream.Read(responseData, 0, responseData.Length);
			_responseDataMemoryStream.Dispose();
			_responseDataMemoryStream = null;
			
			//Decode the byte data to a string for processing
			_responseData = Encoding.UTF8.GetString(responseData);
			
			DebugLog ("Reading finished, choosing callback from status code");
			responseStream.Close();

			// The callback is chosen before the queue advances.
			ChooseCallbackFromStatusCode();
			StartNextInQueue();
		}
	}
	
	/// <summary>
	/// Order matters: a forced error code first, then a simulated inbound failure, then 200, 201,
	/// 202 and 204 count as success.
	/// </summary>
	private void ChooseCallbackFromStatusCode()
	{
		//Send all 200 and 204 responses to success callback, other responses to Failure callack
		
		if (ForceFailureWithErrorCode != null)
		{
			Debug.Log("Forcing failure of request " + FullUri + " with error code " + ForceFailureWithErrorCode.GetValueOrDefault());
			Failure (ForceFailureWithErrorCode.GetValueOrDefault());
		}
		else if (ServiceHostUri == _CurrentDefaultServiceHostUri.TrimEnd(new[] { '/' }) &&
		         RandomBadConnectionSimulator.FailOnWayBackFromServer)
		{
			Debug.LogWarning("[BadConnectionSimulator: Failing request on way back from server: " + FullUri + "]");
			Failure(ServiceReturnError.Offline);
		}
		else if (
			_httpWebResponse.StatusCode == HttpStatusCode.OK ||
			_httpWebResponse.StatusCode == HttpStatusCode.NoContent ||
			_httpWebResponse.StatusCode == HttpStatusCode.Accepted ||
			_httpWebResponse.StatusCode == HttpStatusCode.Created)
		{
			DebugLog ("Status code was " + _httpWebResponse.StatusCode + " calling success callback");
	
			Success ();
		}
		else 
		{
			DebugLog ("Status code was " + _httpWebResponse.StatusCode + " calling failure callback");

			ServiceReturnError returnStatus = HttpWebResponseToServiceReturnError(_httpWebResponse);
			
			Failure(returnStatus);
		}
	}

	/// <summary>
	/// Callers must hold the lock on _requestQueues. A null or empty Queue returns null, which
	/// means the request runs independently; otherwise the queue is created on demand.
	/// </summary>
	private Queue<BaseHttpWebServiceRequest> GetQueue() {
		//If queue is null this request will independently of the others on the queue
		if (string.IsNullOrEmpty(Queue)) {
			return null;	
		} else {
			//If we are not first on the queue wait for our turn
			Queue<BaseHttpWebServiceRequest> myQueue = null;
			
			if (!_requestQueues.TryGetValue(Queue, out myQueue)) {
				//We are first on the queue, create the queue, m'lady.
				myQueue = new Queue<BaseHttpWebServiceRequest>();
				_requestQueues[Queue] = myQueue;
			} 
			
			return myQueue;
		}
	}
	
	/// <summary>
	/// Return true to mark a 400 error as handled, which skips both retry and the Failure callback.
	/// </summary>
	virtual protected bool ExplicitFailure(WarriorsErrorDTO error) {
		return false;
	}
	
	//This is a dictionary which maps HTTP status codes (limited to 400 & 500 codes) to a mandate from
	//the service schema that the codes should be handled.
	public Dictionary<HttpStatusCode, Action<string>> RecoverableErrors { get; set; }
	
	/// <summary>
	/// Must run exactly once per finished cycle of a queued request. Otherwise the next request
	/// either never starts or hits the head check below.
	/// </summary>
	protected void StartNextInQueue() {
		lock (_requestQueues) {
			Queue<BaseHttpWebServiceRequest> myQueue = GetQueue();
			
			//We don't need be on the queue so don't do queue processing, m'lord.
			if (myQueue == null) {
				return;
			}
		
			//Remove the service request who's request/response cycle has just been completed from head of the queue
			BaseHttpWebServiceRequest dequeuedRequest = myQueue.Dequeue();
			
			//Check our loop logic is correct, this dequeued item should be us
			if (dequeuedRequest != this) {
				throw new InvalidOperationException("A service request finished that wasn't at the head of the queue");
			}
			
			//If the queue is empty, remove the queue from the dictionary
			if (myQueue.Count == 0) {
				// Removing the empty queue lets the next Request with this name start at once.
				_requestQueues.Remove(Queue);
			} else {
				//Otherwise, peek, leaving the next request in the queue and initiate it
				myQueue.Peek().InternalRequest();
			}
		}
	}

	public override string ToString ()
	{
		return "ServiceRequest: Uri: " + Uri;
	}
	
	//This abstract method will allow us to call success callbacks of different types from the same point
	protected abstract void CallbackAfterRandomDelay();

	#region read helpers
	//This abstract method allows generalisation of the Readline and Read Stream function
	protected abstract bool HasCallback();
	protected abstract void Success();
	protected abstract void Failure(ServiceReturnError returnStatus);
	#endregion

	#region HttpMethodString
	/// <summary>
	/// Return the HTTP method enumeration as a string value.
	/// </summary>
	/// <param name="httpMethod">HTTP Method enumeration.</param>
	/// <returns></returns>
	private static string HttpMethodString(HttpMethod httpMethod)
	{
		// The enum member name is sent verbatim as the HTTP verb.
		return httpMethod.ToString();
    }
	#endregion

	#region HttpWebResponseToServiceReturnError
	/// <summary>
	/// Return service return error as correlated HTTP code.
	/// </summary>
	/// <param name="webResponse">HTTP web response.</param>
	/// <returns></returns>
	private static ServiceReturnError HttpWebResponseToServiceReturnError(HttpWebResponse webResponse)
	{
		// No response at all, such as a connection failure or timeout, counts as ServerNotFound.
		if (webResponse == null) {
			return ServiceReturnError.ServerNotFound;
		}
		
		switch (webResponse.StatusCode)
		{
			case HttpStatusCode.NotFound:
				return ServiceReturnError.ServerNotFound;
			
			//504 - Gateway Timeout.
			case HttpStatusCode.GatewayTimeout:
				return ServiceReturnError.ServerNotFound;

			case HttpStatusCode.InternalServerError:
				return ServiceReturnError.ServerError;
			
			case HttpStatusCode.Unauthorized:
				return ServiceReturnError.SecurityError;
			
			//304
			case HttpStatusCode.NotModified:
               	return ServiceReturnError.NotModified;

			case HttpStatusCode.Conflict:
				return ServiceReturnError.Conflict;

			default:
				return ServiceReturnError.Other;
		}
	}	
	#endregion
	
	/// <summary>
	/// Discards its message. Only the Debug.* calls produce output.
	/// </summary>
	private void DebugLog(string msg) {
	}

	#region log helpers
	private string HeaderLogLine(string header) {
		return "\t" + header + ":" + _httpWebRequest.Headers[header];
	}
	#endregion	
}
