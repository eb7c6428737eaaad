// Stand-in for Unity's UI graphics (UnityEngine.UI): Graphic, Text, Image, RawImage, CanvasScaler, CanvasGroup; the renderer prints changed texts and fades.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public interface ICanvasElement { }

	public abstract class Graphic : UIBehaviour, ICanvasElement
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		static readonly List<Text> _shown = new List<Text>();
		static Text() { StandIn.AfterFrame += Render; }

		[SerializeField] string m_Text = "";
		string _printed = "";

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		// Shown again on enabling: the text prints again even when unchanged.
		void OnEnable()
		{
			_printed = "";
			if (!_shown.Contains(this)) _shown.Add(this);
		}

		// The renderer stand-in: once a frame, each active Text whose text differs from the last printed prints one line.
		static void Render()
		{
			for (int i = 0; i < _shown.Count; i++)
			{
				Text t = _shown[i];
				if (t == null) _shown.RemoveAt(i--);
				else if (t.IsActive() && t.m_Text != t._printed)
				{
					t._printed = t.m_Text;
					Console.WriteLine("[" + t.gameObject.name + "] " + t.m_Text);
				}
			}
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		[SerializeField] float m_FillAmount = 1f;

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution = new Vector2(800, 600);
	}
}

namespace UnityEngine
{
	// The renderer stand-in shows fades too: when an active group's alpha stops changing, or the group is hidden
	// while it changes, one line "[object] alpha from -> to in N frames".
	public sealed class CanvasGroup : Behaviour
	{
		static readonly List<CanvasGroup> _groups = new List<CanvasGroup>();
		static CanvasGroup() { StandIn.AfterFrame += Render; }
		public CanvasGroup() { _groups.Add(this); }

		public float alpha = 1f;
		public bool interactable = true;
		float _shown = float.NaN, _from;
		int _frames;

		static void Render()
		{
			for (int i = 0; i < _groups.Count; i++)
			{
				CanvasGroup g = _groups[i];
				if (g == null) { _groups.RemoveAt(i--); continue; }
				bool changed = !float.IsNaN(g._shown) && g.alpha != g._shown;
				if (changed && g._frames++ == 0) g._from = g._shown;
				if (g._frames > 0 && (!changed || !g.isActiveAndEnabled))
				{
					Console.WriteLine("[" + g.gameObject.name + "] alpha " + g._from.ToString("0.##", CultureInfo.InvariantCulture) + " -> "
						+ g.alpha.ToString("0.##", CultureInfo.InvariantCulture) + " in " + g._frames + " frames");
					g._frames = 0;
				}
				g._shown = g.isActiveAndEnabled ? g.alpha : float.NaN;
			}
		}
	}
}
