/*
 * Keeps game progress and purchase state in PlayerPrefs behind a singleton that is created on
 * first access. It stores the current level, the highest unlocked map level, a rate-us flag, a
 * level-completion counter, and flags keyed by store product ids. The product ids are also the
 * PlayerPrefs keys, so changing them hides purchases saved under the old ids. Levels, items and
 * tools are unlocked either by a purchase flag or by a saved timestamp that stays valid for 86400
 * seconds.
 */
using System;
using UnityEngine;

public class UnlockManager
{
	public static string downloadLink = string.Empty;
	public static int currentLv = 1; // Lưu màn hiện tại

	static UnlockManager m_instance;

	/// <summary>
	/// Item and tool timestamps are stored under this prefix plus the id, while map levels use the
	/// bare id as their key.
	/// </summary>
	private string m_ItemField = "item:";

	#region levels
	public const string Level1="Level1";
	public const string Level2="Level2";
	public const string Level3="Level3";
	public const string Level4="Level4";
	public const string Level5="Level5";
	public const string Level6="Level6";
	#endregion

	#region id iap
	public static string full_version = "net.dorlavik.selfiequeensocialstar.unlockall";
	public static string all_content = "net.dorlavik.selfiequeensocialstar.decorations";
	public static string all_level = "net.dorlavik.selfiequeensocialstar.levels";
	public static string no_ads = "net.dorlavik.selfiequeensocialstar.noads";
	#endregion

	public UnlockManager(){
	}
	public static UnlockManager instance {
		get{
			if (m_instance == null) {
				m_instance = new UnlockManager ();
				// InitIapId runs once here, before the instance is returned, so calls made through
				// instance see the platform-specific ids. Code that reads the static id fields
				// before the first access gets the initializer values.
				m_instance.InitIapId ();
			}
			return m_instance;
		}
	}
	public void Init(){
		// Until Init is called, currentLv keeps its current in-memory value rather than the saved
		// one.
		currentLv = PlayerPrefs.GetInt ("CurrentLv", 1);
	}
	// Lưu màn hiện tại
	public void SaveCurrentlv(){
		PlayerPrefs.SetInt ("CurrentLv", currentLv);
		PlayerPrefs.Save ();
	}
	public void InitIapId(){
		if (Application.platform == RuntimePlatform.Android) {
			// The code value 32 selects the first id set and any other value selects the second.
			// On platforms other than Android the initializer values stay.
			int platform = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode"); //get platform code
			if (platform == 32) {
				full_version = "net.dorlavik.selfie_queen_social_star.unlockall";
				all_content = "net.dorlavik.selfie_queen_social_star.decorations";
				all_level = "net.dorlavik.selfie_queen_social_star.levels";
				no_ads = "net.dorlavik.selfie_queen_social_star.noads";
			} else {
				full_version = "net.dorlavik.selfiequeen_socialstar.unlockall";
				all_content = "net.dorlavik.selfiequeen_socialstar.decorations";
				all_level = "net.dorlavik.selfiequeen_socialstar.levels";
				no_ads = "net.dorlavik.selfiequeen_socialstar.noads";
			}
		}
	}
	/// <summary>
	/// Level unlock
	/// </summary>
	/// <returns>The unlock map level.</returns>
	public int GetUnlockMapLevel(){
		return PlayerPrefs.GetInt ("UnlockMapLevel", 1);
	}
	public void SetMapLevel(int value){
		// The stored level only ever rises. For example, with 3 stored, SetMapLevel(2) changes
		// nothing and SetMapLevel(5) stores 5. A missing key reads as 1.
		if (GetUnlockMapLevel () < value) {
			PlayerPrefs.SetInt ("UnlockMapLevel", value);
			PlayerPrefs.Save ();
		}
	}
	public void ResetMapLevel(){
		// Resets both the saved unlocked level and the current level, in memory and in
		// PlayerPrefs.
		PlayerPrefs.SetInt ("UnlockMapLevel", 1);
		currentLv = 1;
		PlayerPrefs.SetInt ("CurrentLv", currentLv);
		PlayerPrefs.Save ();
	}

	#region Iap Unlock
	//unlock Full version
	public bool GetUnlockFullVersion(){
		// Unlock all -> check indivisual unlock
		if (PlayerPrefs.GetInt (UnlockManager.full_version, 0) == 1)
		{
			// Without the full-version flag, the full version still counts as bought when both
			// content flags are set and ad removal is reported by PluginManager rather than by the
			// stored no_ads flag.
			return true;
		}
		// Check all content
		if (PlayerPrefs.GetInt (UnlockManager.all_content, 0) == 1 &&
			PlayerPrefs.GetInt (UnlockManager.all_level, 0) == 1 &&
			PluginManager.Instance.IsAdRemovedByIAP) {
			return true;
		}
		return false;
	}
	public void SaveUnlockFullVersion(){
		PlayerPrefs.SetInt (UnlockManager.full_version, 1);
		PlayerPrefs.Save ();
	}

	//unlock all decoration
	public bool GetUnlockAllContent(){
		// Unlock all -> check indivisual unlock
		if (PlayerPrefs.GetInt (UnlockManager.full_version, 0) == 1)
		{
			return true;
		}
		if (PlayerPrefs.GetInt (UnlockManager.all_content, 0) == 1) {
			return true;
		}
		return false;
	}
	public void SaveUnlockAllContent(){
		PlayerPrefs.SetInt (UnlockManager.all_content, 1);
		PlayerPrefs.Save ();
	}

	//unlock All Level
	public bool GetUnlockAllLevel(){
		// Unlock all -> check indivisual unlock (Full version contain all level |all level and all content)
		if (PlayerPrefs.GetInt (UnlockManager.full_version, 0) == 1)
		{
			return true;
		}
		if (PlayerPrefs.GetInt (UnlockManager.all_level, 0) == 1) {
			return true;
		}
		return false;
	}
	public void SaveUnlockAllLevel(){
		PlayerPrefs.SetInt (UnlockManager.all_level, 1);
		PlayerPrefs.Save ();
	}

	//unlock remove ads
	public bool GetUnlockAllads()
	{
		// Unlock all -> check separate unlock
		if (PlayerPrefs.GetInt (UnlockManager.full_version, 0) == 1) {
			return true;
		}

        if (PlayerPrefs.GetInt(UnlockManager.no_ads, 0) == 1)
        {
            return true;
        }

        return false;
	}
	public void SaveUnlockAllAds(){
		PlayerPrefs.SetInt (UnlockManager.no_ads, 1);
		PlayerPrefs.Save ();
	}
	#endregion

	public bool GetMapSceneUnlockStatus(string id){
		//Unlock all level -> return true
		if (GetUnlockFullVersion ()) {
			return true;
		}
		if (GetUnlockAllLevel ()) {
			return true;
		}
		// A missing key gives "0", which means never unlocked. long.Parse throws if the stored
		// string is not a number.
		string strLimitDuration = PlayerPrefs.GetString(id, "0");
		long limitDurationLong  = long.Parse(strLimitDuration);
		if (limitDurationLong == 0) {
			return false;
		}

		// Time is counted in local seconds since DateTime.MinValue. For example, a value saved at
		// T reads as unlocked at T+86400 and locked at T+86401.
		var flag = (long)(System.DateTime.Now.Subtract(DateTime.MinValue).TotalSeconds) - limitDurationLong <= 86400L;

		return flag;
	}
	public void SaveMapSceneUnlocked(string id){
		// This uses the same clock and unit as the checks, so a level saved now stays open for the
		// next 86400 seconds.
		long durationMill = (long)(DateTime.Now - DateTime.MinValue).TotalSeconds;
		PlayerPrefs.SetString(id, durationMill.ToString());
		PlayerPrefs.Save();
	}
	//get unlock Item
	public bool GetUnlockItem(string id){
		// Unlock all -> check indivisual unlock
		if (GetUnlockFullVersion()) {
			return true;
		}
		if (GetUnlockAllContent()) {
			return true;
		}

		// This uses the same 86400-second window as map levels, but the key carries the item
		// prefix.
		string strLimitDuration = PlayerPrefs.GetString(m_ItemField + id, "0");
		long limitDurationLong  = long.Parse(strLimitDuration);
		if (limitDurationLong == 0) {
			return false;
		}

		var flag = (long)(System.DateTime.Now.Subtract(DateTime.MinValue).TotalSeconds) - limitDurationLong <= 86400L;

		return flag;
	}
	public bool GetToolUnlockItem (string id) {
		//Unlock all level -> return true
		if (GetUnlockFullVersion ()) {
			return true;
		}
		// Tools open with the all-levels purchase rather than all-content. They read the
		// item-prefixed key, so SetUnlockItem with the same id also unlocks a tool.
		if (GetUnlockAllLevel ()) {
			return true;
		}
		string strLimitDuration = PlayerPrefs.GetString(m_ItemField + id, "0");
		long limitDurationLong  = long.Parse(strLimitDuration);
		if (limitDurationLong == 0) {
			return false;
		}

		var flag = (long)(System.DateTime.Now.Subtract(DateTime.MinValue).TotalSeconds) - limitDurationLong <= 86400L;

		return flag;
	}
	//unlock an item
	public void SetUnlockItem(string id){
		// Saving again restarts the 86400-second window from the current time.
		long durationMill = (long)(DateTime.Now - DateTime.MinValue).TotalSeconds;
		PlayerPrefs.SetString(m_ItemField + id, durationMill.ToString());
		PlayerPrefs.Save();
	}

	public void SaveRateused(){
		PlayerPrefs.SetInt ("rate_us", 1);
		PlayerPrefs.Save ();
	}

	public bool GetRateused(){
		return PlayerPrefs.GetInt ("rate_us", 0) == 1;
	}

    //Count Level complete
    public void SaveLvCompleteCount()
    {
        // The counter goes up by one from the saved value and starts at 0 when the key is missing.
        PlayerPrefs.SetInt("lv_complete_count", GetLvCompleteCount() + 1);
        PlayerPrefs.Save();
    }
    public void ResetLvCompleteCount()
    {
        PlayerPrefs.SetInt("lv_complete_count", 0);
        PlayerPrefs.Save();
    }
    public int GetLvCompleteCount()
    {
        return PlayerPrefs.GetInt("lv_complete_count", 0);
    }
}
