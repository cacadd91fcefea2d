/*
 * Loads a JSON text holding a language, a subject and a flat dictionary of string pairs, then
 * serves lookups and numbered <<n>> substitution from it. Every public constructor runs
 * LoadDictionary, which relies on Parse to check the shape, so bad text makes construction throw.
 */
using SimpleJSON;
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.Collections.Generic;

public class Translator
{
    protected Dictionary<string, string> dictionary;


    private string _language;
    public string language { get { return _language; } }
    private string _subject;
    public string subject { get { return _subject; } }

    private Translator()
    {
    }

    public Translator(TextAsset textFile) : this(textFile.text, textFile.name)
    {
    }

    private Translator(string text) : this(text, "<unnamed>")
    {
    }

    public Translator(string text, string name)
    {
        LoadDictionary(text, name);
    }

    /// <summary>
    /// Returns null when decoding fails, after logging the error position and snippet, or when the
    /// root lacks language, subject or an object-valued dictionary; callers treat both alike.
    /// </summary>
    protected static Hashtable Parse(string text)
    {
        object result = JSON.JsonDecode(text);
        if (result == null || !JSON.LastDecodeSuccessful())
        {
            Debug.LogError(JSON.GetLastErrorIndex() + ": " + JSON.GetLastErrorSnippet());
        }
        else if (result is Hashtable)
        {
            Hashtable ht = (Hashtable)result;
            if (ht.Contains("language") && ht.Contains("subject") && ht.Contains("dictionary") && 
                (ht["dictionary"] is Hashtable))
            {
                return ht;
            }
        }
        return null;
    }

	/// <summary>
	/// Each value is cast to string, so a non-string JSON value throws InvalidCastException.
	/// </summary>
	private Dictionary<string, string> MakeDictionary(Hashtable ht) {
		Dictionary<string, string> result = new Dictionary<string, string>();

		foreach (DictionaryEntry pair in ht) {
			result.Add ((string)pair.Key, (string)pair.Value);
		}
		return result;
	}

    public void LoadDictionary(string text, string name)
    {
        Hashtable result = Parse(text);
        // Fields are set only on success, so a failed reload keeps the previous dictionary and
        // labels.
        if (result != null)
        {
            dictionary = MakeDictionary((Hashtable)result["dictionary"]);
            _language = (string)result["language"];
            _subject = (string)result["subject"];
        }
        else
        {
            Debug.Log("TextAsset '" + name + "' is invalid!\n\"" + text + "\"\n");
            throw new Exception("TextAsset '" + name + "' is invalid!\n\"" + text + "\"\n");
        }
    }

    public string Translate(string word) {
		if (word == null) {
			return string.Empty;
		} else if (dictionary == null || !dictionary.ContainsKey(word)) {
            Debug.Log("Dictionary: " + (dictionary != null));
            Debug.Log("Contains  : " + dictionary.ContainsKey(word));
			return word;
		} else {
			return dictionary[word];
		}
	}

	public string TranslateReplace(string word, params string[] replacements)
	{
		StringBuilder result = new StringBuilder(Translate(word));

		// Markers count from one: "Limit <<1>> m" with "50" becomes "Limit 50 m". Passes run in
		// order, so a marker inside an earlier replacement is filled by a later pass.
		for (int i = 0; i < replacements.Length; ++i)
		{
			StringBuilder s = new StringBuilder("<<");
			s.Append((i + 1).ToString());
			s.Append(">>");
			result.Replace(s.ToString(), replacements[i]);
		}

		return result.ToString();
	}

	public string MultiTranslateReplace(string word, params string[] replacements)
	{
		// Unlike TranslateReplace, each replacement is itself looked up through Translate before
		// insertion.
		StringBuilder result = new StringBuilder(Translate(word));

		for (int i = 0; i < replacements.Length; ++i)
		{
			StringBuilder s = new StringBuilder("<<");
			s.Append((i + 1).ToString());
			s.Append(">>");
			result.Replace(s.ToString(), Translate(replacements[i]));
		}

		return result.ToString();
	}
}
