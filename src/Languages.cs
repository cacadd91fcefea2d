/*
 * Supplies Translator objects keyed by subject and the current language. GetTranslator returns a
 * cached translator, or creates one with empty mirror content, caches it and starts a coroutine
 * that loads the downloaded JSON into that same object. runCount tracks downloads in flight so
 * WaitForTranslator can wait for them all. In the editor, Awake preloads the assigned text assets.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class Languages : MonoBehaviour {
	/// <summary>
	/// A dictionary with no entries, used as the first content of each new translator and for the
	/// shared fallback.
	/// </summary>
	public const string mirrorFile = "{\"language\":\"mirror\",\"subject\":\"mirror\",\"dictionary\":{}}";
	
	public List<TextAsset> dictionaries;
	
	/// <summary>
	/// Static, so the language chosen by the first Awake survives scene loads. Awake fills it only
	/// while it is empty.
	/// </summary>
	public static string language = string.Empty;
	public static string directory = "lang/";
	public static string fileExtension = ".json.txt";
	
	public bool persistent = true;
	
	static int runCount = 0;
	
	/// <summary>
	/// Keyed as subject_language; for example, subject menu with language english gives
	/// menu_english. A key, once added, is never replaced.
	/// </summary>
	static Dictionary<string, Translator> translators = new Dictionary<string, Translator>();
	static Translator _mirror = null;
	static Translator mirror {
		get {
			if(_mirror == null) {
				_mirror = new Translator(mirrorFile, "mirror");
			}
			return _mirror;
		}
	}
	
	void Awake() {
		// DontDestroyOnLoad applies to root objects, so a nested instance is destroyed with its
		// scene.
		if(persistent && transform.root == transform) {
			DontDestroyOnLoad(gameObject);
		}
		if(string.IsNullOrEmpty(language)) {
			language = Support.GetParameter("language", "english");
		}
		if(Application.isEditor) {
			foreach(TextAsset ta in dictionaries) {
				Translator newTranslator = new Translator(ta);
				string id = newTranslator.subject + "_" + newTranslator.language;
				// A duplicate subject and language keeps the first asset.
				if(!translators.ContainsKey(id)) {
					translators.Add(id, newTranslator);
				}
			}
		}
	}
	static IEnumerator WaitForTranslatorImpl() {
		// Yields once per frame until no download is outstanding. It returns at once if none is
		// running.
		while(runCount > 0) {
			yield return null;
		}
	}
	public static Coroutine WaitForTranslator() {
		return Coroutines.Run(WaitForTranslatorImpl());
	}
	
	
	static IEnumerator Download(Translator t, string address) {
		WWW www = new WWW(address);
		runCount++;
		yield return www;
		runCount--;
		// On error the translator keeps its empty content and stays cached, so that key is not
		// downloaded again.
		if(!string.IsNullOrEmpty(www.error)) {
			Debug.LogError("Error downloading translator from: " + address + "\n" + www.error);
		}
		else {
			t.LoadDictionary(www.text, address);
		}
	}
	
	static Translator AttemptDownload(string subject, string language, string key) {
		StringBuilder sb = new StringBuilder();
		
		string fileLink = string.Empty;
	
		if(Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer) {
			fileLink = string.Empty;
		}
		else if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor) {
			fileLink = "file://" + Path.GetDirectoryName(Application.dataPath) + "/Assets/";
		}
		
		sb.Append(fileLink);	
		
		sb.Append(directory);
		sb.Append(language);
		sb.Append("/");
		sb.Append(subject);
		sb.Append(fileExtension);
		
		string address = sb.ToString();
		
		debugLog += "\nAddress: " + address;
		
		// The translator is returned before its download finishes, so callers that need the text
		// should yield WaitForTranslator first.
		Translator result = new Translator(mirrorFile, address);
		
		translators.Add(key, result);
		
		Coroutines.Run(Download(result, address));
		
		debugLog += "\nTranslator found: " + (result != null);
		
		return result;
	}
	
	public static Translator GetTranslator(string subject) {
		StringBuilder sb = new StringBuilder(subject);
		sb.Append("_");
		sb.Append(language);
		
		string key = sb.ToString();
			
		if(!translators.ContainsKey(key)) {			
			AttemptDownload(subject, language, key);	
		}
		
		if(translators.ContainsKey(key)) {
			return translators[key];
		}
		Debug.LogWarning("Cannot find: " + subject + " (" + language + ") - Mirror language loaded, instead!");
		return mirror;
	}
	static string debugLog = string.Empty;
}
