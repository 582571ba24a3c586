/*
 * Extracts the packaged StreamingAssets.zip into Util.DataPath and reports progress to GameManager
 * as "UpdateExtract" messages, picking the method by platform. In the editor and on Android, UnZip
 * runs UnzipWithPath as a GameManager coroutine. That coroutine streams the entries one by one
 * through UnzipFile and yields after each one. Android first reads the archive bytes through WWW
 * and unpacks them from memory. Other platforms unzip on a background thread with ZipUtil, while
 * the coroutine polls the shared unzipFlag and unzipError fields and sends a timed estimate
 * instead of a real entry count.
 */
using System;
using System.IO;
using System.Collections;
using Ionic.Zip;
using UnityEngine;

namespace LuaFramework
{
    public class ResourceUnzipper
    {
        private int totalCount;
        private int doneCount;
        /// <summary>
        /// Entries extracted between frame yields; at 1, UnzipWithPath waits for the end of a frame
        /// after every entry.
        /// </summary>
        private int indicatorStep = 1;
        private string testString = string.Empty;
        private GameManager m_manager;
        /// <summary>
        /// Total entry count used as the divisor for the percentage in UnzipWithPath.
        /// </summary>
        public float count;

        public ResourceUnzipper(GameManager manager)
        {
            m_manager = manager;
        }
        /// <summary>
        /// Shared with the worker thread: unzipFlag is true while ZipUtil.Unzip runs, and
        /// unzipError holds whatever it threw.
        /// </summary>
        private bool unzipFlag = false;
        private Exception unzipError = null;

        public IEnumerator UnZip()
        {
            string dataPath = Util.DataPath;
            string resPath = Util.AppContentPath();

            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
            {
                yield return m_manager.StartCoroutine(UnzipWithPath(resPath + "StreamingAssets.zip", dataPath, null));
                // Deletes a StreamingAssets.zip in dataPath, not the one just read from resPath;
                // File.Delete does nothing when the file is absent.
                File.Delete(dataPath + "StreamingAssets.zip");
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                // On Android the archive is read whole into memory through WWW, and those bytes
                // are handed on. UnzipWithPath therefore never opens the path as a file there.
                WWW www = new WWW(resPath + "StreamingAssets.zip");
                yield return www;

                yield return m_manager.StartCoroutine(UnzipWithPath(resPath + "StreamingAssets.zip", dataPath, www.bytes));
            }
            else
            {
                Debug.Log("UnZip Other Platform");
                // Set before the thread starts so the wait loop below runs even if the thread has
                // not begun yet. The worker clears it when Unzip returns or throws; its exception is
                // thrown here, after the wait.
                unzipFlag = true;
                System.Threading.Thread unzipThread = new System.Threading.Thread(new System.Threading.ThreadStart(OtherUnzipProccess));
                unzipThread.IsBackground = true;
                unzipThread.Start();
                // The estimate grows by 4 every 0.1 s and is sent only while below 99. That gives
                // 4, 8, ... 96 over about 2.4 s, after which the loop keeps waiting silently until
                // the thread clears the flag.
                int progress = 0;
                WaitForSeconds wait01 = new WaitForSeconds(0.1f);
                while (unzipFlag)
                {
                    progress += 4;
                    if (progress < 99)
                        m_manager.SendMessageCommand("UpdateExtract",progress);
                    yield return wait01;
                }
                if (unzipError != null)
                    throw unzipError;
            }
        }
        public IEnumerator UnzipWithPath(string path, string dstPath, byte[] ZipByte)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // On Android the divisor is the fixed value shown rather than a count read from
                // the archive. The percentage below is capped at 100 in case more entries arrive.
                count = 415;
            }
            else
            {
                using (ZipFile zipFile = new ZipFile(path))
                {
                    count = zipFile.Count;
                }
            }
            // Drops everything after the last '/', so a dataPath such as "x/data/" gives "x/data",
            // and each entry is written to "x/data/" plus its name.
            string dirPath = dstPath.Substring(0, dstPath.LastIndexOf('/'));
            ZipEntry zip = null;
            ZipInputStream zipInStream = null;

            if (ZipByte == null)
            {
                zipInStream = new ZipInputStream(File.OpenRead(path));
            }
            else
            {
                Stream streamBase = new MemoryStream(ZipByte);
                zipInStream = new ZipInputStream(streamBase);
            }

            doneCount = 0;
            try
            {
                while ((zip = zipInStream.GetNextEntry()) != null)
                {
                    UnzipFile(zip, zipInStream, dirPath);
                    doneCount++;
                    if (doneCount % indicatorStep == 0)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                    // count is a float, so this is float division: 50 entries of 415 gives 12.04,
                    // sent as 12.
                    var per = doneCount * 100 / count;
                    if (per >= 100)
                    {
                        per = 100;
                    }
                    m_manager.SendMessageCommand("UpdateExtract", (int)per);
                }
            }
            finally
            {
                // Closes the stream even when UnzipFile throws and ends the loop.
                zipInStream.Close();
            }
            // Once the loop ends, the last percentage is replaced with a text message.
            m_manager.SendMessageCommand("UpdateExtract", "Extracting ...");
        }
        private void OtherUnzipProccess()
        {
            unzipFlag = true;

            try
            {
                string appContentPath = Util.AppContentPath();
                ZipUtil.Unzip(appContentPath + "StreamingAssets.zip", Util.DataPath);
            }
            catch (Exception e)
            {
                // 线程里的异常会结束进程: 交给等待的协程抛出
                unzipError = e;
            }
            unzipFlag = false;
        }
        /// <summary>
        /// Skips entries with an empty name and creates directory entries. For a file entry it
        /// replaces any existing file and copies 2048-byte chunks until Read returns 0, which marks
        /// the end of the current entry's data. Any failure is rethrown as a plain Exception, which
        /// ends UnzipWithPath's loop.
        /// </summary>
        private static void UnzipFile(ZipEntry zip, ZipInputStream zipInStream, string dirPath)
        {
            try
            {
                if (!string.IsNullOrEmpty(zip.FileName))
                {
                    string filePath = dirPath;
                    filePath += ("/" + zip.FileName);

                    if (IsDirectory(filePath))
                    {
                        if (!Directory.Exists(filePath))
                            Directory.CreateDirectory(filePath);
                    }
                    else
                    {
                        FileStream fileStream = null;
                        if (File.Exists(filePath))
                        {
                            File.Delete(filePath);
                        }
                        fileStream = File.Create(filePath);

                        int size = 2048;
                        byte[] data = new byte[2048];

                        while (true)
                        {
                            size = zipInStream.Read(data, 0, data.Length);          
                            if (size > 0)
                            {
                                fileStream.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }
                        fileStream.Close();
                    }
                }
            }
            catch (Exception)
            {
                throw new Exception();
            }
        }
        /// <summary>
        /// An entry counts as a directory only when its path ends with '/'.
        /// </summary>
        private static bool IsDirectory(string path)
        {
            if (path[path.Length - 1] == '/')
            {
                return true;
            }
            return false;
        }

    }
}
