/// <summary>
/// Holds saved level progress, loaded lazily through Inst from CSaveLoad under the name in FILE.
/// </summary>
[System.Serializable]
public class CSaveGame
{
    const string FILE = "save";

    static CSaveGame m_Inst;
    public static CSaveGame Inst
    {
        get
        {
            if (m_Inst == null)
                Load();
            return m_Inst;
        }
    }

    /// <summary>
    /// Highest unlocked level; CMainMenu enables buttons up to this index.
    /// </summary>
    public int level;
    public int currentLevel;

    public static void Load()
    {
        m_Inst = new CSaveGame();
        CSaveLoad.Load(ref m_Inst, FILE);
    }

    public static void Save()
    {
        CSaveLoad.Save(m_Inst, FILE);
    }
}
