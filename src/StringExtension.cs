/*
 * String helpers for truncation, an empty fallback, "###" placeholder substitution, and filling an
 * existing object from JSON with JsonFx.
 */
using System;
using System.Linq;
using UnityEngine;
using JsonFx.Json;


public static class StringExtension
{
    public static string WithMaxLength(this string str, int maxLength)
    {
        return str.Substring(0, Mathf.Min(str.Length, maxLength));
    }
    public static string OrPlaceholderIfEmpty(this string str, string placeholder)
    {
        return string.IsNullOrEmpty(str) ? placeholder : str;
    }

    public static string SetOrReplaceHashes(this string str, string text)
    {
        // Without "###", the whole string is replaced: "Hi ###" with "x" gives "Hi x", but "Hi"
        // gives just "x".
        return str.Contains("###") ? str.Replace("###", text) : text;
    }

    public static void JSONToObject(this string json, object obj)
    {
        var reader = new JsonReader(json);
        reader.PopulateObject(obj);
    }
}
