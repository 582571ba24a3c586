using LuaFramework;
using LuaFramework.Network;
using UnityEngine;

/// <summary>
/// Sends a CDK (gift code) with the device id to the CDK server (AppConst.CdkUrl) and passes the
/// answer to Lua as "CDKVerify": the server's text, or an empty string when the request failed.
/// </summary>
public class CDKStartCoroutine : MonoBehaviour
{
    public void CdkVerifyStart(string deviceId, string key)
    {
        WWWForm form = new WWWForm();
        form.AddField("device_id", deviceId);
        form.AddField("cdk", key);
        new HttpsHelper().HttpsRequest(AppConst.CdkUrl, form, OnCdkVerify);
    }

    private void OnCdkVerify(int error, string text)
    {
        Debug.Log("CDK verify: " + error + " " + text);
        ForLuaHelper.SendMsgToLua("CDKVerify", error == 0 ? text : string.Empty);
    }
}
