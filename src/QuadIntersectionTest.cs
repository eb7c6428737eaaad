using UnityEngine;

[ExecuteInEditMode]
public class QuadIntersectionTest : MonoBehaviour {

	public Transform v0;
	public Transform v1;
	public Transform v2;
	public Transform v3;

	public Transform point;

	public float uOut;
	public float vOut;


	
	void Start(){

	}

	void Update () {
		QuadIntersection(v0.position,v1.position,v2.position,v3.position,point.position,out uOut,out vOut);
	}

	/// <summary>
	/// Inverts p = lerp(lerp(a,b,u), lerp(d,c,u), v) on the XZ plane; y is ignored.
	/// </summary>
	void QuadIntersection(Vector3 a, Vector3 b, Vector3 c, Vector3 d, Vector3 p, out float u, out float v){

		float ea = (a.z-p.z)*(d.x-p.x)-(a.x-p.x)*(d.z-p.z);
		float eb = (a.z-p.z)*(c.x-d.x)+(b.z-a.z)*(d.x-p.x)-(a.x-p.x)*(c.z-d.z)-(b.x-a.x)*(d.z-p.z);
		float ec = (b.z-a.z)*(c.x-d.x)-(b.x-a.x)*(c.z-d.z);

		float uA = eb*eb-4.0f*ec*ea;

		// Takes the minus-sign root of ec*u*u + eb*u + ea = 0, in its conjugate form, so that
		// parallel opposite edges (ec zero, as in any rectangle) give the linear root -ea/eb.
		u = (2.0f*ea)/(-eb + Mathf.Sqrt(uA));

		float x1 = a.x + (b.x-a.x)*u;
		float x2 = d.x + (c.x-d.x)*u;

		float x3 = p.x;

		float z1 = a.z + (b.z-a.z)*u;
		float z2 = d.z + (c.z-d.z)*u;

		// Measured along the axis on which the two edge points lie further apart, so edge points
		// that share x (an axis-aligned quad) divide by their z gap instead.
		if (Mathf.Abs(x2-x1) >= Mathf.Abs(z2-z1))
		{
			v = (x3-x1)/(x2-x1);
		}
		else
		{
			v = (p.z-z1)/(z2-z1);
		}

	}

}
