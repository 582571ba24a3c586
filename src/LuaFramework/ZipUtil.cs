using Ionic.Zip;

namespace LuaFramework {
    /// <summary>
    /// Extracts a zip archive with DotNetZip.
    /// </summary>
    public static class ZipUtil {
        /// <summary>
        /// Extracts every entry of zipFile under outDir, replacing files that exist.
        /// </summary>
        public static void Unzip(string zipFile, string outDir) {
            using (ZipFile zip = ZipFile.Read(zipFile)) {
                zip.ExtractAll(outDir, ExtractExistingFileAction.OverwriteSilently);
            }
        }
    }
}
