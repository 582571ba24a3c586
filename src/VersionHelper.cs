/*
 * Supplies version facts for update checks: the app version comes from Unity, and the resource
 * version and patch index are read once from text files under Util.DataPath and cached. The patch
 * index and md5 from the stored version answer are parsed again on every read. Reset clears both
 * cached values so the next read loads them from disk again.
 */
using System.IO;
using LuaFramework;
using UnityEngine;

public class VersionHelper
{
    static string s_zipVersion;
    static string s_resVersion;
    static string s_patchIndex;

    public static void Reset()
    {
        s_resVersion = null;
        s_patchIndex = null;
    }

    public static string AppVersion
    {
        get
        {
            return Application.version;
        }
    }

    public static string ResVersion
    {
        get
        {
            // If the file is missing the cache stays null, so every read checks the disk again
            // until the file appears.
            if (s_resVersion == null)
            {
                string folder = Util.DataPath + "ResVersion.txt";
                Debug.Log("path: " + folder);
                if (File.Exists(folder))
                {
                    // Removes CRLF pairs and surrounding whitespace, so "1.2.3\r\n" becomes
                    // "1.2.3".
                    s_resVersion = File.ReadAllText(folder).Replace("\r\n", string.Empty).Trim();
                    Debug.Log("path: " + folder + " =================  " + s_resVersion);
                }
            }
            return s_resVersion;
        }
    }

    public static string PatchIndex
    {
        get
        {
            if (s_patchIndex == null)
            {
                string folder = Util.DataPath;
                if (File.Exists(folder + "PatchIndex.txt"))
                {
                    s_patchIndex = File.ReadAllText(folder + "PatchIndex.txt").Replace("\r\n", string.Empty).Trim();
                }
            }
            return s_patchIndex;
        }
    }

    /// <summary>
    /// The patch index and the md5 of StreamingAssets.zip in the stored answer of the version check
    /// (version.bin in the save folder, "patchIndex$md5"); read on each use, as each check rewrites
    /// it. Empty without an answer.
    /// </summary>
    public static string NewPatchIndex { get { return AnswerPart(0); } }
    public static string ResMd5 { get { return AnswerPart(1); } }

    static string AnswerPart(int index)
    {
        string file = Application.persistentDataPath + "/" + AppConst.VersionFileName;
        // If the file holds "12$abc", part 0 is "12" and part 1 is "abc". A missing file gives an
        // empty array.
        string[] parts = File.Exists(file) ? File.ReadAllText(file).Split('$') : new string[0];
        // An index past the last part gives an empty string rather than throwing, so a file
        // holding just "12" leaves ResMd5 empty.
        return parts.Length > index ? parts[index].Trim() : string.Empty;
    }

    public static string Platform
    {
        get
        {
            // Windows, Android and WP8 share one label, and OSX and iPhone share another. Every
            // other platform maps to "unknown".
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.Android:
                case RuntimePlatform.WP8Player:
                    return "win_andoid";
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.IPhonePlayer:
                    return "macosx";
                default:
                    return "unknown";
            }
        }
    }
}
