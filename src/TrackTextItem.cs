/*
 * Writes the track's name or description, chosen by _Info, into the text widget.
 */
using UnityEngine;

	public class TrackTextItem : TrackDisplayItem
	{
		public enum Info
		{
			Name,
			Description
		}

		public Info _Info;

		public override void Initialise(TrackData track)
		{
			switch (_Info)
			{
				case Info.Name:
					TextWidget.text = track._Name;
					break;
				case Info.Description:
					TextWidget.text = track._Description;
					break;
			}
		}
	}
