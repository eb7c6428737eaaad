/*
 * Animates a mesh as waves: each frame every vertex is rebuilt from its cached rest position and
 * lifted in Y by two summed sine waves, then bounds, and optionally normals, are recomputed.
 */
using UnityEngine;

public class WaveMesh_Alt : MonoBehaviour
{
	public float scale01 = 1f;

	public float speed01 = 1f;

	public float scale02 = 1f;

	public float speed02 = 1f;

	public bool hasMeshcolours;

	public Vector2 directionMultiplier01;

	public Vector2 directionMultiplier02;

	public bool recalculateNormals;

	private Color[] vertColour;

	private Vector3[] baseVertices;

	private float tempScale01;

	private float tempScale02;

	private Mesh mesh;

	private Vector3[] vertices;

	private void Start()
	{
		this.mesh = base.GetComponent<MeshFilter>().mesh;
		// With this set the mesh needs one colour per vertex, since Update indexes colours by
		// vertex.
		if (this.hasMeshcolours)
		{
			this.vertColour = this.mesh.colors;
		}
		if (this.baseVertices == null)
		{
			this.baseVertices = this.mesh.vertices;
		}
		this.vertices = new Vector3[this.baseVertices.Length];
	}

	private void Update()
	{
		for (int i = 0; i < this.vertices.Length; i++)
		{
			Vector3 vertex = this.baseVertices[i];
			if (this.hasMeshcolours)
			{
				// Red scales both amplitudes, so a vertex with red 0 stays still.
				this.tempScale01 = this.vertColour[i].r * this.scale01;
				this.tempScale02 = this.vertColour[i].r * this.scale02;
			}
			else
			{
				this.tempScale01 = this.scale01;
				this.tempScale02 = this.scale02;
			}
			// The phase shifts with position: with speed 1, multiplier (1,0) and vertex (0.5,0,0)
			// at time 0, wave01 is scale01 times sin(0.5), about 0.48.
			float wave01 = this.tempScale01 * Mathf.Sin(Time.time * this.speed01 + (this.baseVertices[i].x * this.directionMultiplier01.x + this.baseVertices[i].y + this.baseVertices[i].z * this.directionMultiplier01.y));
			float wave02 = this.tempScale02 * Mathf.Sin(Time.time * this.speed02 + (this.baseVertices[i].x * this.directionMultiplier02.x + this.baseVertices[i].y + this.baseVertices[i].z * this.directionMultiplier02.y));
			vertex.y += wave01 + wave02;
			this.vertices[i] = vertex;
		}
		this.mesh.vertices = this.vertices;
		if (this.recalculateNormals)
		{
			this.mesh.RecalculateNormals();
		}
		this.mesh.RecalculateBounds();
	}
}
