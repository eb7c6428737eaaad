/*
 * Holds six plural-form texts and a localisation key ID, and every constructor fills each form
 * with the same text. Translate ignores those texts and asks Localisation for key _ID offset by
 * the count's plural category.
 */
using System;
using UnityEngine;

[Serializable]
public class PluralisableString
{
    [Multiline(2)]
    public string _Zero;
    [Multiline(2)]
    public string _One;
    [Multiline(2)]
    public string _Two;
    [Multiline(2)]
    public string _Few;
    [Multiline(2)]
    public string _Many;
    [Multiline(2)]
    public string _Other;
    [Localisation]
    public int _ID;

    public PluralisableString()
        : this(string.Empty, 0) { }

    public PluralisableString(string zText)
        : this(zText, 0) { }

    public PluralisableString(string zText, int zKeyID)
    {
        _Zero = zText;
        _One = zText;
        _Two = zText;
        _Few = zText;
        _Many = zText;
        _Other = zText;
        _ID = zKeyID;
    }

    public string Translate(int zCount)
    {
        // An _ID of zero or less gives the unset-key marker.
        return Localisation.Instance.LocalisePlural(_ID, zCount);
    }
}
