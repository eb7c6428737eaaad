/*
 * Holds the ordered loop of TrackSplineNode children that defines a track and answers where a
 * point lies along it. The editing methods renumber, relink and re-sort nodes by index, and
 * CalculateLapLength rebuilds the distances along the loop. GetDistance searches the segments near
 * a hint index, using IsPointInsideSegment to test the quad between a node and its next node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TrackSpline : MonoBehaviour
{
	public float				    lapLength;
	public List<TrackSplineNode>	trackNodes		= new List<TrackSplineNode>();

	/// <summary>
	/// Rebuilds the list from the child nodes, sorted by index. Indices, names and closed-loop
	/// links are renumbered only when nodes were removed; otherwise the existing links are kept.
	/// </summary>
	public void UpdateSortedListOfTrackNodes()
	{
		TrackSplineNode[] arr           = GetComponentsInChildren<TrackSplineNode>();
		int               previousCount = trackNodes.Count;

		trackNodes = new List<TrackSplineNode>(arr);
		trackNodes.Sort();

		if (trackNodes.Count < previousCount)
		{
			for (int i = 0; i < trackNodes.Count; i++)
			{
				trackNodes[i].index = i;
				trackNodes[i].name = "TrackNode" + trackNodes[i].index.ToString("d3");

				if (i > 0)
				{
					trackNodes[i].previousNode = trackNodes[i - 1];
				}
				else
				{
					trackNodes[i].previousNode = trackNodes[trackNodes.Count - 1];
				}

				if (i + 1 < trackNodes.Count)
				{
					trackNodes[i].nextNode = trackNodes[i + 1];
				}
				else
				{
					trackNodes[i].nextNode = trackNodes[0];
				}

			}
		}

        CalculateLapLength();
	}

	public void ReverseSplineNodes()
	{
		// Swaps each node's links and renumbers nodes 1 to n-1 as n-i, keeping node 0 first. With
		// 5 nodes, 1, 2, 3, 4 become 4, 3, 2, 1, and the sort reverses their list order.
		for (int i = 0; i < trackNodes.Count; i++)
		{
			TrackSplineNode swapTrackNode = trackNodes[i].previousNode;
			trackNodes[i].previousNode = trackNodes[i].nextNode;
			trackNodes[i].nextNode = swapTrackNode;
			if (i > 0)
			{
				trackNodes[i].index		= trackNodes.Count - i;
				trackNodes[i].name		= "TrackNode" + trackNodes[i].index.ToString("d3");
			}
		}
		trackNodes.Sort();
	}

	/// <summary>
	/// Each node's distance is the straight-line sum from node 0 up to it. The closing edge back to
	/// node 0 is added only to lapLength. Needs at least one node.
	/// </summary>
	public void CalculateLapLength()
	{
		float runningDistance		= 0.0f;
		for (int i = 1; i < trackNodes.Count; i++)
		{
			trackNodes[i - 1].distance		= runningDistance;
			runningDistance					+= Vector3.Distance(trackNodes[i - 1].nodePos, trackNodes[i].nodePos);
		}

		//last part lap calc
		trackNodes[trackNodes.Count - 1].distance	= runningDistance;
		runningDistance								+= Vector3.Distance(trackNodes[trackNodes.Count - 1].nodePos, trackNodes[0].nodePos);

		lapLength	= runningDistance;
	}

	public TrackSplineNode InsertNodeBefore(TrackSplineNode trackNode)
	{
		// The clone is placed halfway to the previous node, or offset by (1,0,1) if there is none.
		// It carries the original's index, so bumping the original and its successors leaves the
		// clone in the old slot.
		GameObject			newTrackNodeGameObject	= Instantiate(trackNode.gameObject);
		newTrackNodeGameObject.name					= trackNode.name;
		newTrackNodeGameObject.transform.parent		= trackNode.transform.parent;
		TrackSplineNode		newTrackNode			= newTrackNodeGameObject.GetComponent<TrackSplineNode>();

		if (trackNode.previousNode != null)
		{
			TrackSplineNode newPreviousTrackNode    = trackNode.previousNode;
			newTrackNode.transform.position			= (newPreviousTrackNode.transform.position + trackNode.transform.position) * 0.5f;
			newPreviousTrackNode.nextNode	        = newTrackNode;
		}
		else
		{
			newTrackNode.transform.position			+= (Vector3.right + Vector3.forward);
		}

		newTrackNode.nextNode						= trackNode;
		trackNode.previousNode						= newTrackNode;

		RecursiveIncrementIndex(trackNode);
		return newTrackNode;
	}

    public TrackSplineNode InsertNodeAfter(TrackSplineNode trackNode)
    {
		GameObject		newTrackNodeGameObject	= Instantiate(trackNode.gameObject);
		newTrackNodeGameObject.name				= trackNode.name;
		newTrackNodeGameObject.transform.parent = trackNode.transform.parent;
		TrackSplineNode newTrackNode			= newTrackNodeGameObject.GetComponent<TrackSplineNode>();
        
		if (trackNode.nextNode != null)
		{
			TrackSplineNode newNextTrackNode		= trackNode.nextNode;
			newTrackNode.transform.position			= (newNextTrackNode.transform.position + trackNode.transform.position) * 0.5f;
			newNextTrackNode.previousNode			= newTrackNode;
		}
		else
		{
			newTrackNode.transform.position			+= (Vector3.right + Vector3.forward);

		}

		// Runs while the clone's next link is still the original successor, so the clone takes
		// index+1 and the later nodes shift up by one.
		RecursiveIncrementIndex(newTrackNode);
		newTrackNode.previousNode		= trackNode;
        trackNode.nextNode				= newTrackNode;

		return newTrackNode;
	}

	public void MakeStartFinishLine(TrackSplineNode trackNode)
	{
		int newSplineIndex          = 0;
		int oldSplineIndex          = trackNode.index;
		int indexTemp 				= oldSplineIndex;

		trackNodes[0].previousNode  = trackNodes[trackNodes.Count - 1];
		trackNodes[trackNodes.Count - 1].nextNode  = trackNodes[0];

		// Assumes the chosen node's index equals its list position. With 10 nodes and index 7,
		// nodes 7, 8, 9, 0, 1 become 0, 1, 2, 3, 4.
		for (int i = 0; i < trackNodes.Count; i++)
		{
			indexTemp = oldSplineIndex + i;
			if (indexTemp >= trackNodes.Count)
				indexTemp -= trackNodes.Count;

			trackNodes[indexTemp].index = newSplineIndex;
			trackNodes[indexTemp].name = "TrackNode" + trackNodes[indexTemp].index.ToString("d3");
			
			newSplineIndex++;
		}
		trackNodes.Sort();
	}

	private void RecursiveIncrementIndex(TrackSplineNode trackNode)
	{
		trackNode.index++;
		trackNode.name = "TrackNode" + trackNode.index.ToString("d3");
		// Stops once a node's new index reaches the list count, which happens at the old last node
		// because the list does not yet hold the new node. This keeps the walk from looping around
		// the track: with nodes 0–4, inserting before 2 turns 2, 3, 4 into 3, 4, 5.
		if (trackNode.nextNode != null && trackNode.index < trackNodes.Count)
		{
			RecursiveIncrementIndex(trackNode.nextNode);
		}
    }

	public float GetDistance(Vector3 point, ref int segmentIndex)
	{
		float u, v;
		
	    // first, see if we are in the current segment
	    if (IsPointInsideSegment(point, segmentIndex, out u, out v))
	    {
	        return trackNodes[segmentIndex].GetTotalDistance(v);
	    }

		// A point that lies within the current segment's length but outside its width or height
		// band still counts as being on the current segment.
		if (v >= 0.0f && v <= 1.0f)
		{
			return trackNodes[segmentIndex].GetTotalDistance(v);
		}
	    
	    // check one segment ahead
	    int segmentIndexNext = (segmentIndex >= trackNodes.Count - 1 ? 0 : segmentIndex + 1);
	    // The next and previous indices wrap around the loop, and a hit updates segmentIndex for
	    // the caller's next search.
	    if (IsPointInsideSegment(point, segmentIndexNext, out u, out v))
	    {
	        segmentIndex = segmentIndexNext;
	        return trackNodes[segmentIndex].GetTotalDistance(v);
	    }
	    
	    // if nothing found check the previous segment
	    int segmentIndexPrev = (segmentIndex <= 0 ? trackNodes.Count - 1 : segmentIndex - 1);
	    if (IsPointInsideSegment(point, segmentIndexPrev, out u, out v))
	    {
	        segmentIndex = segmentIndexPrev;
	        return trackNodes[segmentIndex].GetTotalDistance(v);
	    }
		// Falls back to scanning every segment; with no hit it returns 0 and leaves segmentIndex
		// unchanged.
		for(int i=0; i<trackNodes.Count; i++)
		{
			if (IsPointInsideSegment(point, i, out u, out v))
			{
				segmentIndex = i;
				return trackNodes[segmentIndex].GetTotalDistance(v);
			}
		}
	    return 0;
	}

	
	public bool IsPointInsideSegment(Vector3 point, int segmentIndex, out float u, out float v)
	{
		// The corners run right to left on this node and left to right on the next node, forming
		// the quad A-B-C-D in the xz plane.
		Vector3 rA = trackNodes[segmentIndex].rightPos;
		Vector3 rB = trackNodes[segmentIndex].leftPos;
		Vector3 rC = trackNodes[segmentIndex].nextNode.leftPos;
		Vector3 rD = trackNodes[segmentIndex].nextNode.rightPos;

		// a, b and c are the coefficients of c·u² + b·u + a = 0, which comes from the 2D cross
		// product of the point against the two cross lines. u is the fraction from A toward B and
		// from D toward C.
		float a = (rA.z - point.z) * (rD.x - point.x) - (rA.x - point.x) * (rD.z - point.z);
		float b = (rA.z - point.z) * (rC.x - rD.x) + (rB.z - rA.z) * (rD.x - point.x) - (rA.x - point.x) * (rC.z - rD.z) - (rB.x - rA.x) * (rD.z - point.z);
		float c = (rB.z - rA.z) * (rC.x - rD.x) - (rB.x - rA.x) * (rC.z - rD.z);

		float det = (b * b - 4 * c * a);
		u = (-b - Mathf.Sqrt(det)) / (2.0f * c);

		float x1 = rA.x + (rB.x - rA.x) * u;
		float x2 = rD.x + (rC.x - rD.x) * u;
		float x3 = point.x;

		// v is the fraction from the point on this node's cross line to the point on the next
		// node's cross line, measured along x only.
		v = ((x3 - x1) / (x2 - x1));

		bool uvTest = v >= 0.0f && v <= 1.0f && u >= 0.0f && u <= 1.0f;
		if (uvTest)
		{
			// Check Height
			float maxHeightThis = trackNodes[segmentIndex].gameObject.transform.position.y + trackNodes[segmentIndex].height;
			float minHeightThis = trackNodes[segmentIndex].gameObject.transform.position.y - trackNodes[segmentIndex].height;

			float maxHeightNext = trackNodes[segmentIndex].nextNode.gameObject.transform.position.y + trackNodes[segmentIndex].nextNode.height;
			float minHeightNext = trackNodes[segmentIndex].nextNode.gameObject.transform.position.y - trackNodes[segmentIndex].nextNode.height;

			// The allowed vertical band is each node's y plus or minus its height, interpolated by
			// v.
			float lerpedMaxHeight = Mathf.Lerp(maxHeightThis, maxHeightNext, v);
			float lerpedMinHeight = Mathf.Lerp(minHeightThis, minHeightNext, v);
			if (lerpedMinHeight <= point.y && lerpedMaxHeight >= point.y)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}

}
