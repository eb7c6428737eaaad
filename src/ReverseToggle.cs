/*
 * Keeps a UI Toggle in step with the reverse-direction setting.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReverseToggle : MonoBehaviour
{
	private Toggle _toggle;

	private void Awake()
	{
		_toggle = GetComponent<Toggle>();
		_toggle.isOn = EventConfig._Reverse;
		// Fires the listeners already attached so they see the stored value. TrackScreen's
		// listener is added afterwards, so this call does not reach ToggleReverse.
		_toggle.onValueChanged.Invoke(_toggle.isOn);
		_toggle.onValueChanged.AddListener(TrackScreen.Instance.ToggleReverse);
	}
}
