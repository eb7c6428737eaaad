/*
 * Writes the local IP address from Unity's legacy Network API into a Text label every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class ShowIPAddress : MonoBehaviour
{
	Text _label;

	private void Awake()
	{
		_label = GetComponent<Text>();
	}

	private void Update()
	{
		_label.text = Network.player.ipAddress;
	}
}
