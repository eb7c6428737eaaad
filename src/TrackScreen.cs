/*
 * Builds the track-selection grid and keeps it in step with the forward/reverse choice. Awake
 * creates one TrackUIGroup per entry in Tracks._Tracks. Up to _MaxPerRow go in the upper grid, and
 * entries from index 4 go in the lower grid. Awake then fills them from the forward or reverse
 * list. ToggleReverse refills the grid and state timelines when the direction changes.
 * RandomSelect and the track buttons write the chosen track into EventConfig. SelectTrackUI moves
 * the UI selection onto the chosen track's button.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackScreen : SceneSingleton<TrackScreen>
{
	public TrackUIGroup _TemplateItem;
	public GameObject _UpperGrid;
	public GameObject _LowerGrid;

	public int _MaxPerRow = 4;

	public Timeline[] _StateTimeline;

	private List<TrackUIGroup> _trackUI = new List<TrackUIGroup>();

	protected override void Awake()
	{
		base.Awake();

		// The template object itself is the first entry, and later entries are clones. With 6
		// tracks and _MaxPerRow 4, the upper grid gets the template plus 3 clones and the lower
		// grid gets 2 clones.
		for (int i = 0; i < Tracks.Instance._Tracks.Length && i < _MaxPerRow; i++)
		{
			GameObject gridAdd = _TemplateItem.gameObject;
			if (i != 0)
			{
				gridAdd = GameObjectUtils.InstantiateAndAttach(_TemplateItem.gameObject, _UpperGrid, false);
			}
			gridAdd.SetActive(true);

			TrackUIGroup trackUI = gridAdd.GetComponent<TrackUIGroup>();
			_trackUI.Add(trackUI);
		}

		if (Tracks.Instance._Tracks.Length > 4)
		{
			for (int i = 4; i < Tracks.Instance._Tracks.Length; i++)
			{
				GameObject gridAdd = _TemplateItem.gameObject;
				if (i != 0)
				{
					gridAdd = GameObjectUtils.InstantiateAndAttach(_TemplateItem.gameObject, _LowerGrid, false);
				}
				gridAdd.SetActive(true);

				TrackUIGroup trackUI = gridAdd.GetComponent<TrackUIGroup>();
				_trackUI.Add(trackUI);
			}
		}

		if (_StateTimeline != null)
		{
			for (int i = 0; i < _StateTimeline.Length; i++)
			{
				_StateTimeline[i].GotoLabel(EventConfig._Reverse ? "Reverse" : "Normal");
			}
		}

		if (EventConfig._Reverse)
		{
			RefreshTracks(Tracks.Instance._ReverseTracks);
		}
		else
		{
			RefreshTracks(Tracks.Instance._Tracks);
		}
	}

	/// <summary>
	/// Index i of the track array fills grid entry i, so the array must not be longer than the
	/// number of entries built in Awake. Null entries are passed on and shown as unavailable by
	/// TrackUIGroup.
	/// </summary>
	private void RefreshTracks(TrackData[] tracks)
	{
		for (int i = 0; i < tracks.Length; i++)
		{
			_trackUI[i].Initialise(tracks[i]);
		}
	}

	public void ToggleReverse(bool value)
	{
		EventConfig._Reverse = value;

		if (_StateTimeline != null)
		{
			for (int i = 0; i < _StateTimeline.Length; i++)
			{
				_StateTimeline[i].GotoLabel(EventConfig._Reverse ? "Reverse" : "Normal");
			}
		}

		if (EventConfig._Reverse)
		{
			RefreshTracks(Tracks.Instance._ReverseTracks);
		}
		else
		{
			RefreshTracks(Tracks.Instance._Tracks);
		}
	}

	public void RandomSelect()
	{
		if (EventConfig._Reverse)
		{
			RandomSelectTrack(Tracks.Instance._ReverseTracks);
		}
		else
		{
			RandomSelectTrack(Tracks.Instance._Tracks);
		}
	}

	private void RandomSelectTrack(TrackData[] tracks)
	{
		List<TrackData> validTracks = new List<TrackData>();

		for (int i = 0; i < tracks.Length; i++)
		{
			if (tracks[i] != null)
			{
				validTracks.Add(tracks[i]);
			}
		}

		// Null entries are filtered out first so a random pick is always a real track. The
		// direction is then taken from the picked track.
		EventConfig._Track = validTracks.RandomOneAndRemove();
		EventConfig._Reverse = EventConfig._Track._Reverse;
	}

	/// <summary>
	/// Static, so it keeps its value across scene loads within the same run.
	/// </summary>
	private static bool _firstTime = true;

	public void SelectTrackUI()
	{
		int selectionIndex = 0;
		// The first call always selects entry 0. Later calls select the entry showing
		// EventConfig._Track, falling back to 0 when none matches.
		if (EventConfig._Track && !_firstTime)
		{
			for (int i = 0; i < _trackUI.Count; i++)
			{
				if (_trackUI[i].Track == EventConfig._Track)
				{
					selectionIndex = i;
				}
			}
		}


		_firstTime = false;

		// Passing true finds the Button even on an inactive child.
		EventSystemPrefab.Instance._EventSystem.SetSelectedGameObject(_trackUI[selectionIndex].GetComponentInChildren<UnityEngine.UI.Button>(true).gameObject);
	}
}
