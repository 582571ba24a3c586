using UnityEngine;

namespace LuaFramework {
    /// <summary>
    /// These are compile-time constants, so changing one means rebuilding every assembly that reads
    /// it; the server addresses are settings that a run points at its servers.
    /// </summary>
    public class AppConst {
        /// <summary>
        /// if debug mode
        /// </summary>
        public const bool DebugMode = false;

        /// <summary>
        /// if run example scence && DebugMode = false
        /// </summary>
        public const bool ExampleMode = false;

        /// <summary>
        /// if app update mode
        /// </summary>
        public const bool UpdateMode = false;

        /// <summary>
        /// if use lua bundle
        /// </summary>
        public const bool LuaBundleMode = true;

        public const bool LuaByteMode = true;

        /// <summary>
        /// if app check network
        /// </summary>
        public const bool CheckNetwork = true;

        /// <summary>
        /// if app check update version
        /// </summary>
        public const bool CheckVersion = true;

        /// <summary>
        /// if use resources mode
        /// </summary>
        public const bool ResourcesMode = true;

        public const bool Subpackage = false;

        /// <summary>
        /// Version File name
        /// </summary>
        public const string VersionFileName = "version.bin";

        /// <summary>
        /// turn on ADs, will best off if you not used ADs
        /// </summary>
        public const bool AdsEnable = true;

        public const int TimerInterval = 1;
        public const int PhoneFrameRate = 60;
        public const string AppName = "MOC";
        public const string LuaTempDir = "Lua/";
        /// <summary>
        /// This evaluates to "MOC_".
        /// </summary>
        public const string AppPrefix = AppName + "_";
        public const string ExtName = ".unity3d";
        public const string AssetDir = "StreamingAssets";
        public const string ResourcePackage = "StreamingAssets.zip";

        public const string ResourcePackageMd5 = "a53c32d10d7c0740ba01ed0fdc08f4f8";
        public static string WebUrl = "http://dev.game-studio.example/moc/patch/";
        public static string CheckUrl = "http://dev.game-studio.example/moc/version/";
        public static string StreamingAssetsUrl = "http://dev.game-studio.example/moc/stream/";
        public static string CdkUrl = "http://dev.game-studio.example/moc/cdk/";
        public static string PayUrl = "https://pay.store-server.example/index.php/Home/";
        public const float Timeout = 15;
        public const int MaxRetryCount = 1;

        /// <summary>
        /// Rebuilt on every read, giving "&lt;dataPath&gt;/LuaFramework".
        /// </summary>
        public static string FrameworkRoot {
            get {
                return Application.dataPath + "/LuaFramework";
            }
        }

        /// <summary>
        /// Empty or zero until assigned at runtime.
        /// </summary>
        public static string UserId = string.Empty;
        public static int SocketPort = 0;
        public static string SocketAddress = string.Empty;

        public static string PrivateKey {
            get {
                return "PRIVATE_KEY_PLACEHOLDER";
            }
        }

        /// <summary>
        /// Uses the .NET RSA XML key format, with Modulus and Exponent in base64.
        /// </summary>
        public static string PublicKey {
            get {
                return "<RSAKeyValue><Modulus>uoo4OGHq5sjemZLNFsNgnNmgy/sdIzvqra2ljE3k8CjjiIwwXLlaovQt3VzoASJmyvlSBkhRWG5DXKPqK6tFGBXGtcdESfvUBwFFbesPgnqrmseAAGjF5b3y/C0BXzIrWYsbNtyRemU5mco3eGX15RLrsZK0EFmrACaB4NRZeEs=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
            }
        }

        /// <summary>
        /// Evaluated once, when AppConst is first initialized. Later reads of FrameworkRoot do not
        /// update these stored paths.
        /// </summary>
        public static string[] luaDirs = {
            FrameworkRoot + "/Lua",
            FrameworkRoot + "/ToLua/Lua",
            Application.dataPath + "/Scripts"
        };
    }
}
