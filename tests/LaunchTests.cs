/*
 * With platform code 32 set on the Java helper class, LaunchManager takes the gp_ ids (spaces
 * trimmed) and the saved muted volume, stays on Launch at one second and reaches Home by 5.2
 * seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LaunchTests
{
	[Fact]
	public void Launch_ChoosesGooglePlayIds_SetsVolume_AndMovesHome ()
	{
		Host.Begin ("Launch");
		PlayerPrefs.SetInt ("audio", 0);
		new AndroidJavaClass (AndroidHelper.iapManagerClassName).SetStatic ("platformCode", 32);
		var launch = Host.Add<LaunchManager> ("LaunchManager");
		launch.gp_full_version = " gp.full ";
		launch.gp_no_ads = "gp.noads";
		launch.gp_link = "market://gp";
		launch.amazon_full_version = "amazon.full";

		Player.Run (1);
		Assert.Equal ("gp.full", UnlockManager.full_version);
		Assert.Equal ("gp.noads", UnlockManager.no_ads);
		Assert.Equal ("market://gp", UnlockManager.downloadLink);
		Assert.Equal (0f, AudioListener.volume);
		Assert.Equal ("Launch", SceneManager.GetActiveScene ().name);

		Player.Run (4.2f);
		Assert.Equal ("Home", SceneManager.GetActiveScene ().name);
		Host.NoErrors ();
	}
}
