using UnityEngine;

public static class Achievements
{
    /// <summary>
    /// Get the lvl that current user has reached. Returns zero if the user starts a new game.
    /// </summary>
    public static int GetLevelReached()
    {
        return SPlayerPrefs.GetInt("LevelReached", 0);
    }

    /// <summary>
    /// Set the lvl that current user has reached. Automatically save the progress.
    /// </summary>
    /// <param name="level"></param>
    public static void SetLevelReached(int level)
    {
        int levelReached = SPlayerPrefs.GetInt("LevelReached", 0);

        // A lower level never overwrites the stored one, so replaying an earlier level keeps
        // progress. An equal level is still written and saved.
        if (levelReached > level)
        {
            return;
        }
        else
        {
            SPlayerPrefs.SetInt("LevelReached", level);
            SPlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Get the number of bones that a user has collected. Return zero if the user starts a new game.
    /// </summary>
    public static int GetBones()
    {
        return SPlayerPrefs.GetInt("Bones", 0);
    }

    /// <summary>
    /// Set the number of currenct bones. 
    /// </summary>
    /// <param name="value"></param>
    public static void SetBones(int value)
    {
        // Unlike SetLevelReached, no Save call follows this write.
        SPlayerPrefs.SetInt("Bones", value);
    }

    /// <summary>
    /// Clear all user's achievement.
    /// </summary>
    public static void ClearAllProgress ()
    {
        SPlayerPrefs.DeleteAll ();
    }
}
