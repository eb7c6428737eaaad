/*
 * Moves and fades a shadow mesh that has one vertex per car wheel, driven by the car's per-wheel
 * ground flags. Start sizes the per-wheel state, timer, alpha and colour arrays to
 * CarController2D.NUM_WHEELS and takes a copy of the mesh vertices, so it must run before Update.
 * Each Update then runs UpdateWheel for every wheel, which sets that wheel's vertex height and
 * steps its fade. Vertices are written back to the mesh every frame; colours are written back only
 * when some wheel's alpha changed.
 */
using UnityEngine;

public class DropShadow : MonoBehaviour {
	
	public GameObject carObject;
	private CarController2D car;
	
	public enum eShadowState
	{
		ON_GROUND,
		IN_AIR
	}
	
	public float groundalpha = 1f;
	public float airalpha;
	public float fadetime = 0.2f;
	public float offground = 0.1f;
	
	/// <summary>
	/// UpdateFade sets this when any alpha changes, and Update clears it at the start of each
	/// frame, so the colour array is uploaded only on frames that changed it.
	/// </summary>
	private bool dirty;
	
	private Mesh mesh;
	
	private Color[] colours;
	
	private Vector3[] vertices;
	
	private eShadowState[] states;
	private float[] times;
	private float[] alphas;
	
	public float scaleme = 2f;
	
	void Start () {
		car = carObject.GetComponent<CarController2D>();
		
		states = new eShadowState[CarController2D.NUM_WHEELS];
		times = new float[CarController2D.NUM_WHEELS];
		alphas = new float[CarController2D.NUM_WHEELS];
		
		colours = new Color[CarController2D.NUM_WHEELS];
		
		for ( int i = 0; i < CarController2D.NUM_WHEELS; i++ )
		{
			alphas[i] = groundalpha;
			times[i] = 0f;
			states[i] = eShadowState.ON_GROUND;
			colours[i] = Color.white;
		}
		
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		
		mesh = meshFilter.mesh;
		mesh.colors = colours;
		vertices = mesh.vertices;
		
	}
	
	void Update () {
		
		dirty = false;
		
		for ( int i = 0; i < CarController2D.NUM_WHEELS; i++ )
		{
			UpdateWheel(i);
		}
		
		if ( dirty )
			mesh.colors = colours;
		
		mesh.vertices = vertices;
		
	}
	
	/// <summary>
	/// The vertex position is updated on every call. The timer grows only while the state stays the
	/// same. On a state change the timer is reset to 0 and no fade step runs that frame, so the
	/// fade starts again from its beginning on the next frame. Example: a wheel leaves the ground,
	/// so the state becomes IN_AIR with time 0; on the next frame t = deltaTime and the fade starts
	/// toward airalpha.
	/// </summary>
	private void UpdateWheel(int index)
	{
		eShadowState lastframestate = states[index];
		float t = times[index];
		bool onground = car.groundstates[index];
		eShadowState state;
		if ( onground )
			state = eShadowState.ON_GROUND;
		else
			state = eShadowState.IN_AIR;
			
		UpdatePosition(index);
		
		if ( lastframestate == state )
		{
			t += Time.deltaTime;
			times[index] = t;
			states[index] = state;
			UpdateFade(index);
			return;
		}
		
		states[index] = state;
		times[index] = 0f;
		
	}
	
	/// <summary>
	/// Only the vertex's y changes, and x and z keep their mesh values. The wheel's world position
	/// is converted into this object's local space, multiplied by scaleme, then lifted by
	/// offground.
	/// </summary>
	private void UpdatePosition(int index)
	{
		Vector3 wheelpos = car.WheelPos(index);
		
		wheelpos = transform.InverseTransformPoint(wheelpos);
		
		wheelpos *= scaleme;
		
		Vector3 v = vertices[index];
		
		v.y = wheelpos.y + offground;
		
		vertices[index] = v;
	}
	
	private void UpdateFade(int index)
	{
		// p is the fraction of fadetime that has passed, capped at 1. Example: fadetime 0.2 and t
		// 0.05 give p 0.25, so a grounded wheel gets Lerp(airalpha, groundalpha, 0.25).
		float p = times[index] / fadetime;
		if ( p > 1f) 
			p = 1f;
			
			
		float r = 0f;
		switch( states[index] )
		{
		case eShadowState.ON_GROUND:
			// These early returns stop the fade once alpha has reached its target, so dirty stays
			// false and no colour is rewritten.
			if ( alphas[index] >= groundalpha )
				return;
			r = Mathf.Lerp(airalpha, groundalpha, p);
			break;
		case eShadowState.IN_AIR:
			if ( alphas[index] <= airalpha )
				return;
			r = Mathf.Lerp(groundalpha, airalpha, p);
			break;
			
		}
		
		alphas[index] = r;
		
		Color c = colours[index];
		c.a = r;
		colours[index] = c;
		
		dirty = true;
	}
	
}
