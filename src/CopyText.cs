/*
 * Copies _From's text into _To every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class CopyText : MonoBehaviour
{
	public Text		_From;
	public Text		_To;

	void Update()
	{
		_To.text	= _From.text;
	}
}
