/*
 * Draws skid marks for one wheel as a single mesh whose vertex, colour and triangle arrays act as
 * ring buffers shared by NUM_SKIDMARKS SkidMark segments. Update turns the wheel's drift flag into
 * start, continue and finish calls on the current segment, then updates every segment. Segments
 * write through Vert, Tri and Up, which wrap indices around the arrays, and push the data to the
 * mesh with Set. In low-quality mode the component disables itself before anything is allocated.
 */
using UnityEngine;

public class TyreTracks : MonoBehaviour {

	[HideInInspector]
	public Wheel2D wheel;

	[HideInInspector]
	public int NUM_SKIDMARKS = 8;

	public float vertspacing = 0.5f;
	public float width = 0.15f;
	public float height = 0.02f;
	public int NUM_VERTS = 50;
	Mesh mesh;
	int flipFlop;
	MeshRenderer meshrenderer;
	GameObject meshObject;
	SkidMark[] skids;
	int skidIndex;

	[HideInInspector]
	public int vertindex;
	[HideInInspector]
	public int triindex;

	[HideInInspector]
	public int NUM_TRIS;
	[HideInInspector]
	public Vector3[] vertices;
	[HideInInspector]
	public Color[] colours;
	[HideInInspector]
	public int[] tris;

	bool drift;

	public Material mat;
	[HideInInspector]
	public float trackAlphaWeak;
	public float maxskidage;
	public float fadetime;
	[HideInInspector]
	public float slip;

	public int frame;

	enum eDriftState {
		NOT_DRIFTING,
		DRIFTING
	};
	eDriftState state;

	Mesh[] meshDoubleBuffer = new Mesh[2];

	void Start () {
		if (QualityManager.Instance.LowQualityEnabled) {
			enabled = false;
			return;
		}
		wheel =gameObject.GetComponent<Wheel2D>();

		// Each vertex gets three triangle indices, so 50 vertices give 150 indices.
		NUM_TRIS = NUM_VERTS * 3;
		vertices = new Vector3[ NUM_VERTS ];
		colours = new Color[ NUM_VERTS ];
		tris = new int[ NUM_TRIS ];

		meshObject = new GameObject();
		meshObject.name = gameObject.name + "_tyretracks";
		meshDoubleBuffer[0] = new Mesh();
		meshDoubleBuffer[1] = new Mesh();
		mesh = meshDoubleBuffer[0];
		meshObject.AddComponent<MeshRenderer>();
		meshrenderer = meshObject.GetComponent<MeshRenderer>();
		meshObject.AddComponent<MeshFilter>();
		var filter = meshObject.GetComponent<MeshFilter>();
		filter.mesh = mesh;
		meshrenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		meshrenderer.receiveShadows = false;
		ResetMesh();
		meshrenderer.material = mat;

		var bbtest = GameObject.FindObjectOfType(typeof(BoundingBox)) as BoundingBox;
		Bounds box;
		if (bbtest != null) {
			// The BoundingBox object's position and scale become the mesh bounds; without one, a
			// 100-unit cube at the origin is used.
			box = new Bounds( bbtest.transform.position, bbtest.transform.localScale );
		} else {
			box = new Bounds( Vector3.zero, Vector3.one * 100.0f );
		}
		mesh.bounds = box;


		InitSkids();
	}

	public void ResetMesh ()
	{
		// Returns early when the component is disabled or before Start has built the mesh, since
		// the arrays are unallocated then.
		if (!enabled)
			return;
		if (mesh == null)
			return;

		for (int i = 0; i < NUM_VERTS; i++) {
			vertices[i] = Vector3.zero;
			colours[i] = Color.black;
		}
		// All-zero indices make every triangle degenerate, so nothing is drawn until segments
		// write real indices.
		for (int i = 0; i < tris.Length; i++) {
			tris[i] = 0;
		}
		Set ();
	}

	void InitSkids()
	{
		skids = new SkidMark[NUM_SKIDMARKS];
		for (int i = 0; i < NUM_SKIDMARKS; i++) {
			skids[i] = new SkidMark();
		}
		for (int i = 0; i < NUM_SKIDMARKS; i++) {
			skids[i].Init( this );
		}
	}

	void Update () {

		drift = wheel.InDrift();
		slip = wheel.Slip();
		// A wheel off the ground counts as not drifting, so leaving the ground finishes the
		// current segment.
		if (!wheel.OnGround()) {
			drift = false;
		}
		switch (state) {
			case eDriftState.NOT_DRIFTING:
				if (drift) {
					StartDrift();
					state = eDriftState.DRIFTING;
				}
				break;		
			case eDriftState.DRIFTING:
				if (!drift) {
					FinishDrift();
					state = eDriftState.NOT_DRIFTING;
				} else {
					ContinueDrift();
				}
				break;
		}

		for (int i = 0; i < NUM_SKIDMARKS; i++) {
			skids[i].Update();
		}
	}

	SkidMark Skid()
	{
		return skids[skidIndex];
	}

	void StartDrift()
	{
		Skid().Clear();
		Skid().StartSkid();
	}

	void FinishDrift()
	{
		// Only a segment that reached CONTINUED moves the index on; otherwise the next drift
		// clears and reuses the same segment.
		bool continued = Skid().GetState() == SkidMark.eSkidState.CONTINUED;
		Skid().EndSkid();

		if (continued) {
			NewSkidIndex();
		}
	}

	void NewSkidIndex()
	{
		skidIndex++;
		// With 8 segments, index 7 advances to 8 and wraps to 0.
		if (skidIndex >= skids.Length) {
			skidIndex = 0;
		}
	}

	void ContinueDrift()
	{
		Skid().ContinueSkid();
	}

	public void Set() {
		// Vertices are assigned before triangles because Unity rejects triangle indices beyond the
		// mesh's current vertex count, which is zero on the first call from ResetMesh.
		SetNoTris();
		SetTris();
	}

	public void SetTris() {
		mesh.triangles = tris;
		mesh.colors = colours;
	}

	public void SetNoTris() {
		mesh.vertices = vertices;
	}

	public void Up (int zverts, int ztris) {
		vertindex += zverts;
		triindex += ztris;

		// A single subtraction wraps the cursor, so each step must be smaller than the array; with
		// 50 vertices, index 48 plus 4 becomes 2.
		if (vertindex >= vertices.Length) {
			vertindex = vertindex - vertices.Length;
		}
		if (triindex >= tris.Length) {
			triindex = triindex - tris.Length;
		}
	}

	/// <summary>
	/// Returns the slot zoffset past the write cursor, wrapped once, so offsets must be
	/// non-negative and below the array length.
	/// </summary>
	public int Vert( int zoffset ) {
		int idx = vertindex + zoffset;
		if (idx >= vertices.Length) {
			idx -= vertices.Length;
		}
		return idx;
	}

	public int Tri( int zoffset ) {
		int idx = triindex + zoffset;
		if (idx >= tris.Length) {
			idx -= tris.Length;
		}
		return idx;
	}

	public void ClearVert()
	{
		// Checks the slot five vertices ahead of the write cursor and clears only the first
		// segment that Contains reports for it.
		int v = vertindex + 5;

		if (v >= vertices.Length) {
			v -= vertices.Length;
		}
		for (int i = 0; i < skids.Length; i++) {
			if (skids[i].Contains(v)) {
				skids[i].Clear();
				return;
			}
		}
	}

}
