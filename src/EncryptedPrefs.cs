/*
 * Keeps a string dictionary in one PlayerPrefs entry, with a second entry holding a hash of the
 * serialized data salted by a hash of a fixed pass string. Every read or write first reloads from
 * PlayerPrefs, so the static dictionary is only a working copy. If the stored hash does not match,
 * the store loads as empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class EncryptedPrefs
{
	private const string key = "_ep", hash = "_sp", pass = "YOUR_PREFS_SECRET";
	private const char mainSep = '|';

    private static Dictionary<string, string> content = new Dictionary<string, string>();

	/// <summary>
	/// Deletes every PlayerPrefs key, not only the two used here.
	/// </summary>
	public static void Clear()
	{
        PlayerPrefs.DeleteAll();
    }

	public static void Set(string key, string value)
	{
        Load();
        if (!content.ContainsKey(key))
            content.Add(key, value);
        else
            content[key] = value;
        // Every Set rewrites the whole store, with the saved keys loaded first.
        Save();
	}

	public static string Get(string key)
	{
        Load();
        // Without a default, a missing key or a failed hash check throws KeyNotFoundException, and
        // the parse variants throw on text that is not in the right format.
        return content[key];

	}
    public static float GetFloat(string key)
    {
        Load();
        return float.Parse(content[key]);
    }
    public static bool GetBool(string key)
    {
        Load();
        return bool.Parse(content[key]);
    }
    public static int GetInt(string key)
    {
        Load();
        return int.Parse(content[key]);
    }


	public static string Get(string key, string def)
	{
        Load();
        // The default lives only in the in-memory copy: it is not saved, and the next Load
        // discards it.
        if (!content.ContainsKey(key))
            content[key] = def;
        return content[key];
	}
    public static float GetFloat(string key, float def)
    {
        Load();
        if (!content.ContainsKey(key))
            content[key] = def.ToString();
        return float.Parse(content[key]);
    }
    public static bool GetBool(string key, bool def)
    {
        Load();
        if (!content.ContainsKey(key))
            content[key] = def.ToString();
        return bool.Parse(content[key]);
    }
    public static int GetInt(string key, int def)
    {
        Load();
        if (!content.ContainsKey(key))
            content[key] = def.ToString();
        return int.Parse(content[key]);
    }

    private static void Load()
    {
        content.Clear();

        if (PlayerPrefs.HasKey(key) && PlayerPrefs.HasKey(hash))
        {
            string savedContent = PlayerPrefs.GetString(key);
            string compareHash = PlayerPrefs.GetString(hash);
            if (Support.GetHash(savedContent + Support.GetHash(pass)) == compareHash)
            {
                string[] contents = savedContent.Split(mainSep);
                // Example: "a|1|b|2|" splits into 5 parts with a trailing empty one, so i takes 0
                // and 2, giving a=1 and b=2; an odd leftover part is ignored.
                for (int i = 0; i < contents.Length - 1; i+=2)
                    content.Add(contents[i], contents[i + 1]);
            }
        }
    }
    private static void Save()
    {
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, string> pair in content)
        {
            sb.Append(pair.Key);
            sb.Append(mainSep);
            sb.Append(pair.Value);
            sb.Append(mainSep);
        }
        // The data is saved before the pass hash is appended, which matches Load hashing
        // savedContent plus the pass hash.
        PlayerPrefs.SetString(key, sb.ToString());
        sb.Append(Support.GetHash(pass));
        PlayerPrefs.SetString(hash, Support.GetHash(sb.ToString()));
    }

}
