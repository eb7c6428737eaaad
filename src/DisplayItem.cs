/*
 * Abstract base for UI display components that looks up sibling Text, Timeline, Image, RawImage
 * and Graphic components on first access and caches them. Unity's overloaded null check means a
 * missing or destroyed component is searched for again on the next access.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class DisplayItem : MonoBehaviour
{
	private			Text _textWidget			= null;
	private			string _formatString		= null;
	private			Timeline _timeline			= null;
	private			Image _imageWidget			= null;
	private			RawImage _rawImageWidget	= null;
	private			Graphic _graphic			= null;

	/// <summary>
	/// Captures the Text content on its first read and keeps it as the template, so later writes to
	/// the text leave it unchanged.
	/// </summary>
	protected string FormatString
	{
		get
		{
			if (_formatString == null)
			{
				_formatString	= TextWidget.text;
			}
			return _formatString;
		}
	}
	
	protected Text TextWidget
	{
		get
		{
			if (!_textWidget)
			{
				_textWidget	= GetComponent<Text>();
			}
			return _textWidget;
		}
	}

	protected Timeline Timeline
	{
		get
		{
			if (!_timeline)
			{
				_timeline	= GetComponent<Timeline>();
			}
			return _timeline;
		}
	}

	protected Image ImageWidget
	{
		get
		{
			if (!_imageWidget)
			{
				_imageWidget	= GetComponent<Image>();
			}
			return _imageWidget;
		}
	}

	protected RawImage RawImageWidget
	{
		get
		{
			if (!_rawImageWidget)
			{
				_rawImageWidget	= GetComponent<RawImage>();
			}
			return _rawImageWidget;
		}
	}

	protected Graphic Widget
	{
		get
		{
			if (!_graphic)
			{
				_graphic = GetComponent<Graphic>();
			}
			return _graphic;
		}
	}
}
