// Stand-in for Unity's UNET ids (UnityEngine.Networking.Types): the relay ids, always Invalid on this machine.
namespace UnityEngine.Networking.Types
{
	public enum NetworkID : ulong { Invalid = ulong.MaxValue }

	public enum NodeID : ushort { Invalid = 0 }
}
