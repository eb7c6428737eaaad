// Stand-in for Unity's legacy Network and NetworkPlayer (UnityEngine): this machine's IPv4 address.
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace UnityEngine
{
	public struct NetworkPlayer
	{
		public string ipAddress
		{
			get
			{
				foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
				{
					if (ni.OperationalStatus == OperationalStatus.Down || ni.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
					foreach (UnicastIPAddressInformation a in ni.GetIPProperties().UnicastAddresses)
						if (a.Address.AddressFamily == AddressFamily.InterNetwork) return a.Address.ToString();
				}
				return "127.0.0.1";
			}
		}
	}

	public static class Network
	{
		public static NetworkPlayer player => new NetworkPlayer();
	}
}
