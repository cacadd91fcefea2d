using UnityEngine;

using System.Collections.Generic;

[System.Serializable]
public class Mission {

	public string missionName;
	public string startName;
	public string endName;
	public string penaltyName;
	public int numID;

	public List<Violation> violations = new List<Violation>();
	public List<ViolationSummary> summaries = new List<ViolationSummary>();

	/// <summary>
	/// Stored per mission name. Once set to true it can never be reset, because the setter writes
	/// only when the stored value is false.
	/// </summary>
	public bool success {
		get{ 
			return EncryptedPrefs.GetBool ("_v" + missionName, false); 
		}set {
			bool currentval = success;
			if (currentval != value) {
				if (currentval == false) // slaat altijd over als de mission al geslaagd is. nu kun je wel een keer fout en daarna opnieuw alles goed doen 
				EncryptedPrefs.Set ("_v" + missionName, value.ToString ());
			}
		}
	}

	public bool completed {
		get{ 
			return EncryptedPrefs.GetBool ("_c" + missionName, false); 
		}set {
			bool currentval = completed;
			if (currentval != value) {
				if (currentval == false) // slaat altijd over als de mission al geslaagd is. nu kun je wel een keer fout en daarna opnieuw alles goed doen 
				EncryptedPrefs.Set ("_c" + missionName, value.ToString ());
			}
		}
	}
	
	// result time
	public float result {
		// If nothing is stored, 1000 is returned; result, penalty and money all use this as a "no
		// result" value.
		get{ return EncryptedPrefs.GetFloat ("_r" + missionName, 1000f); }
		set {
			float currentval = result;
			// Writes only when the value changes, which avoids rewriting prefs needlessly.
			if (currentval != value) {
				// value.ToString() depends on the current culture, so reading it back must parse
				// it the same way.
				EncryptedPrefs.Set ("_r" + missionName, value.ToString ());
			}
		}
	}

	// penalty
	public float penalty {
		get{ return EncryptedPrefs.GetFloat ("_p" + missionName, 1000f); }
		set {
			float currentval = penalty;
			if (currentval != value) {
				EncryptedPrefs.Set ("_p" + missionName, value.ToString ());
			}
		}
	}
	// money
	public float  money {
		get{ return EncryptedPrefs.GetFloat ("_m" + missionName, 1000f); }
		set {
			float currentval = money;
			if (currentval != value) {
				EncryptedPrefs.Set ("_m" + missionName, value.ToString ());
			}
		}
	}




}
