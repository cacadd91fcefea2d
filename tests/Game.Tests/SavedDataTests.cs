using UnityEngine;
using Xunit;

public class SavedDataTests : EngineTest
{
	[Fact]
	public void ValuesSurviveARestartAndAnEditedStoreReadsAsDefaults()
	{
		EncryptedPrefs.Set("_pcar", "MCLAREN");
		EncryptedPrefs.Set("_c7", "True");
		PlayerPrefs.path = prefsFile;
		Assert.Equal("MCLAREN", EncryptedPrefs.Get("_pcar", "PUNTO"));
		Assert.True(EncryptedPrefs.GetBool("_c7", false));
		// A value set first thing after a restart keeps the others; one set after Clear does not bring them back.
		PlayerPrefs.path = null;
		EncryptedPrefs.Get("_pcar", "PUNTO");
		PlayerPrefs.path = prefsFile;
		EncryptedPrefs.Set("_pname", "Jan");
		Assert.Equal("MCLAREN", EncryptedPrefs.Get("_pcar", "PUNTO"));
		EncryptedPrefs.Clear();
		EncryptedPrefs.Set("_pname", "Jan");
		Assert.False(EncryptedPrefs.GetBool("_c7", false));
		EncryptedPrefs.Set("_c7", "True");
		EncryptedPrefs.Set("_pcar", "MCLAREN");

		PlayerPrefs.SetString("_ep", PlayerPrefs.GetString("_ep").Replace("MCLAREN", "PUNTO"));
		Assert.Equal("PUNTO", EncryptedPrefs.Get("_pcar", "PUNTO"));
		Assert.False(EncryptedPrefs.GetBool("_c7", false));
	}
}
