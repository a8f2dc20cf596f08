/*
 * Text keyed by ID; Get returns the first translation's text, or empty when there are none.
 */
using UnityEngine;
using System;
using Translation = Dialogue.DialogueTranslation;

[Serializable]
public class StringT
{
	public string ID;
	public Translation[] translations;

	public string Get()
	{
		if (translations.Length > 0)
			return translations[0].text;
		else
			return string.Empty;
	}
}
