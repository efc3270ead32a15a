/*
 * Serializable holder that bundles an achievement type, the amount that completes it and a
 * callback, all set together through the constructor; it has no logic of its own.
 */
using System;

[Serializable]
public class Achievement
{
    public AchievementTypes achievementType;
    public int completedAmount;
    public Action completedAction;

    public Achievement(AchievementTypes achievementType, int completedAmount, Action completedAction)
    {
        this.achievementType = achievementType;
        this.completedAmount = completedAmount;
        this.completedAction = completedAction;
    }
}
