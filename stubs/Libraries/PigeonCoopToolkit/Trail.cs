// Stand-in for PigeonCoopToolkit.Effects.Trails.Trail (Pigeon Coop Better Trails): a trail component that keeps its emit state.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
	public class Trail : MonoBehaviour
	{
		public bool Emit;
	}
}
