/*
 * Shows exactly one of two objects, to display an on or off state.
 */
using UnityEngine;

public class ToggleGroup : MonoBehaviour
{
	public GameObject _ToggleON;

	public GameObject _ToggleOFF;

	public void SetToggleState(bool value)
	{
		_ToggleON.gameObject.SetActive(value);
		_ToggleOFF.gameObject.SetActive(!value);
	}
}
