using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The strings of one language, loaded from Resources "Localisation/LocalisationData_<Language>".
/// </summary>
public class LocalisationData : ScriptableObject
{
	[System.Serializable]
	public class Translatable
	{
		public int _ID;
		public string _Text;
	}

	public List<Translatable> _Translatables = new List<Translatable>();
}
