/*
 * Builds a single skid trail as a run of quads inside vertex, colour and triangle arrays owned by
 * TyreTracks, then ages, fades and removes it. Init must supply the tracks before any other call.
 * StartSkid lays a first quad and records where the trail begins. Each ContinueSkid either adds a
 * new quad or skips the step when the wheel has barely moved. EndSkid closes the trail. After
 * that, Update counts the trail's age; past tracks.maxskidage it lowers alpha over
 * tracks.fadetime, then Clear zeroes the trail's vertices and triangles and marks it UNUSED.
 */
using UnityEngine;

public class SkidMark {
	
	public enum eSkidState
	{
		STARTED,
		CONTINUED,
		FINISHED,
		UNUSED
	}
	
	private TyreTracks tracks;
	
	/// <summary>
	/// startvert and endvert bound this trail's slice of the shared vertex array. endvert may be
	/// lower than startvert when the slice wraps past the end of the array.
	/// </summary>
	public int startvert;
	
	private int starttri;
	
	public int endvert;
	
	private int endtri;
	
	private float skidage;
	
	private Color colour;
	
	private float trackAlphaStrong = 1f;
	
	private Color alpha;
	
	/// <summary>
	/// These count skipped and accepted ContinueSkid steps; EndSkid resets both to 0.
	/// </summary>
	private int skidnotris;
	private int skidtris;
	
	private eSkidState state;
	
	public void Start()
	{
		skidage = 0f;
		
		colour = Color.black;
		
		trackAlphaStrong = 1f;
		
		alpha = colour;
		alpha.a = 0f;
	}
	
	public void Update() {
		
		if ( state == eSkidState.UNUSED )
			return;
		
		skidage += Time.deltaTime;
		
		// x is the fraction of fadetime passed beyond maxskidage. Example: maxskidage 5, fadetime
		// 2 and skidage 6 give x = 0.5; once x reaches 1 the trail is cleared.
		if ( skidage > tracks.maxskidage )
		{
			float x = (skidage - tracks.maxskidage) / tracks.fadetime;
			
			if ( x < 1f )
			{
				FadeOut(x);
			}
			else
				Clear();
		}
		
	}
	
	public void FadeOut( float proportion )
	{
		
		int nverts = 0;
		// This counts vertices with wraparound. Example: NUM_VERTS 100, start 90 and end 10 give
		// 100 - 80 = 20.
		if ( endvert >= startvert )
		{
			
			nverts = endvert - startvert;
			
		}
		else
		{
			nverts = tracks.NUM_VERTS - ( startvert-endvert );
		}
		
		int count = 0;
		
		int vert = startvert;
		
		Color targetcolour = colour;
		
		float newalpha = 0f;
		
		for ( int i = 0; i < nverts; i++ )
		{
			// The first two and last two vertices of the slice are skipped and keep whatever alpha
			// they already have.
			if ( i > 1 && i < nverts - 2  )
			{
				
				targetcolour = tracks.colours[vert];
				newalpha = trackAlphaStrong * ( 1f - proportion );
				
				// Alpha is only ever lowered here. With proportion 0.5 every vertex is capped at
				// 0.5, and vertices that are already fainter stay as they are.
				if ( targetcolour.a > newalpha )
					targetcolour.a = newalpha;
				
				tracks.colours[vert] = targetcolour;
				
				count++;
			}
			
			vert++;
			if ( vert >= tracks.NUM_VERTS )
				vert = 0;
				
			
		}
		
		tracks.Set();
		
	}
	
	public void Reset()
	{
		state = eSkidState.UNUSED;
	}
	
	public void Init( TyreTracks zTracks )
	{
		tracks = zTracks;
	}
	
	/// <summary>
	/// The first edge gets zero alpha so the trail fades in; StartQuad then writes the first quad.
	/// </summary>
	public void StartSkid()
	{
		
		startvert = tracks.vertindex;
		endvert = startvert;
		
		starttri = tracks.triindex;
		endtri = starttri;
		
		tracks.colours[ tracks.Vert( 0 ) ] = alpha;
		tracks.colours[ tracks.Vert( 1 ) ] = alpha;
		
		StartQuad();
		
		tracks.Set();
		
		skidage = 0f;
		
		state = eSkidState.STARTED;
	}
	
	public void EndSkid()
	{
		
		EndQuad();
		
		// If any quad was accepted, the open quad is ended at the wheel, its far edge is made
		// transparent, and Up(4, 6) moves past it. Otherwise vertices 2 and 3 collapse onto vertex
		// 0, which makes both triangles zero-area, and Up is not called.
		if ( state == eSkidState.CONTINUED )
		{
			tracks.Set();
			
			tracks.colours[ tracks.Vert( 2 ) ] = alpha;
			tracks.colours[ tracks.Vert( 3 ) ] = alpha;
			
			tracks.Up( 4, 6 );
		}
		else
		{
			tracks.vertices[ tracks.Vert( 2 ) ] = tracks.vertices[ tracks.Vert( 0 ) ];
			tracks.vertices[ tracks.Vert( 3 ) ] = tracks.vertices[ tracks.Vert( 0 ) ];
			
			tracks.colours[ tracks.Vert( 2 ) ] = alpha;
			tracks.colours[ tracks.Vert( 3 ) ] = alpha;
			
		}
		
		endvert = tracks.vertindex;
		endtri = tracks.triindex;
		
		state = eSkidState.FINISHED;
		
		skidnotris = 0;
		skidtris = 0;
		
	}
	
	public eSkidState GetState()
	{
		return state;
	}
	
	public void ContinueSkid()
	{
		
		Vector3 pos = tracks.wheel.GetGroundContactPos();
		
		Vector3 tl = tracks.wheel.GetWheelRight() * tracks.width;
		// The dot products below are not normalised, so the 0.9 threshold depends on tracks.width
		// and on how far the edges moved.
		Vector3 updir = Vector3.Cross(Vector3.up, tl );
		
		Vector3 h = Vector3.up * tracks.height;
		
		tracks.vertices[ tracks.Vert( 2 ) ] = pos + tl + h;
		tracks.vertices[ tracks.Vert( 3 ) ] = pos - tl + h;
		
		
		endvert = tracks.Vert( 4 );
		endtri = tracks.Tri( 6 );
		
		Vector3 a = tracks.vertices[ tracks.Vert( 0 ) ];
		Vector3 b = tracks.vertices[ tracks.Vert( 1 ) ];
		Vector3 c = tracks.vertices[ tracks.Vert( 2 ) ];
		Vector3 d = tracks.vertices[ tracks.Vert( 3 ) ];
		
		Vector3 ad = d - a;
		Vector3 bc = c - b;
		
		bool itsnopoints = false;
		
		
		float dota = Mathf.Abs ( Vector3.Dot( ad, updir ) );
		float dotb = Mathf.Abs ( Vector3.Dot( bc, updir ) );
		
		// A step is skipped when either side moved less than vertspacing or turned too sharply
		// against updir. In that case only SetNoTris runs and state stays unchanged.
		if ( ad.magnitude < tracks.vertspacing || bc.magnitude < tracks.vertspacing )
		{
			itsnopoints = true;
		}
		
		if ( dota >  0.9f || dotb >  0.9f ) 
		{			
			itsnopoints = true;
		}
		
		if ( itsnopoints )
		{
			skidnotris++;
			tracks.SetNoTris();
			return;
		}
		
		skidtris++;
		
		state = eSkidState.CONTINUED;
		
		// For an accepted step, EndQuad fixes the far edge at the wheel and Up(2, 6) advances two
		// vertices and six triangle indices. StartQuad then writes the next quad starting at that
		// same edge position.
		EndQuad();
		
		tracks.Up( 2, 6 );
		
		endvert = tracks.vertindex;
		endtri = tracks.triindex;
		
		StartQuad();
		
		tracks.Set();
		
	}
	
	private void StartQuad()
	{		
		tracks.ClearVert();
		
		Color wheelalpha = colour;
		// Alpha falls as slip rises; for example, slip 0.25 gives alpha 0.75.
		wheelalpha.a = trackAlphaStrong * ( 1f - tracks.slip );
		
		Vector3 pos = tracks.wheel.GetGroundContactPos();
		
		Vector3 tl = tracks.wheel.GetWheelRight() * tracks.width;
		
		Vector3 h = Vector3.up * tracks.height;
		
		tracks.vertices[ tracks.Vert( 0 ) ] = pos + tl + h;
		tracks.vertices[ tracks.Vert( 1 ) ] = pos - tl + h;
		
		tracks.vertices[ tracks.Vert( 2 ) ] = pos + tl + h;
		tracks.colours[ tracks.Vert( 2 ) ] = wheelalpha;
		
		tracks.vertices[ tracks.Vert( 3 ) ] = pos - tl + h;
		tracks.colours[ tracks.Vert( 3 ) ] = wheelalpha;
		
		// The quad is drawn as two triangles, (0,1,2) and (1,3,2).
		tracks.tris[ tracks.Tri( 0 ) ] = tracks.Vert( 0 );
		tracks.tris[ tracks.Tri( 1 ) ] = tracks.Vert( 1 );
		tracks.tris[ tracks.Tri( 2 ) ] = tracks.Vert( 2 );
		
		tracks.tris[ tracks.Tri( 3 ) ] = tracks.Vert( 1 );
		tracks.tris[ tracks.Tri( 4 ) ] = tracks.Vert( 3 );
		tracks.tris[ tracks.Tri( 5 ) ] = tracks.Vert( 2 );
		
		endvert = tracks.Vert( 4 );
		endtri = tracks.Tri( 6);
		
	}
	
	private void EndQuad()
	{
		tracks.ClearVert();
		
		Vector3 pos = tracks.wheel.GetGroundContactPos();
		Vector3 tl = tracks.wheel.GetWheelRight() * tracks.width;
		Vector3 h = Vector3.up * tracks.height;

		Color wheelalpha = colour;
		wheelalpha.a = trackAlphaStrong * ( 1f - tracks.slip );
		
		tracks.vertices[ tracks.Vert( 2 ) ] = pos + tl + h ;
		tracks.colours[ tracks.Vert( 2 ) ] = wheelalpha;
		tracks.vertices[ tracks.Vert( 3 ) ] = pos - tl + h ;
		tracks.colours[ tracks.Vert( 3 ) ] = wheelalpha;
		
	}
	
	/// <summary>
	/// Both ends count as inside. In the wrapped case with start 90 and end 10, vertices 95 and 5
	/// are inside but 50 is not.
	/// </summary>
	public bool Contains( int zvert )
	{
		if ( endvert >= startvert )
		{
			if ( endvert >= zvert && zvert >= startvert )
				return true;
			return false;
		}
		else
		{
			if ( endvert >= zvert || zvert >= startvert )
				return true;
			return false;
		}
	}
	
	/// <summary>
	/// Every vertex in the slice is moved to the origin and every triangle index is set to 0, so
	/// the trail draws nothing. All four bounds are then reset to 0.
	/// </summary>
	public void Clear()
	{
		int nverts = 0;
		if ( endvert >= startvert )
		{
			
			nverts = endvert - startvert;
			
		}
		else
		{
			nverts = tracks.NUM_VERTS - ( startvert-endvert );
		}
		
		int vert = startvert;
		
		
		for ( int i = 0; i < nverts; i++ )
		{
			tracks.vertices[ vert ] = Vector3.zero;
			
			vert++;
			if ( vert >= tracks.NUM_VERTS )
				vert = 0;
		}
		
		int ntris = 0;
		if (endtri >= starttri) 
		{
			ntris = endtri - starttri;
		}
		else
		{
			ntris = tracks.NUM_TRIS - ( starttri - endtri );
		}
		
		vert = starttri;
		for ( int i = 0; i < ntris; i++ )
		{
			tracks.tris[vert] = 0;
			vert++;
			if ( vert >= tracks.NUM_TRIS )
				vert = 0;
		}
		
		startvert = 0;
		endvert = 0;
		starttri = 0;
		endtri = 0;
		
		state = eSkidState.UNUSED;
	}
}
