/*
 * Runs the score submission screen. Name, email and slogan are kept through EncryptedPrefs, with
 * placeholder text standing in for empty values. Submit first sends an init request carrying a
 * random session value and reads a key from the reply. It then posts the form with a SHA-256 value
 * built from that key, the floored score and the name length. On success it fades out and loads
 * the mission select level. OnGUI draws the form and starts Submit unless a submission is already
 * running.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

public class SubmitScore : MonoBehaviour
{
	public Texture2D background;
	
	public Texture2D buttonMenu;
	public Texture2D buttonSubmit;
	
	public GUIStyle textfieldStyle;
	public GUIStyle sloganStyle;
	public GUIStyle errorStyle;
	
	private GUIStyle errorDrop;
	
	/// <summary>
	/// The setter writes only when the value changes, because OnGUI assigns the field on every
	/// pass.
	/// </summary>
	public static string playerName
	{
		get{
			return EncryptedPrefs.Get("_pname", SubmitScore.nameStart);
		}
		set{
			if(SubmitScore.playerName != value){
				EncryptedPrefs.Set("_pname", value);
			}
		}
	}

	public string email
	{
		get{
			return EncryptedPrefs.Get("_email", SubmitScore.emailStart);
		}
		set{
			if(this.email != value){
				EncryptedPrefs.Set("_email", value);
			}
		}
	}
	
	public string slogan
	{
		get{
			return EncryptedPrefs.Get("_slogan", SubmitScore.sloganStart);
		}
		set{
			if(this.slogan != value){
				EncryptedPrefs.Set("_slogan", value);
			}
		}
	}
	
	public const string nameStart = "[Vul hier je naam in]";
	public const string emailStart = "[Vul hier je email adres in]";
	public const string sloganStart = "[Vul hier je slagzin in]";
	
	void Start(){
		
		ButtonManager.keysEnabled = false;
		
		Fader.FadeIn(0.4f);
		
		// Empty stored values are replaced by the placeholder text.
		if(playerName == string.Empty){
			playerName = nameStart;
		}
		if(email == string.Empty){
			email = emailStart;
		}
		if(slogan == string.Empty){
			slogan = sloganStart;
		}
		
		// A black copy of errorStyle whose content is shifted 2 pixels right and down.
		errorDrop = new GUIStyle(errorStyle);
		errorDrop.normal.textColor = Color.black;
		errorDrop.contentOffset = new Vector2(2f, 2f);
	}
	
	/// <summary>
	/// Sixteen random bytes are Base64-encoded and then hashed to 64 hex characters. The same
	/// string is appended to both requests in Submit.
	/// </summary>
	string PHPSession(){
		byte[] bytes = new byte[16];
		RandomNumberGenerator rng = RandomNumberGenerator.Create();
		rng.GetBytes(bytes);
		return "&PHPSESSID=" + Crypt(System.Convert.ToBase64String(bytes));
	}
	
	bool submitting = false;
	string errorMessage = string.Empty;
	string debugLog = string.Empty;
	
	IEnumerator Submit(){
		submitting = true;
		Debug.Log("Starting coroutine 'Submit'...");
		debugLog += "Start building...\n";
		Debug.Log("Url = '" + Highscores.location + "'");
		debugLog += "Url: '" + Highscores.location + "'\n";
		
		// Placeholder text is sent as an empty string.
		string _username = playerName == nameStart? string.Empty: playerName;
		string _score = GameOver.total.ToString();
		string _email = email == emailStart? string.Empty: email;
		string _slagzin = string.Empty;
		// Mission id "0" is used when no mission description is set.
		string _missionID = (MissionSelect.currentMissionDescription != null)? MissionSelect.currentMissionDescription.numID.ToString(): "0";
		
		Debug.Log("UserName : " + _username);
		Debug.Log("Score    : " + _score);
		Debug.Log("Email    : " + _email);
		Debug.Log("Slagzin  : " + _slagzin);
		Debug.Log("MissionID: " + _missionID);
		
		debugLog += "UserName : " + _username + "\n";
		debugLog += "Score    : " + _score + "\n";
		debugLog += "Email    : " + _email + "\n";
		debugLog += "Slagzin  : " + _slagzin + "\n";
		debugLog += "MissionID: " + _missionID + "\n";
		
		errorMessage = string.Empty;
		
		
		string skey = PHPSession();
		WWW reqCode = new WWW(Highscores.location + "?action=init" + skey);
		
		yield return reqCode;
		
		// The reply is expected in the form "name=value". Only the text between the first and
		// second '=' becomes the key. Without any '=', the error is shown and submitting is
		// cleared so the button works again.
		string[] split = reqCode.text.Split('='); // split: ok=from_php
		if(split.Length < 2){
			errorMessage = "Er ging iets fout bij het versturen";
			submitting = false;
			yield break;
		}
		string key = split[1];
		
		WWWForm form = new WWWForm();
		string myurl = Highscores.location + "?action=submitscore" + skey;
		form.AddField("username", _username);
		form.AddField("score", _score);
		form.AddField("email", _email);
		form.AddField("slagzin", _slagzin);
		// The server can compare this value against its own key, score and name length.
		form.AddField("val", MakeHash(key, GameOver.total, _username));
		form.AddField("missionid", _missionID);
		Debug.Log("Submitting to '" + myurl + "'");
		debugLog += "Submitting to '" + myurl + "'\n";
		Application.ExternalCall("AlertResponse", "Submitting to '" + myurl + "'");
	    
		
		WWW subm = new WWW(myurl, form);
		yield return subm;
		
		// "emailincorrect" in the reply is checked before the transport error.
		if(subm.text.Contains("emailincorrect")){
			errorMessage = "Het emailadres is onjuist";
			submitting = false;
		}else if(subm.error != null){
			errorMessage = "Er ging iets fout bij het versturen";
			submitting = false;
		}else{
			// On success, submitting stays true, so the button stays blocked during the fade.
			StartCoroutine(FadeOutAndGo("03_MissionSelect"));
		}
	}
	
	#pragma warning disable
	/// <summary>
	/// For example, key "k", score 123.7 and name "Ann" hash the string "k1233".
	/// </summary>
	string MakeHash(string key, float score, string playerName){
		return Crypt(key + Mathf.FloorToInt(score).ToString() + playerName.Length.ToString());
	}
	
	/// <summary>
	/// Returns the SHA-256 digest as 64 lowercase hex characters.
	/// </summary>
	string Crypt(string data){
		SHA256 sha = new SHA256Managed();
		byte[] hash = sha.ComputeHash(Encoding.Default.GetBytes(data));
		StringBuilder sb = new StringBuilder();
    	for(int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString ("x2"));
        }
		return sb.ToString();
	}
	
	/// <summary>
	/// Maps each byte straight to the char with the same code.
	/// </summary>
	string ConvertBytes(byte[] array){
		string s = string.Empty;
		for (int i = 0; i < array.Length; i++) {
			s += (char)array[i];
		}
		return s;
	}
	#pragma warning restore
	
	IEnumerator FadeOutAndGo(string level){
		Fader.color = Color.black;
		Fader.Clear();
		yield return Fader.FadeOut(0.4f);
		Application.LoadLevel(level);
	}
	
	void OnGUI(){
		Master2D.Image("BACKGROUND");
		Master2D.Image("FORM");
		Master2D.Image("LOGO");
		Master2D.TextWithOutline(Master2D.Rectangle("TITLE"), "Score opslaan", GUIStyles.GetStyle("yellow_pauseTitle"), Color.black, new Vector2[]{new Vector2(1,1), new Vector2(-1,1), new Vector2(-1,-1), new Vector2(1,-1)});
		
		if(ButtonManager.Button("MENUBUTTON", new GUIContent("Hoofdmenu"))){
			StartCoroutine(FadeOutAndGo("03_MissionSelect"));
		}
		// The button is evaluated before the submitting check, so it is still drawn while a
		// submission runs.
		if(ButtonManager.Button("SUBMITBUTTON", new GUIContent("Score Opslaan")) && !submitting){
			StartCoroutine(Submit());
		}
		
		GUI.matrix = Matrix4x4.identity;
		
		Rect r_name = Master2D.Image("FIELD_NAME");
		Rect r_mail = Master2D.Image("FIELD_MAIL");
		
		GUI.SetNextControlName("name");
		GUI.Label(Master2D.Rectangle("TAG_NAME"), new GUIContent("Naam:"), GUIStyles.GetStyle("statictext_white_rightAlign"));
		playerName = GUI.TextField(r_name, playerName, GUIStyles.GetStyle("statictext_white_leftAlign"));
		GUI.SetNextControlName("mail");
		GUI.Label(Master2D.Rectangle("TAG_MAIL"), new GUIContent("Email:"), GUIStyles.GetStyle("statictext_white_rightAlign"));
		email = GUI.TextField(r_mail, email, GUIStyles.GetStyle("statictext_white_leftAlign"));
		
		// Focus swaps the placeholders. Focusing email clears its placeholder and restores an
		// empty name to its placeholder. Focusing name does the reverse.
		if(GUI.GetNameOfFocusedControl() == "mail"){
			if(playerName == string.Empty)
				playerName = nameStart;
			if(email == emailStart)
				email = string.Empty;
		}
		if(GUI.GetNameOfFocusedControl() == "name"){
			if(email == string.Empty)
				email = emailStart;
			if(playerName == nameStart)
				playerName = string.Empty;
		}
		
		Master2D.TextWithOutline(Master2D.Rectangle("ERROR"), errorMessage, GUIStyles.GetStyle("red_15_centered"));
	}
}
