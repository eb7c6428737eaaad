/*
 * A track element that makes its Button's click choose the track it was given. The direction is
 * taken from that track.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrackSelectEvent : TrackDisplayItem
{
	TrackData _trackData;

	private void Awake()
	{
		Button button = GetComponent<Button>();
		if (button)
		{
			button.onClick.AddListener(SelectTrack);
		}
	}

	/// <summary>
	/// TrackUIGroup calls this only for non-null tracks. For a null track it disables the button
	/// instead.
	/// </summary>
	public override void Initialise(TrackData track)
	{
		_trackData = track;
	}

	private void SelectTrack()
	{
		EventConfig._Track = _trackData;
		EventConfig._Reverse = _trackData._Reverse;
	}
}
