/*
 * Writes text to a file named pathSave in the current user's Desktop folder, replacing any file of
 * that name already there.
 */
using System;
using System.IO;

namespace RecoveryTools.Core.Helpers;

public static class SaveDesktopHelper
{
    public static void SaveFileDesktop(string pathSave, string str)
    {
        string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        string filePath = Path.Combine(desktopPath, $"{pathSave}");
        File.WriteAllText(filePath, str);
    }
}
