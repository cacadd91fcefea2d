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

		PlayerPrefs.SetString("_ep", PlayerPrefs.GetString("_ep").Replace("MCLAREN", "PUNTO"));
		Assert.Equal("PUNTO", EncryptedPrefs.Get("_pcar", "PUNTO"));
		Assert.False(EncryptedPrefs.GetBool("_c7", false));
	}
}
