using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Splits each quad of a UI element into horizontal bands at every gradient key time, so colours
/// change at the gradient's own stops rather than being blended only between corner vertices.
/// </summary>
public class GradientUIModifier : BaseMeshEffect
{
	public enum GradientOrientation
	{
		Horizontal,
		Vertical
	}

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
	/// Taken from the pool for the component's lifetime and handed back in OnDestroy.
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
		// Colour and alpha key times are merged and sorted; a time shared by both keys is added
		// twice but only produces one split, because the loop needs the key to lie strictly above
		// the previous split.
		_gradientParams.Clear();
		for (int i = 0; i < _Gradient.colorKeys.Length; i++)
		{
			_gradientParams.Add(_Gradient.colorKeys[i].time);
		}
		for (int j = 0; j < _Gradient.alphaKeys.Length; j++)
		{
			_gradientParams.Add(_Gradient.alphaKeys[j].time);
		}
		_gradientParams.Sort();
		List<UIVertex> list = ListPool<UIVertex>.Get();
		vh.GetUIVertexStream(list);
		int count = list.Count;
		// Bounds of the whole mesh, so a gradient time of 0 maps to the lowest vertex and 1 to the
		// highest, across every quad.
		_min = Vector3.one * float.MaxValue;
		_max = Vector3.one * float.MinValue;
		for (int k = 0; k < list.Count; k++)
		{
			_min = Vector3.Min(_min, list[k].position);
			_max = Vector3.Max(_max, list[k].position);
		}
		// The stream holds six vertices per quad, two triangles. Only the original quads are
		// walked because count was taken before ProcessQuad appends new bands.
		for (int l = 0; l < count; l += 6)
		{
			ProcessQuad(list, l);
		}
		vh.Clear();
		vh.AddUIVertexTriangleStream(list);
		ListPool<UIVertex>.Release(list);
	}

	/// <summary>
	/// Vertices index and index+1 are read as one vertical edge and index+4 and index+2 as the
	/// other. Example: with a quad from y 0 to 100 and a key at 0.5, the split sits at position 0.5
	/// and two bands result.
	/// </summary>
	private void ProcessQuad(List<UIVertex> verts, int index)
	{
		UIVertex uIVertex = verts[index + 1];
		UIVertex uIVertex2 = verts[index];
		UIVertex uIVertex3 = verts[index + 2];
		UIVertex uIVertex4 = verts[index + 4];
		Vector3 position = verts[index + 1].position;
		Vector3 position2 = verts[index].position;
		Vector3 position3 = verts[index + 2].position;
		Vector3 position4 = verts[index + 4].position;
		VertLerpParms vertLerpParms = new VertLerpParms
		{
			_Position = 0f,
			_Colour = Mathf.InverseLerp(_min.y, _max.y, position2.y)
		};
		VertLerpParms vertLerpParms2 = new VertLerpParms
		{
			_Position = 1f,
			_Colour = Mathf.InverseLerp(_min.y, _max.y, position.y)
		};
		VertLerpParms item = vertLerpParms;
		List<VertLerpParms> list = ListPool<VertLerpParms>.Get();
		list.Add(vertLerpParms);
		for (int i = 0; i < _gradientParams.Count; i++)
		{
			// Only keys strictly between the bottom and top colour values split the quad. A quad
			// whose top lies below its bottom gets no splits.
			if (item._Colour < _gradientParams[i] && vertLerpParms2._Colour > _gradientParams[i])
			{
				item._Colour = _gradientParams[i];
				item._Position = Mathf.InverseLerp(vertLerpParms._Colour, vertLerpParms2._Colour, _gradientParams[i]);
				list.Add(item);
			}
		}
		list.Add(vertLerpParms2);
		// Bands are built from the top down. Every band above the first is appended as six new
		// vertices; the lowest band overwrites the quad's original six in place.
		for (int num = list.Count - 1; num >= 1; num--)
		{
			if (num > 1)
			{
				UIVertex vertex = uIVertex2.Lerp(uIVertex, list[num - 1]._Position);
				vertex.color = _Gradient.Evaluate(list[num - 1]._Colour);
				UIVertex vertex2 = uIVertex2.Lerp(uIVertex, list[num]._Position);
				vertex2.color = _Gradient.Evaluate(list[num]._Colour);
				UIVertex vertex3 = uIVertex4.Lerp(uIVertex3, list[num - 1]._Position);
				vertex3.color = _Gradient.Evaluate(list[num - 1]._Colour);
				UIVertex vertex4 = uIVertex4.Lerp(uIVertex3, list[num]._Position);
				vertex4.color = _Gradient.Evaluate(list[num]._Colour);
				verts.Add(vertex);
				verts.Add(vertex2);
				verts.Add(vertex4);
				verts.Add(vertex4);
				verts.Add(vertex3);
				verts.Add(vertex);
				continue;
			}
			// This reassigns the local corners, which is safe only because this is the final pass.
			uIVertex = uIVertex2.Lerp(uIVertex, list[num]._Position);
			uIVertex3 = uIVertex4.Lerp(uIVertex3, list[num]._Position);
			uIVertex.color = _Gradient.Evaluate(list[num]._Colour);
			uIVertex3.color = _Gradient.Evaluate(list[num]._Colour);
			uIVertex2.color = _Gradient.Evaluate(list[num - 1]._Colour);
			uIVertex4.color = _Gradient.Evaluate(list[num - 1]._Colour);
			verts[index + 1] = uIVertex;
			verts[index + 5] = (verts[index] = uIVertex2);
			verts[index + 3] = (verts[index + 2] = uIVertex3);
			verts[index + 4] = uIVertex4;
		}
		ListPool<VertLerpParms>.Release(list);
	}
}
