/*
 * Runs the startup update sequence on GameManager coroutines. It waits for a network and asks the
 * version server about this app version. It then decides whether packaged resources must be
 * extracted to Util.DataPath, extracts them, and applies a patch before handing off with
 * GameManager.OnResourceInited. Each step starts the next by calling it, so CheckUpgrade only sets
 * the chain going. The zipDone marker in DataPath records a finished extract, and removing it
 * forces the next start to extract again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using UnityEngine;
using LuaFramework;
using Octodiff.Core;
using Octodiff.Diagnostics;

namespace LuaFramework
{
    public class Upgrade : IUpgrade
    {
        /// <summary>
        /// Marker file created in DataPath only after a complete extract; while it is missing,
        /// CheckExtractResource asks to extract again.
        /// </summary>
        private const string ZIP_FLAG_NAME = "zipDone";
        private GameManager m_gameManager = null;
        /// <summary>
        /// Counts every CheckForceUpgrade call, the first included. A failed check retries while
        /// the count is at most AppConst.MaxRetryCount; if that were 3, the fourth failure would
        /// move on to CheckExtractResource with local data.
        /// </summary>
        private int m_retryCount = 0;
        /// <summary>
        /// Set to true when a patch install starts and back to false when its download fails.
        /// </summary>
        private bool m_curVersionFlag = false;
        /// <summary>
        /// One cached 0.5 s wait, reused by every pause in this class.
        /// </summary>
        private WaitForSeconds wait05s = new WaitForSeconds(0.5f);

        public Upgrade(GameManager gameManager)
        {
            m_gameManager = gameManager;
        }

        // 检测更新
        public void CheckUpgrade()
        {
            CheckForceUpgrade();
        }

        // 强制更新检测
        public void CheckForceUpgrade()
        {
            Debug.Log(string.Format("<color=red> 检查强制更新 开始 </color>"));
            // Incremented before the coroutine starts, so the retry test in OnCheckForceUpgrade
            // sees this attempt already counted.
            m_retryCount++;
            m_gameManager.StartCoroutine(OnCheckForceUpgrade());
        }

        // 强制更新检测
        IEnumerator OnCheckForceUpgrade()
        {
            if (Util.NetAvailable == false)
            {
                // A negative Util.ChineseLanguage selects the English text, as in the other
                // two-language prompts here.
                string panelText = Util.ChineseLanguage < 0 ? "Please open WIFI or communication network!" : "请开启WIFI或数据通信网络!";
                    MonoSingleton<StartPanel>.Instance.OpenHintPanel(panelText, 
                    delegate (bool result)
                    {
                        // Answering no quits the app; otherwise the coroutine below keeps checking
                        // once per frame until a network is available.
                        if (!result)
                        {
                            Debug.Log("点击了NO!!!!!");                      
                            Application.Quit();
                    }
                        return true;
                    }, true);
                    Debug.Log("LOOP.......");
                while (Util.NetAvailable == false)
                {
                    yield return Util._WaitForEndOfFrame;
                }
            }
            var NotchedScreen = Util.OuterScreenFlag();
            Debug.Log("Notched Screen = " + NotchedScreen);
            
            if (Util.NetAvailable == false)
            {
                CheckExtractResource();
                yield break;
            }
            else
            {
                MonoSingleton<StartPanel>.Instance.ShowPrompText(Util.ChineseLanguage < 0 ? "Check version ..." : "版本检测开始 ...");
                // Sends the app version and package identifier as query arguments, for example
                // "{CheckUrl}?version=1.0&package=a.b.c".
                var url = string.Format("{0}?version={1}&package={2}", AppConst.CheckUrl, VersionHelper.AppVersion, Application.identifier);
                Debug.Log("Check version start [" + url + "] at : " + Util.GetTime());
                WWW www = new WWW(url);

                // time accumulates Time.deltaTime while waiting. Past 15 s it is set to -1 as a
                // timeout marker, which the test below treats the same as a request error.
                var time = 0f;
                while (www != null && !www.isDone)
                {
                    if (time > 15)
                    {
                        time = -1;
                        break;
                    }
                    yield return Util._WaitForEndOfFrame;
                        
                    time += Time.deltaTime;
                }
                if (www.error != null || time == -1)
                {
                    // A failed attempt either gives up and goes on to the extract check, or waits
                    // 0.5 s and starts a fresh check coroutine. Either way this coroutine ends at
                    // the yield break.
                    if(m_retryCount > AppConst.MaxRetryCount)
                    {
                        Debug.Log("CheckPackageVersion [failed]" + www.error);             
                        CheckExtractResource();
                    }
                    else
                    {
                        MonoSingleton<StartPanel>.Instance.ShowPrompText(Util.ChineseLanguage < 0 ? "Check version failed, retrying ..." : "检测版本失败, 正在重试 ...");             
                        yield return wait05s;
                        CheckForceUpgrade();
                    }

                    yield break;
                }

                // An answer containing '$' is written over version.bin in persistentDataPath. Any
                // other answer deletes version.bin, so an earlier answer is not left behind.
                if (String.Empty != www.text && www.text.Contains("$"))
                {
                    var fi = Application.persistentDataPath + "/version.bin";
                    FileStream fs = null;
                    try
                    {
                            fs = new FileStream(fi, FileMode.Create);
                        // Disposing the writer also closes fs; the catch closes fs itself only
                        // when writing failed.
                        using (StreamWriter writer = new StreamWriter(fs))
                        {
                            writer.Write(www.text);
                        }
                    }
                    catch (Exception)
                    {
                        if(fs != null)
                            fs.Close();
                    }
                }
                else
                {
                    var fi = Application.persistentDataPath + "/version.bin";
                    if (File.Exists(fi))
                        File.Delete(fi);
                }
                MonoSingleton<StartPanel>.Instance.ShowPrompText(Util.ChineseLanguage < 0 ? "Check version completed!" : "版本检测完毕");
                yield return wait05s;
                MonoSingleton<StartPanel>.Instance.ShowPrompText(String.Empty);
                Debug.Log("Check version end!" + Util.GetTime());
                CheckExtractResource();
            }
        }

        // 解压资源判断
        public void CheckExtractResource()
        {
            // All three are needed: the DataPath folder, the zipDone marker and files.txt. If any
            // is missing, this is treated as a first run.
            bool isExists = Directory.Exists(Util.DataPath) &&
              File.Exists(Util.DataPath + ZIP_FLAG_NAME) && File.Exists(Util.DataPath + "files.txt");
            Debug.Log(string.Format("<color=yellow> 解压判断 :{0}</color>", isExists));
            if (isExists)
            {
                // When the recorded resource version differs from Application.version, the marker
                // is deleted before the prompt. Quitting at the prompt then still leads to an
                // extract on the next start.
                if (VersionHelper.ResVersion != null && VersionHelper.ResVersion != Application.version)
                {
                    if (File.Exists(Util.DataPath + ZIP_FLAG_NAME))
                        File.Delete(Util.DataPath + ZIP_FLAG_NAME);
                    Debug.Log("What a fuck 3 +++" + VersionHelper.ResVersion + " != " + Application.version);
                    ShowHintOnExtractResource();
                }
                else
                {
                    // Resources are already current, so it goes straight to the patch step.
                    // StartEnd is called at once without waiting for that coroutine.
                    StartCoroutine(OnUpgradeResource());
                    MonoSingleton<StartPanel>.Instance.StartEnd(1);
                }
            }
            else
            {
                Debug.Log(string.Format("<color=red> 第一次进入游戏 需要解压资源 +++:{0}</color>", isExists));
                ShowHintOnExtractResource();
            }
        }

        /// <summary>
        /// Asks before extracting: no quits the app, yes starts OnExtractResource.
        /// </summary>
        private void ShowHintOnExtractResource()
        {
            var text = Util.ChineseLanguage < 0 ? "Extract game scene resources 101.5MB \n  process does not consume network traffic!..." : "解压游戏场景资源101.5 MB \n 解压资源不消耗网络流量 ...";
            MonoSingleton<StartPanel>.Instance.OpenHintPanel(text, delegate (bool result)
           {
               if (!result)
               {
                   Debug.Log("点击了NO!!!!!");                    
                      Application.Quit();
               }
               else
               {
                   StartCoroutine(OnExtractResource());
                   MonoSingleton<StartPanel>.Instance.StartEnd(1);
               }
               return true;

           }, true);
        }

        // 解压Resource文件
        IEnumerator OnExtractResource()
        {
            string dataPath = Util.DataPath;  //数据目录
            string resPath = Util.AppContentPath(); //游戏包资源目录
            Debug.Log(string.Format("<color=yellow>数据目录 dataPath:{0}</color>", Util.DataPath));
            Debug.Log(string.Format("<color=yellow>游戏包资源目录 resPath:{0}</color>", resPath));

            // Empties DataPath of all files and subfolders but keeps the folder itself, or creates
            // it if missing.
            if (Directory.Exists(dataPath))
            {
                DirectoryInfo direction = new DirectoryInfo(dataPath);
                FileInfo[] files = direction.GetFiles();
                for (int i = 0; i < files.Length; i++)
                {
                    File.Delete(files[i].FullName);
                }
                DirectoryInfo[] dicFiles = direction.GetDirectories();
                for (int i = 0; i < dicFiles.Length; i++)
                {
                    Directory.Delete(dicFiles[i].FullName, true);
                }
            }
            else
            {
                Directory.CreateDirectory(dataPath);
            }
            string infile = resPath + "files.txt";
            string outfile = dataPath + "files.txt";
            if (File.Exists(outfile))
            {
                File.Delete(outfile);
            }
            // 包内没有资源包时, 先从资源服务器下载 (Util.AppContentPath 随之指向下载目录)
            if (!File.Exists(Application.streamingAssetsPath + "/" + AppConst.ResourcePackage))
                yield return StartCoroutine(HttpDownload(AppConst.StreamingAssetsUrl + AppConst.ResourcePackage));
            // Extraction reports its own progress through "UpdateExtract" messages on GameManager.
            ResourceUnzipper unzipper = new ResourceUnzipper(m_gameManager);
            yield return StartCoroutine(unzipper.UnZip());

            // Deletes every .meta file in DataPath and all its subfolders after extraction.
            var files1 = Directory.GetFiles(dataPath, "*.*", SearchOption.AllDirectories);
            for (int i = 0; i < files1.Length; i++)
            {
                if (files1[i].EndsWith(".meta"))
                    File.Delete(files1[i]);
            }

            // The marker is written only after unzip and cleanup have finished. An interruption
            // before this point leaves no marker, so the next start extracts again.
            File.Create(Util.DataPath + ZIP_FLAG_NAME).Close();
            yield return new WaitForSeconds(0.1f);
            StartCoroutine(OnUpgradeResource());
        }

        // 更新Resource文件
        IEnumerator OnUpgradeResource()
        {
            Debug.Log(string.Format("<color=yellow>~~~~开始更新:{0}</color>", 111));
            // 应答里的补丁号与本地的不同时, 先安装补丁
            string newPatchIndex = VersionHelper.NewPatchIndex;
            // An empty NewPatchIndex skips patching. OnResourceInited runs afterwards whether
            // PatchToIndex finished or stopped early at one of its yield breaks.
            if (newPatchIndex.Length > 0 && newPatchIndex != VersionHelper.PatchIndex)
                yield return StartCoroutine(PatchToIndex(VersionHelper.PatchIndex, newPatchIndex));

            m_gameManager.OnResourceInited();

            yield break;
        }

        // 补丁包升级
        IEnumerator PatchToIndex(string prePatchIndex, string newPatchIndex)
        {
            Debug.Log(string.Format("<color=yellow>~~~~正在安装补丁{0}-{1}</color>", prePatchIndex, newPatchIndex));
            m_gameManager.SendMessageCommand("UpdateDownload", String.Format("正在安装补丁{0}-{1}", prePatchIndex, newPatchIndex));
            m_curVersionFlag = true;

            // With indexes "3" and "5" this gives "patch3-5.zip".
            string patchFile = String.Format("patch{0}-{1}.zip", prePatchIndex, newPatchIndex);
            // 补丁网址定位
            string patchUrl = String.Format("{0}{1}/v_{2}/{3}", AppConst.WebUrl, VersionHelper.Platform, VersionHelper.AppVersion, patchFile);
            Debug.Log(string.Format("<color=yellow>patchUrl:{0}</color>", patchUrl));
            // 从网络下载补丁包
            WWW www = new WWW(patchUrl);
            yield return www;
            // A failed download reports the error and stops before any file is touched.
            if (www.error != null)
            {
                m_gameManager.SendMessageCommand("UpdateDownload", String.Format("补丁{0}-{1}下载失败,请检查网络重试", prePatchIndex, newPatchIndex));
                m_curVersionFlag = false;
                yield break;
            }

            // 写补丁包到目标文件夹
            patchFile = Application.temporaryCachePath + "/" + patchFile;
            if (File.Exists(patchFile))
            {
                File.Delete(patchFile);
            }

            FileStream pathWriter = File.Create(patchFile);
            pathWriter.Write(www.bytes, 0, www.bytes.Length);
            pathWriter.Close();
            yield return new WaitForEndOfFrame();

            //解压补丁包到Temp目录
            string patchRoot = String.Format("{0}/{1}.{2}.patch", Application.temporaryCachePath, "MOC", Path.GetRandomFileName());
            DirectoryInfo dirInfo = new DirectoryInfo(patchRoot);
            if (dirInfo.Exists)
            {
                dirInfo.Delete(true);
            }
            dirInfo.Create();

            string deltaRoot = patchRoot + ".delta";
            dirInfo = new DirectoryInfo(deltaRoot);
            if (dirInfo.Exists)
            {
                dirInfo.Delete(true);
            }
            dirInfo.Create();

            ZipUtil.Unzip(patchFile, patchRoot);
            File.Delete(patchFile);

            //读取补丁包文件列表（删除、新增、修改）
            string[] fileList = File.ReadAllLines(patchRoot + "/update.manifest");
            for (int i = 0; i < fileList.Length; i++)
            {
                String fileName = fileList[i];
                if (fileName == string.Empty)
                    continue;

                fileName = fileName.Replace('\\', Path.DirectorySeparatorChar);
                fileName = fileName.Replace('/', Path.DirectorySeparatorChar);
                // A line without the fields its operation expects makes the index below throw and
                // ends the coroutine.
                string[] tokens = fileName.Split('|');
                string oper = tokens[0].Trim();

                if (oper == "del")
                {
                    //文件删除：删除
                    string file = Util.DataPath + tokens[1].Trim();
                    // A target outside DataPath, such as "../x", ends the whole install here.
                    // Earlier lines stay applied, and the temp folders are not removed.
                    if (!IsInsideDirectory(Util.DataPath, file))
                    {
                        //文件格式错误
                        yield break;
                    }
                    FileInfo fileInfo = new FileInfo(file);
                    if (fileInfo.Exists)
                    {
                        fileInfo.Delete();
                    }
                }
                else if (oper == "new")
                {
                    //文件增加：拷贝
                    string srcFile = tokens[1].Trim();
                    string destFile = Util.DataPath + srcFile;
                    if (!IsInsideDirectory(Util.DataPath, destFile) || !IsInsideDirectory(patchRoot, patchRoot + "/" + srcFile))
                    {
                        //文件格式错误
                        yield break;
                    }

                    // Creates missing parent folders so new files can sit in new subfolders.
                    DirectoryInfo dataDir = new FileInfo(destFile).Directory;
                    if (!dataDir.Exists)
                    {
                        dataDir.Create();
                    }

                    FileInfo fileInfo = new FileInfo(destFile);
                    if (fileInfo.Exists)
                    {
                        fileInfo.Delete();
                    }

                    File.Copy(patchRoot + "/" + srcFile, destFile);
                }
                else if (oper == "mod")
                {
                    //文件修改：比较Hash值，是否已经打过补丁了
                    string srcFile = tokens[1].Trim();
                    string dataFile = Util.DataPath + srcFile;
                    if (!IsInsideDirectory(Util.DataPath, dataFile) || !IsInsideDirectory(patchRoot, patchRoot + "/" + srcFile + ".delta"))
                    {
                        //文件格式错误
                        yield break;
                    }
                    string remoteMd5 = tokens[2].Trim();
                    // When the local md5 already matches the target, the file was patched by an
                    // earlier run and is left alone instead of being patched twice.
                    if (string.Equals(Util.md5file(dataFile), remoteMd5))
                    {
                        Debug.LogWarning("跳过已更新文件");
                        continue;
                    }

                    //比较差异：Hash不一样再搞差异更新
                    string patchFile2 = patchRoot + "/" + srcFile + ".delta";
                    string tmpFile = deltaRoot + "/" + Path.GetRandomFileName();

                    // Applies the Octodiff delta to the current file and writes the result to
                    // tmpFile. The original stays intact until the patched copy exists, and only
                    // then is it swapped in.
                    Patcher.PatchDeltaFile(dataFile, patchFile2, tmpFile);

                    File.Delete(dataFile);
                    File.Move(tmpFile, dataFile);
                }
                else
                {
                    //文件格式错误
                    yield break;
                }

                Debug.Log("fileName=" + fileName);
                // Handles one manifest line per frame.
                yield return new WaitForEndOfFrame();
            }

            // The temp folders are removed only after every manifest line has been handled.
            Directory.Delete(patchRoot, true);
            Directory.Delete(deltaRoot, true);

            m_gameManager.SendMessageCommand("UpdateDownload", String.Format("开始安装补丁{0}-{1}完成！", prePatchIndex, newPatchIndex));
        }

        /// <summary>
        /// Routes coroutines through GameManager, since this class has no Unity object of its own
        /// to run them on.
        /// </summary>
        private Coroutine StartCoroutine(IEnumerator enumerator)
        {
            return m_gameManager.StartCoroutine(enumerator);
        }

        /// <summary>
        /// Both paths are made absolute, and the root gets a trailing separator. That way "/d/app"
        /// does not match "/d/app2/x", and "/d/app/../b" resolves to "/d/b" and fails the ordinal
        /// prefix test.
        /// </summary>
        private static bool IsInsideDirectory(string baseDir, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
        }

        /// <summary>
        /// Resumable download of StreamingAssets.zip with up to 3 tries. A HEAD request gets the
        /// total length, a partial file is resumed with a Range request, and the result becomes
        /// StreamingAssets.zip only when its md5 matches VersionHelper.ResMd5 (from the stored answer).
        /// </summary>
        IEnumerator HttpDownload(string url)
        {
            for (int retryCount = 0; retryCount < 3; retryCount++)
            {
                // Each try starts over with a new HEAD request; a HEAD failure leaves totalLen at
                // 0 and skips straight to the next try.
                long lStartPos = 0;
                double totalLen = 0;
                try
                {
                    Debug.Log("download url " + url);
                    HttpWebRequest myRequest = (HttpWebRequest)HttpWebRequest.CreateDefault(new Uri(url));
                    myRequest.Method = "HEAD";
                    HttpWebResponse myResponse = (HttpWebResponse)myRequest.GetResponse();
                    if (myResponse.StatusCode == HttpStatusCode.OK)
                        totalLen = myResponse.ContentLength;//根据响应得到文件大
                    myResponse.Close();
                }
                catch (Exception e)
                {
                    Debug.LogError("Download ContentLength error:" + e);
                }

                if (totalLen > 0)
                {
                    var saveDir = Util.TempPath + "download/";
                    if (!Directory.Exists(saveDir))
                    {
                        Directory.CreateDirectory(saveDir);
                    }
                    string saveFile = saveDir + "StreamingAssets.zip";
                    // A finished file whose md5 matches ends the download at once; a stale one is
                    // deleted and fetched again.
                    if (File.Exists(saveFile))
                    {
                        // 比较MD5
                        FileStream fso = File.OpenRead(saveFile);
                        string md5Value = Util.md5stream(fso);
                        fso.Close();
                        if (VersionHelper.ResMd5.Equals(md5Value))
                        {
                            Debug.Log("Download ok!");
                            yield break;
                        }
                        else
                        {
                            File.Delete(saveFile);
                        }
                    }
                    // The partial file is named after Application.version, for example
                    // "1.0.3.zxt", so each app version resumes only its own partial download.
                    string tempFile = saveDir + Application.version + ".zxt";

                    FileStream fs;
                    Debug.Log("Download temp file " + tempFile);
                    if (File.Exists(tempFile))
                    {
                        // OpenWrite starts at position 0, so seeking by the file length from the
                        // current position moves to the end, and new bytes append.
                        fs = File.OpenWrite(tempFile);
                        lStartPos = fs.Length;
                        fs.Seek(lStartPos, SeekOrigin.Current); // 移动文件流中的当前指针  
                    }
                    else
                    {
                        fs = new FileStream(tempFile, FileMode.Create);
                        lStartPos = 0;
                    }

                    Debug.Log("totalLen=" + totalLen + " lStartPos=" + lStartPos);
                    if (lStartPos < totalLen)
                    {
                        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                        // Asks only for the bytes after those already saved; a fresh file sends no
                        // Range header.
                        if (lStartPos > 0)
                            request.AddRange((int)lStartPos); //设置Range值
                        double downloadLen = lStartPos;

                        //向服务器请求，获得服务器回应数据流  
                        HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            if (totalLen != response.ContentLength)
                            {
                                Debug.LogError("Download ContentLength " + totalLen + " != " + response.ContentLength);
                                yield return false;
                            }
                        }
                        else
                        {
                            Debug.Log("Download StatusCode = " + response.StatusCode);
                            yield return false;
                        }

                        Debug.Log("totalLen=" + totalLen + "  status=" + response.StatusCode);
                        Stream ns = response.GetResponseStream();

                        byte[] nbytes = new byte[0xFFFF];
                        int nReadSize = 0;
                        nReadSize = ns.Read(nbytes, 0, (int)nbytes.Length);
                        while (nReadSize > 0)
                        {
                            try
                            {
                                fs.Write(nbytes, 0, nReadSize);
                                downloadLen += nReadSize;
                                // For example, 25 MB of 100 MB gives 25, and 33.333 rounds to one
                                // decimal and is sent as "33.3".
                                double progress = downloadLen / totalLen * 100;
                                var progressStr = string.Empty + Math.Round(progress, 1);
                                m_gameManager.SendMessageCommand("UpdateDownload", progressStr);
                                nReadSize = ns.Read(nbytes, 0, (int)nbytes.Length);
                            }
                            catch (Exception e)
                            {
                                Debug.LogError("Download error:" + e);
                                // 读写出错(如断网)结束这次下载, 已写入的部分留给下次续传
                                nReadSize = 0;
                            }
                            // Yields after each chunk of up to 65535 bytes so the frame can
                            // continue between reads.
                            yield return false;
                        }

                        ns.Close();
                    }
                    fs.Close();

                    if (File.Exists(tempFile))
                    {
                        fs = File.OpenRead(tempFile);
                        long fileLenth = fs.Length;
                        string md5Value = Util.md5stream(fs);
                        fs.Close();
                        // The file is moved only when its size equals the HEAD length and its md5
                        // matches. An md5 mismatch, or a file longer than the HEAD length, deletes
                        // the partial file, so the next try starts from byte 0.
                        if (fileLenth == totalLen && totalLen > 0)
                        {
                            Debug.Log(tempFile);
                            Debug.Log(saveFile);
                            try
                            {
                                if (VersionHelper.ResMd5.Equals(md5Value))
                                {
                                    File.Move(tempFile, saveFile);
                                    Debug.Log("Download ok!");
                                    yield break;
                                }
                                else
                                {
                                    File.Delete(tempFile);
                                    Debug.Log("Download error : md5 not match " + md5Value + " != " + VersionHelper.ResMd5);
                                }
                            }
                            catch (Exception e)
                            {
                                Debug.LogError("Download move file error:" + e);
                            }
                        }
                        else
                        {
                            Debug.LogError("Download move file error: size " + fileLenth + "<" + totalLen);
                            if (fileLenth > totalLen)
                                File.Delete(tempFile);
                        }
                    }
                }
                // After three tries without a match, the coroutine ends without a
                // StreamingAssets.zip, and OnExtractResource goes on to unzip regardless.
                Debug.Log("Download retry " + retryCount);
            }
        }
    }
}
