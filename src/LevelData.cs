/*
 * Serializable progress record for one level, matched to level files by levelName and stored in
 * user.data.
 */
using System;

[Serializable]
public class LevelData
{
    public string levelName;
    public bool isCompleted;
    public int score;
    public float completionTime;
}
