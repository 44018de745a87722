using System;
using System.IO;
using UnityEngine;

public static class DataSaver
{
    // Appends the data and a line break to persistentDataPath/folder/fileName.
    public static void SaveDataText(string data, string fileName, string folder)
    {
        string path = Path.Combine(Application.persistentDataPath, folder);
        Directory.CreateDirectory(path);
        File.AppendAllText(Path.Combine(path, fileName), data + Environment.NewLine);
    }
}
