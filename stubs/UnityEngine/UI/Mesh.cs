// Stand-in for Unity's UI mesh building (UnityEngine.UI): UIVertex, VertexHelper (vertices and indices kept in lists), BaseMeshEffect.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public struct UIVertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Color32 color;
		public Vector2 uv0;
		public Vector2 uv1;
		public Vector4 tangent;
	}
}

namespace UnityEngine.UI
{
	public class VertexHelper
	{
		readonly List<UIVertex> _verts = new List<UIVertex>();
		readonly List<int> _indices = new List<int>();

		public void Clear()
		{
			_verts.Clear();
			_indices.Clear();
		}

		public void AddTriangle(int idx0, int idx1, int idx2)
		{
			_indices.Add(idx0);
			_indices.Add(idx1);
			_indices.Add(idx2);
		}

		// Every three vertices of the stream make one triangle.
		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			int start = _verts.Count;
			_verts.AddRange(verts);
			for (int i = 0; i + 2 < verts.Count; i += 3) AddTriangle(start + i, start + i + 1, start + i + 2);
		}

		// One vertex per index, three per triangle.
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (int i in _indices) stream.Add(_verts[i]);
		}
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public abstract void ModifyMesh(VertexHelper vh);
	}
}
