// Stand-in for Easy WiFi Controller (EasyWiFi.Core, ServerControls, ServerBackchannels): the button state, player numbers and server components the cars carry.
using UnityEngine;

namespace EasyWiFi.Core
{
	public class ButtonControllerType
	{
		public bool BUTTON_STATE_IS_PRESSED;
	}

	public static class EasyWiFiConstants
	{
		public enum PLAYER_NUMBER { Player1, Player2, Player3, Player4, Player5, Player6, Player7, Player8 }
	}
}

namespace EasyWiFi.ServerControls
{
	public class CustomButtonServerController : MonoBehaviour
	{
		public EasyWiFi.Core.EasyWiFiConstants.PLAYER_NUMBER player;

		public void Refresh() { }
	}
}

namespace EasyWiFi.ServerBackchannels
{
	public class FloatServerBackchannel : MonoBehaviour
	{
	}
}
