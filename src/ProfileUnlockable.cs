/*
 * State of one end-game reward in the profile: whether it is unlocked and whether its unlock
 * was shown to the player.
 */
using System;

[Serializable]
public class ProfileUnlockable
{
    public bool Unlocked;
    public bool SeenUnlock;

    public ProfileUnlockable()
    {
    }

    public ProfileUnlockable(ProfileUnlockable p_other)
    {
        if (p_other != null)
        {
            Unlocked = p_other.Unlocked;
            SeenUnlock = p_other.SeenUnlock;
        }
    }

    /// <summary>
    /// Returns a new state holding each flag set in either state.
    /// </summary>
    public static ProfileUnlockable Merge(ProfileUnlockable p_a, ProfileUnlockable p_b)
    {
        ProfileUnlockable merged = new ProfileUnlockable(p_a);
        if (p_b != null)
        {
            merged.Unlocked = merged.Unlocked || p_b.Unlocked;
            merged.SeenUnlock = merged.SeenUnlock || p_b.SeenUnlock;
        }

        return merged;
    }
}
