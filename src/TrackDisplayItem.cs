/*
 * Track-driven UI elements. The base ignores the track. The image variant shows the track graphic,
 * and the timeline variant jumps to the "Reverse" or "Normal" label from the track's direction
 * flag.
 */
using UnityEngine;

	public abstract class TrackDisplayItem : DisplayItem
	{
		public virtual void Initialise(TrackData track){}
	}

	public class TrackImageItem : TrackDisplayItem
	{
		public override void Initialise(TrackData track)
		{
			RawImageWidget.texture = track._Graphic;
		}
	}
	
	public class TrackReverseStateTimeline : TrackDisplayItem
	{
		public override void Initialise(TrackData track)
		{
			Timeline.GotoLabel(track._Reverse ? "Reverse" : "Normal");
		}
	}
