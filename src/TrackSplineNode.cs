/*
 * A track node that derives its corner points, tangent and segment length from its transform and
 * its linked neighbours, and sorts by index.
 */
using UnityEngine;
using System;

public class TrackSplineNode : MonoBehaviour, IComparable
{
	public int index;
	public Vector3	nodePos;
	public Vector3	leftPos;
	public Vector3	rightPos;
	public Vector3	tangent;
    public float    length;
	public float	distance;
    public float	height			= 1.0f;
	
    public TrackSplineNode nextNode;
    public TrackSplineNode previousNode;
    
	public void UpdateNodePositions()
	{
		nodePos         = transform.position;
		Vector3 normal  = Vector3.zero;
		Vector3 tan     = Vector3.zero;
		int positions   = 0;

		if (previousNode != null)
		{
	        Vector3 prePos  = previousNode.transform.position;
	        Vector3 tang    = nodePos - prePos;
	        tang.y          = 0f;
	        tang.Normalize();
			tan             = tang;
			normal          += Vector3.Cross(tang.normalized, Vector3.up);
			positions++;
		}

		if (nextNode != null)
		{
	        Vector3 nexPos  = nextNode.transform.position;
	        Vector3 tang    = nexPos - nodePos;
	        tang.y          = 0f;
			// length is the horizontal distance to the next node and is what GetTotalDistance
			// scales by v.
			length          = tang.magnitude;
	        tang.Normalize();
			// When both neighbours exist, the outgoing direction overwrites the incoming one, so
			// the tangent points toward the next node.
			tan             = tang;
			normal          += Vector3.Cross(tang.normalized, Vector3.up);
			positions++;

		}
		// A node with no neighbours keeps zero vectors, so its left and right are its own position.
		normal *= (1.0f/Mathf.Max(positions, 1));
		// The normal averages Cross(direction, up) from each side, so it stays horizontal and
		// perpendicular to the track. lossyScale.x sets how far the two corner points sit from the
		// node.
		normal.Normalize();

		tangent         = tan * (1.0f / (float)Mathf.Max(positions, 1));
		tangent.Normalize();

		//Convert into a unit normal LeftWidth and RightWidths
		leftPos         = nodePos - (normal * transform.lossyScale.x);
		rightPos        = nodePos + (normal * transform.lossyScale.x);
        // The vertical scale sets the height band that IsPointInsideSegment uses.
        height          = 1.0f * transform.lossyScale.y;
	}

	public float GetTotalDistance(float v)
	{
		return distance + (length * v);
	}

	public int CompareTo(object obj)
	{
		// A null argument sorts before any node.
		if (obj == null) return 1;
		
		TrackSplineNode otherNode = obj as TrackSplineNode;
        return index.CompareTo(otherNode.index);
	}
}
