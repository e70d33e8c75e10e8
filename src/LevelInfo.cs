/*
 * Holds a level's unlock flag and star count, defaulting to locked with zero stars.
 */
using UnityEngine;

public class LevelInfo
{
    public bool unlock;
    public int star;

    public LevelInfo() {
        unlock = false;
        star = 0;
    }
    public LevelInfo(bool _unlock)
    {
        unlock = _unlock;
        star = 0;
    }
    public LevelInfo(bool _unlock, int sao)
    {
        unlock = _unlock;
        star = sao;
    }

}
