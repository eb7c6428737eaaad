/*
 * Recolours a UI graphic's mesh with a vertical Gradient. ModifyMesh collects the gradient's
 * sorted key times and the mesh's bounds, then ProcessQuad takes each six-vertex quad and splits
 * it into horizontal bands at every key time its height spans, so each key's colour falls exactly
 * on a vertex. The lowest band reuses the quad's own vertices, extra bands are appended to the
 * stream, and the result replaces the mesh. The key-time list is pooled for the component's
 * lifetime and released in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GradientUIModifier : BaseMeshEffect
{
	public enum GradientOrientation
	{
		Horizontal,
		Vertical
	}

	/// <summary>
	/// Offsets of a quad's corners in its six-vertex triangle stream; bottom-left and top-right
	/// each appear twice, at 0/5 and 2/3.
	/// </summary>
	private enum QuadLookup
	{
		BottomLeft = 0,
		TopLeft = 1,
		TopRight = 2,
		BottomRight = 4,
		AltBottomLeft = 5,
		AltTopRight = 3
	}

	private struct VertLerpParms
	{
		public float _Position;

		public float _Colour;

		public override string ToString()
		{
			return string.Format("{0} {1}", _Position, _Colour);
		}
	}

	public Gradient _Gradient;

	private Vector3 _min;

	private Vector3 _max;

	/// <summary>
	/// Colour and alpha key times together, since either kind of key changes the result between
	/// vertices; rebuilt and sorted on every ModifyMesh.
	/// </summary>
	private List<float> _gradientParams = ListPool<float>.Get();

	private void OnDestroy()
	{
		ListPool<float>.Release(_gradientParams);
	}

	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive() || _Gradient == null)
		{
			return;
		}
		_gradientParams.Clear();
		for (int i = 0; i < _Gradient.colorKeys.Length; i++)
		{
			_gradientParams.Add(_Gradient.colorKeys[i].time);
		}
		for (int i = 0; i < _Gradient.alphaKeys.Length; i++)
		{
			_gradientParams.Add(_Gradient.alphaKeys[i].time);
		}
		_gradientParams.Sort();
		List<UIVertex> verts = ListPool<UIVertex>.Get();
		vh.GetUIVertexStream(verts);
		int count = verts.Count;
		// Bounds span every vertex, so the gradient runs across the whole graphic rather than each
		// quad; only y is used.
		_min = Vector3.one * float.MaxValue;
		_max = Vector3.one * float.MinValue;
		for (int i = 0; i < verts.Count; i++)
		{
			_min = Vector3.Min(_min, verts[i].position);
			_max = Vector3.Max(_max, verts[i].position);
		}
		// count is read before ProcessQuad appends band vertices, so the added bands are not
		// processed again.
		for (int i = 0; i < count; i += 6)
		{
			ProcessQuad(verts, i);
		}
		vh.Clear();
		vh.AddUIVertexTriangleStream(verts);
		ListPool<UIVertex>.Release(verts);
	}

	private void ProcessQuad(List<UIVertex> verts, int index)
	{
		UIVertex topLeft = verts[index + (int)QuadLookup.TopLeft];
		UIVertex bottomLeft = verts[index + (int)QuadLookup.BottomLeft];
		UIVertex topRight = verts[index + (int)QuadLookup.TopRight];
		UIVertex bottomRight = verts[index + (int)QuadLookup.BottomRight];
		Vector3 topPosition = verts[index + (int)QuadLookup.TopLeft].position;
		Vector3 bottomPosition = verts[index + (int)QuadLookup.BottomLeft].position;
		// _Position is the fraction up the quad's side edges and _Colour is the gradient time at
		// that height within the graphic's y range.
		VertLerpParms bottom = new VertLerpParms
		{
			_Position = 0f,
			_Colour = Mathf.InverseLerp(_min.y, _max.y, bottomPosition.y)
		};
		VertLerpParms top = new VertLerpParms
		{
			_Position = 1f,
			_Colour = Mathf.InverseLerp(_min.y, _max.y, topPosition.y)
		};
		VertLerpParms split = bottom;
		List<VertLerpParms> splits = ListPool<VertLerpParms>.Get();
		splits.Add(bottom);
		for (int i = 0; i < _gradientParams.Count; i++)
		{
			// Keys must lie strictly inside the quad's colour range; since they are sorted and
			// split._Colour rises, a repeated key is added once. E.g. a quad spanning 0.2 to 0.6
			// with keys 0, 0.5, 1 gives splits at colours 0.2, 0.5, 0.6 and positions 0, 0.75, 1.
			if (split._Colour < _gradientParams[i] && top._Colour > _gradientParams[i])
			{
				split._Colour = _gradientParams[i];
				split._Position = Mathf.InverseLerp(bottom._Colour, top._Colour, _gradientParams[i]);
				splits.Add(split);
			}
		}
		splits.Add(top);
		// Bands are built from the top down; each band above the lowest is appended as two new
		// triangles, and i == 1 rewrites the original quad as the lowest band.
		for (int i = splits.Count - 1; i >= 1; i--)
		{
			if (i > 1)
			{
				UIVertex bandBottomLeft = bottomLeft.Lerp(topLeft, splits[i - 1]._Position);
				bandBottomLeft.color = _Gradient.Evaluate(splits[i - 1]._Colour);
				UIVertex bandTopLeft = bottomLeft.Lerp(topLeft, splits[i]._Position);
				bandTopLeft.color = _Gradient.Evaluate(splits[i]._Colour);
				UIVertex bandBottomRight = bottomRight.Lerp(topRight, splits[i - 1]._Position);
				bandBottomRight.color = _Gradient.Evaluate(splits[i - 1]._Colour);
				UIVertex bandTopRight = bottomRight.Lerp(topRight, splits[i]._Position);
				bandTopRight.color = _Gradient.Evaluate(splits[i]._Colour);
				verts.Add(bandBottomLeft);
				verts.Add(bandTopLeft);
				verts.Add(bandTopRight);
				verts.Add(bandTopRight);
				verts.Add(bandBottomRight);
				verts.Add(bandBottomLeft);
				continue;
			}
			// The lowest band's top edge moves to splits[1]; its bottom corners keep their
			// positions and only get new colours.
			topLeft = bottomLeft.Lerp(topLeft, splits[i]._Position);
			topRight = bottomRight.Lerp(topRight, splits[i]._Position);
			topLeft.color = _Gradient.Evaluate(splits[i]._Colour);
			topRight.color = _Gradient.Evaluate(splits[i]._Colour);
			bottomLeft.color = _Gradient.Evaluate(splits[i - 1]._Colour);
			bottomRight.color = _Gradient.Evaluate(splits[i - 1]._Colour);
			verts[index + (int)QuadLookup.TopLeft] = topLeft;
			// The duplicate corner slots are written as well, so both triangles of the quad match.
			verts[index + (int)QuadLookup.AltBottomLeft] = (verts[index + (int)QuadLookup.BottomLeft] = bottomLeft);
			verts[index + (int)QuadLookup.AltTopRight] = (verts[index + (int)QuadLookup.TopRight] = topRight);
			verts[index + (int)QuadLookup.BottomRight] = bottomRight;
		}
		ListPool<VertLerpParms>.Release(splits);
	}
}
