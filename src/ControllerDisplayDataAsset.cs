/*
 * Keeps designer-set display data (name, join icon, device icon) for each controller id. On the
 * first read of Lookup it builds a dictionary keyed by _Id.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControllerDisplayDataAsset : SingletonAsset<ControllerDisplayDataAsset>
{
	public ControllerDisplayData[] _ControllerDisplayData;

	public Dictionary< string, ControllerDisplayData > _lookup;

	public Dictionary< string, ControllerDisplayData > Lookup
	{
		get
		{
			if( _lookup == null )
			{
				_lookup = new Dictionary<string, ControllerDisplayData>();

				// Built only once, so later edits to the array are not seen; if two entries share
				// an _Id, the later one wins.
				for( int i = 0; i < _ControllerDisplayData.Length; i++ )
				{
					_lookup[ _ControllerDisplayData[i]._Id ] = _ControllerDisplayData[i];
				}
			}

			return _lookup;
		}
	}

	[System.Serializable]
	public class ControllerDisplayData
	{
		public string _Name;
		public string _Id;
		public Texture2D _JoinButtonIcon;
		public Texture2D _DeviceIcon;
	}
}
