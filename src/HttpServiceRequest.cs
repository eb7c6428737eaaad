using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Super-Class for Service requests that inherit both previous approach styles. Supports with and without responses.
/// </summary>
public class HttpServiceRequest : BaseHttpWebServiceRequest
{		
	//RECORD RESPONSE CONSTRUCTOR
	public HttpServiceRequest (string serviceHostUri, string uri, HttpMethod method, params object[] uriArgs) :
		base (serviceHostUri, uri, method, true, uriArgs)
	{
		// Read from PlayerPrefs only on the first construction per process. A missing key defaults
		// to 1, meaning true.
		if (!_verifyResponseSignaturesValid)
		{
			_verifyResponseSignatures = PlayerPrefs.GetInt("VerifyResponseSignatures", 1) == 1;
			_verifyResponseSignaturesValid = true;
		}
	}
	
	public HttpServiceRequest (string uri, HttpMethod method, params object[] uriArgs) :
		base (uri, method, true, uriArgs)
	{
		if (!_verifyResponseSignaturesValid)
		{
			_verifyResponseSignatures = PlayerPrefs.GetInt("VerifyResponseSignatures", 1) == 1;
			_verifyResponseSignaturesValid = true;
		}
	}
	
	// PROPERTIES
	public Action SuccessCallback { get; set; }
	/// <summary>
	/// Both callbacks are queued for the main thread. Neither receives the response body.
	/// </summary>
	public Action<ServiceReturnError> FailureCallback { get; set; }
	
	//METHODS
	protected override void CallbackAfterRandomDelay() {
		// Bounds default to 0.2 and 1.0 seconds, and subclasses may change them.
		var randomDelay = UnityEngine.Random.Range(_minRandomDelay, _maxRandomDelay);
	
		//Starting the coroutine off the service request causes a KeyNotFoundException, so the coroutine
		//is run from a persistent gameobject/class.
		WWWCoroutineProvider.Instance.StartCoroutine(CallSuccessCallbackAfterSeconds(randomDelay));
	}
	
	private IEnumerator CallSuccessCallbackAfterSeconds(float seconds) {
		yield return new WaitForSeconds (seconds);
		// Request checked HasCallback before starting this coroutine.
		SuccessCallback ();
	}
	
	#region read helpers
	protected override bool HasCallback() {
		return !ReferenceEquals(SuccessCallback, null);
	}
	
	protected override void Success() {
		if (SuccessCallback != null) {
			DefferredCallbackManager.AddCallback(SuccessCallback);
		}
	}
	
	protected override void Failure(ServiceReturnError returnStatus) {
		if (FailureCallback != null) {
			// returnStatus is captured, so the deferred call reports this attempt's error.
			DefferredCallbackManager.AddCallback(() => FailureCallback(returnStatus));
		}
		//This function is used in the rare event that the call fails on the POST - which is unrecoverable
		//The body of the response is handled by handleErrorWithResponseBody. This callback function exists on a service by service basis
		//To determine if a failure message should be displayed at this stage.

	}
	#endregion
	
	#region Verify Signatures as a debug mode

	private static bool _verifyResponseSignaturesValid = false;
	private static bool _verifyResponseSignatures = true;

	public static bool VerifyResponseSignatures
	{
		get
		{
			return _verifyResponseSignatures;
		}
		set
		{
			// Saved immediately so later sessions start with the same setting.
			_verifyResponseSignatures = value;
			PlayerPrefs.SetInt("VerifyResponseSignatures", value ? 1 : 0);
		}
	}
	#endregion
}
