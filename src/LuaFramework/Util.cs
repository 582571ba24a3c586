using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace LuaFramework {
    /// <summary>
    /// Paths, network state, language, time and md5 helpers of the framework.
    /// </summary>
    public static class Util {
        /// <summary>
        /// One instance for every coroutine that waits for the end of a frame.
        /// </summary>
        public static readonly WaitForEndOfFrame _WaitForEndOfFrame = new WaitForEndOfFrame();

        /// <summary>
        /// The writable data folder that the resource package is extracted into; ends with '/'.
        /// </summary>
        public static string DataPath {
            get {
                return Application.persistentDataPath + "/" + AppConst.AppName.ToLower() + "/";
            }
        }

        /// <summary>
        /// The temporary folder; ends with '/'.
        /// </summary>
        public static string TempPath {
            get {
                return Application.temporaryCachePath + "/";
            }
        }

        /// <summary>
        /// The content shipped inside the app (StreamingAssets); ends with '/'. An app shipped
        /// without StreamingAssets.zip reads the one Upgrade downloads into TempPath + "download/".
        /// </summary>
        public static string AppContentPath() {
            string path = Application.streamingAssetsPath + "/";
            return File.Exists(path + AppConst.ResourcePackage) ? path : TempPath + "download/";
        }

        public static bool NetAvailable {
            get {
                return Application.internetReachability != NetworkReachability.NotReachable;
            }
        }

        /// <summary>
        /// Where "Chinese" appears in the system language name; negative when it is not Chinese.
        /// </summary>
        public static int ChineseLanguage {
            get {
                return Application.systemLanguage.ToString().IndexOf("Chinese", StringComparison.Ordinal);
            }
        }

        /// <summary>
        /// Unix time in milliseconds.
        /// </summary>
        public static long GetTime() {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        public static string md5(string source) {
            return md5bytes(Encoding.UTF8.GetBytes(source));
        }

        public static string md5file(string file) {
            using (FileStream fs = File.OpenRead(file)) {
                return md5stream(fs);
            }
        }

        public static string md5stream(Stream stream) {
            using (MD5 md5 = MD5.Create()) {
                return ToHex(md5.ComputeHash(stream));
            }
        }

        static string md5bytes(byte[] data) {
            using (MD5 md5 = MD5.Create()) {
                return ToHex(md5.ComputeHash(data));
            }
        }

        static string ToHex(byte[] hash) {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++) {
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// A screen longer than 2:1 (a notched phone screen), in either orientation.
        /// </summary>
        public static bool OuterScreenFlag() {
            return AspectRatio() > 2f;
        }

        /// <summary>
        /// A screen squarer than 3:2, as an iPad's 4:3.
        /// </summary>
        public static bool IsIpad() {
            float ratio = AspectRatio();
            return ratio > 0f && ratio < 1.5f;
        }

        /// <summary>
        /// Long side over short side, 0 while the screen has no size.
        /// </summary>
        static float AspectRatio() {
            float longSide = Mathf.Max(Screen.width, Screen.height);
            float shortSide = Mathf.Min(Screen.width, Screen.height);
            if (shortSide <= 0f) {
                return 0f;
            }
            return longSide / shortSide;
        }
    }
}
