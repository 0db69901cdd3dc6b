using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part for the first scene: builds the Launch scene's object with its inspector
/// values, runs frames until the game moves on, and prints what the launcher chose.
/// </summary>
public static class Program
{
	public static void Main ()
	{
		Player.Reset ("Launch");
		Player.dataPath = Path.Combine (Path.GetTempPath (), "makeover-example");
		Directory.CreateDirectory (Player.dataPath);

		var launch = new GameObject ("LaunchManager").AddComponent<LaunchManager> ();
		launch.gp_link = "market://details?id=example.makeover";
		launch.amazon_link = "amzn://apps/android?p=example.makeover";
		launch.gp_full_version = "example.makeover.gp.unlockall";
		launch.gp_all_content = "example.makeover.gp.decorations";
		launch.gp_all_level = "example.makeover.gp.levels";
		launch.gp_no_ads = "example.makeover.gp.noads";
		launch.amazon_full_version = "example.makeover.amazon.unlockall";
		launch.amazon_all_content = "example.makeover.amazon.decorations";
		launch.amazon_all_level = "example.makeover.amazon.levels";
		launch.amazon_no_ads = "example.makeover.amazon.noads";
		launch.bgVolume = 0.8f;

		for (int i = 0; i < 60 * 30 && SceneManager.GetActiveScene ().name == "Launch"; i++) {
			Player.Frame ();
		}

		Console.WriteLine ("scene: " + SceneManager.GetActiveScene ().name);
		Console.WriteLine ("products: " + string.Join (", ", UnlockManager.full_version, UnlockManager.all_content, UnlockManager.all_level, UnlockManager.no_ads));
		Console.WriteLine ("download link: " + UnlockManager.downloadLink);
		Console.WriteLine ("audio volume: " + AudioListener.volume);
	}
}
