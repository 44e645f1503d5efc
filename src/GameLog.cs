using System;
using System.IO;

public class GameLog
{
    static GameLog instance = null;

    public static GameLog Instance()
    {
        if (instance == null)
            instance = new GameLog();
        return instance;
    }

    /// <summary>
    /// Appends a dated line to log.txt in the persistent data folder.
    /// </summary>
    public void LogError(string str)
    {
        lock (this)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + str + Environment.NewLine;
            File.AppendAllText(PathUtil.GetPersistentDataPath("/log.txt"), line);
        }
    }
}
