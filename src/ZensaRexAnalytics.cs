/// <summary>
/// ZensaRex analytics class for data for the Service Request Headers
/// </summary>
public static class ZensaRexAnalytics
{
	/// <summary>
	/// 60 - State Key
	/// This is a neutral value that will allow shipped builds
	/// Player side game server to provide more information upon
	/// first connecting to a state. 
	///
	/// Issue - No schema to enforce a value. Just an empty value from the server
	/// Given the services existence was to relink lapsed players to their old data
	/// Utility is low. Need to discuss method of delivery for values - currently
	/// Hacked in due to TestFlight release
	/// </summary>
	public static string StateKey
	{
		set
		{
			_stateKey = value;
		}
		get
		{
			return _stateKey;
		}
	}
	
	/// <summary>
	/// Starts empty. It is sent as the StateKey header on every request.
	/// </summary>
	private static string _stateKey = string.Empty;
}
