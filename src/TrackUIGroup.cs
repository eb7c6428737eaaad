/*
 * Holds one track entry of the selection grid and passes its track to every TrackDisplayItem
 * beneath it. A null track shows _ComingSoon and disables the entry's button.
 */
using UnityEngine;
using UnityEngine.UI;

	public class TrackUIGroup : MonoBehaviour
	{
		public GameObject _ComingSoon;
		
		private TrackDisplayItem[] _displayItems;

		private TrackDisplayItem[] DisplayItems
		{
			get
			{
				if (_displayItems == null)
				{
					// Found on first use and cached. The true argument includes inactive children.
					_displayItems = GetComponentsInChildren<TrackDisplayItem>(true);
				}
				return _displayItems;
			}
		}
		
		public TrackData Track
		{
			get;
			private set;
		}
		
		public void Initialise(TrackData track)
		{
			Track = track;

			if (track == null)
			{
				if (_ComingSoon)
				{
					_ComingSoon.SetActive(true);
				}
				// GetComponentInChildren without true skips inactive objects, so the Button found
				// must be active.
				GetComponentInChildren<Button>().interactable = false;
			}
			else
			{
				for (int i = 0; i < DisplayItems.Length; i++)
				{
					DisplayItems[i].Initialise(track);
				}
			}
		}
	}
