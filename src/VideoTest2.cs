using UnityEngine;
using UnityEngine.Video;

public class VideoTest2 : MonoBehaviour
{
    public VideoPlayer videoPlayer;

    [SerializeField] private string foldPath;

    [SerializeField] private string format = ".ogv";
    [SerializeField] private string videoName = "3";

    /// <summary> 
    /// 
    /// 播放 
    /// </summary>
    void Start()
    {
        videoPlayer.url = GetFilePath(foldPath, videoName, format);
        videoPlayer.Play();
    }

    /// <summary>
    /// Debug button that calls Play again on the URL set in Start.
    /// </summary>
    void OnGUI()
    {
        if (GUILayout.Button("Play"))
        {
            videoPlayer.Play();
        }
    }

    /// <summary>
    /// 通过给定得文件名和类型，返回不同平台下的路径
    /// </summary>
    /// <returns>The file path.</returns>
    /// <param name="fileName">File name.</param>
    /// <param name="fileFormat">File format.</param>
    private string GetFilePath(string foldPath, string fileName, string fileFormat = ".ogv")
    {
        string filePath;


        if (!string.IsNullOrEmpty(foldPath))
        {
            filePath = "jar:file://" + Application.dataPath + "!/assets/" + foldPath + "/" + fileName + fileFormat;
        }
        else
        {
            filePath = "jar:file://" + Application.dataPath + "!/assets/" + fileName + fileFormat;
        }


        // On Android the video stays in the package (the apk's assets), at the path above.
        if (Application.platform == RuntimePlatform.Android) return filePath;

        // Elsewhere the returned path is this one, under Application.dataPath/StreamingAssets and built
        // from the videoName field. An empty foldPath puts the file directly in StreamingAssets.
        if (!string.IsNullOrEmpty(foldPath))
        {
            filePath = Application.dataPath + "/StreamingAssets/" + foldPath + "/" + videoName + fileFormat;
        }
        else
        {
            filePath = Application.dataPath + "/StreamingAssets/" + videoName + fileFormat;
        }


        return filePath;
    }
}
