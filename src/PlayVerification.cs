/*
 * Runs the server side of an in-app purchase in three HTTP steps that share the orderId field.
 * IssueOrder creates an order and, on success, hands the returned product id and payload to MyIAP
 * to start the store purchase. The store result comes back through AppleVerification or
 * GoogleVerification, which post it with the same orderId to be checked. Shipments then reports
 * delivery. Every request is a form with one "data" field holding JSON, sent from a coroutine, and
 * each failure goes to PurchaseFail, which notifies the Lua shop UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using LuaFramework.Network;
using ixteria;
using UEncrypt;
using UnityEngine;
using UnityEngine.Purchasing;

public class PlayVerification : MonoSingleton<PlayVerification>
{

    /// <summary>
    /// A parsed reply: err and msg come from the inner object, and data is its nested "dat" node;
    /// any of these is null when missing.
    /// </summary>
    public class ServersData
    {
        public string err;
        public string msg;
        public JsonData data;


        public ServersData(string err, string msg, JsonData data)
        {
            this.err = err;
            this.msg = msg;
            this.data = data;
        }

    }

    private const string serversUrl = "https://pay.store-server.example";

    //下单请求接口
    private static string issueOrderUrl { get { return LuaFramework.AppConst.PayUrl + "Order/create"; } }
    //验证接口
    private static string verificationUrl { get { return LuaFramework.AppConst.PayUrl + "Order/verify"; } }
    //发货接口
    private static string shipmentsUrl { get { return LuaFramework.AppConst.PayUrl + "Order/done"; } }

    //安卓标识码
    private const string AndroidMD5 = "ANDROID_APP_CODE_PLACEHOLDER";

    //苹果标识码
    private const string IosMD5 = "IOS_APP_CODE_PLACEHOLDER";

    private Rsa rsa;

    /// <summary>
    /// Order id of the purchase in progress. DecodeIssueOrder sets it, the verification and
    /// shipment requests send it, and Shipments and PurchaseFail clear it.
    /// </summary>
    private string orderId;


    void Start()
    {
        Debug.Log(string.Format("<color=yellow> 创建RAS加解密 </color>"));
        // rsa is created only here, so Start must run before any verification reply is decoded.
        rsa = new Rsa(LuaFramework.AppConst.PrivateKey, LuaFramework.AppConst.PublicKey);
    }

    /// <summary>
    /// 创建订单
    /// </summary>
    /// <param name="productId">商品唯一ID.</param>
    public void IssueOrder(string productId)
    {
        Debug.Log("<color=green>***********  第一步 发送订单请求支付  ***********</color>");
        //=================(1) 组合请求数据 ============
        string ucode = "0";

        // The Android app code is sent whatever the platform.
        ucode = PlayVerification.AndroidMD5;

        JsonData data = new JsonData();
        data["app_code"] = ucode;
        data["version"] = Application.version;
        data["product_id"] = productId;
        data["user_code"] = CoreSystem.PrirorioDic.player.DeviceID;
        string dataJson = data.ToJson();

        //==============发送数据============

        Debug.Log(string.Format("<color=yellow> 第一步DataJson =:{0}</color>", dataJson));
        WWWForm form = new WWWForm();
        form.AddField("data", dataJson);

        StartCoroutine(OnIssueOrder(form));
    }

    IEnumerator OnIssueOrder(WWWForm form)
    {
        HttpsHelper q = new HttpsHelper();
        yield return q.HttpsRequest(issueOrderUrl, form, DecodeIssueOrder);
    }

    private void DecodeIssueOrder(int error, string text)
    {
        Debug.Log("Http请求: " + error + " 服务器返回: " + text);

        if (error != 0)
        {
            Debug.Log($"<color=red> Http请求失败 :{text}</color>");
            //出错
            PurchaseFail();
            return;
        }

        if (text == null)
        {
            //服务器返回null
            Debug.Log(string.Format("<color=yellow> 服务器返回数据是null </color>"));
            PurchaseFail();

            return;
        }

        // GetServersData returns err as null when the reply has no usable "dat". Null differs from
        // "0", so such a reply takes the failure branch.
        ServersData data = GetServersData(text);

        //err 为 "0" 是成功
        if (data.err != "0")
        {
            //失败
            Debug.Log(string.Format("<color=yellow> 第一步创建订单失败 服务器返回错误 :{0}</color>", data.msg));
            PurchaseFail();
            return;
        }

        //==========响应数据解析===========
        string payload = TryGetValue(data.data, "pay_load");

        string shopId = TryGetValue(data.data, "product_id");

        orderId = TryGetValue(data.data, "orderId");

        // All three fields must be present. The payload goes to BuyProduct as its second argument,
        // which MyIAP passes to InitiatePurchase.
        if (payload != null && (shopId != null && orderId != null))
        {
            MyIAP.Instance.BuyProduct(shopId, payload);
        }
        else
        {
            PurchaseFail();
        }
    }


    //苹果支付验证
    public void AppleVerification(PurchaseEventArgs e, string transactionReceipt)
    {
        Debug.Log("<color=green>***********第二步 苹果 支付验证 ***********</color>");

        //=================(1) 组合请求数据 ============

        JsonData data = new JsonData();
        // Reuses the orderId saved in step one, so this request is only meaningful after a
        // successful IssueOrder. The currency comes from MyIAP and is empty for a product it does
        // not know.
        data["orderId"] = orderId;
        data["currency"] = MyIAP.Instance.GetCurrencyType(e.purchasedProduct.definition.id);
        data["product_id"] = e.purchasedProduct.definition.id;
        data["receipt"] = transactionReceipt;

        data["transaction_id"] = e.purchasedProduct.transactionID;

        string dataJson = data.ToJson();

        Debug.Log(string.Format("<color=yellow> 第二步DataJson =:{0}</color>", dataJson));

        //==============发送数据============
        WWWForm form = new WWWForm();
        form.AddField("data", dataJson);

        StartCoroutine(OnVerification(form));
    }

    //谷歌支付验证
    public void GoogleVerification(PurchaseEventArgs e, string token)
    {
        Debug.Log("<color=green>***********第二步 谷歌 支付验证 ***********</color>");

        //=================(1) 组合请求数据 ============

        JsonData data = new JsonData();

        data["orderId"] = orderId;
        data["currency"] = MyIAP.Instance.GetCurrencyType(e.purchasedProduct.definition.id);
        data["product_id"] = e.purchasedProduct.definition.id;
        data["token"] = token;
        data["transaction_id"] = e.purchasedProduct.transactionID;

        string dataJson = data.ToJson();

        Debug.Log(string.Format("<color=yellow> 第二步DataJson =:{0}</color>", dataJson));

        //==============发送数据============
        WWWForm form = new WWWForm();
        form.AddField("data", dataJson);

        StartCoroutine(OnVerification(form));
    }

    IEnumerator OnVerification(WWWForm form)
    {

        HttpsHelper q = new HttpsHelper();
        yield return q.HttpsRequest(verificationUrl, form, DecodeVerification);
    }


    void DecodeVerification(int error, string text)
    {
        Debug.Log("Http请求: " + error + " 服务器返回: " + text);

        if (error != 0)
        {
            Debug.Log($"<color=red> Http请求失败 :{text}</color>");
            //出错
            PurchaseFail();
            return;
        }

        if (text == null)
        {
            //服务器返回null
            Debug.Log(string.Format("<color=yellow> 服务器返回数据是null </color>"));
            PurchaseFail();

            return;
        }

        ServersData data = GetServersData(text);

        // Unlike step one, err arrives RSA-encrypted and is compared only after decryption; msg
        // and data are used as received.
        var decry = rsa.RSADecrypt(data.err);


        Debug.Log(string.Format("<color=yellow> 原始err :{0}</color>", data.err));

        Debug.Log(string.Format("<color=yellow> 解密消息err :{0}</color>", decry));

        //解密后为 "0" 是成功
        if (decry != "0")
        {
            //失败
            Debug.Log(string.Format("<color=yellow> 第二步支付验证失败 服务器返回错误 :{0}</color>", data.msg));
            PurchaseFail();
            return;
        }

        // PurchaseSuc is reached only when the decrypted err is "0" and the reply names a product.
        string shopId = TryGetValue(data.data, "product_id");
        if (shopId != null)
        {
            PurchaseSuc(shopId);
        }
        else
        {
            PurchaseFail();
        }
    }


    //发货
    public void Shipments()
    {
        Debug.Log("<color=green>*********** 第三步 (通知服务器已发货 服务器无返回) ***********</color>");
        //=================(1) 组合请求数据 ============
        JsonData data = new JsonData();
        // This request uses the key "order_id", not "orderId" as in the earlier steps.
        data["order_id"] = orderId;
        string dataJson = data.ToJson();

        //==============发送数据============
        WWWForm form = new WWWForm();
        form.AddField("data", dataJson);



        StartCoroutine(OnShipments(form));
        // Clearing orderId here does not affect the request, because the form already holds its
        // value.
        orderId = null;
    }

    IEnumerator OnShipments(WWWForm form)
    {
        HttpsHelper q = new HttpsHelper();
        yield return q.HttpsRequest(shipmentsUrl, form, DecodeShipments);
    }

    void DecodeShipments(int error, string text)
    {
        Debug.Log("Http请求: " + error + " 服务器返回: " + text);

        // Only a transport error is acted on; the reply text is otherwise ignored.
        if (error != 0)
        {
            Debug.Log($"<color=red> Http请求失败 :{text}</color>");
            //出错
            PurchaseFail();
            return;
        }

        //只做验证
    }

    private void PurchaseSuc(string shopId)
    {
    }

    public void PurchaseFail()
    {
        // Loads the ui.shop.ShopOnClick module through Lua require and calls its PurchaseFail
        // function with no arguments.
        LuaFramework.LuaManager luaManager = (LuaFramework.LuaManager)AppFacade.Instance.GetManager<LuaFramework.LuaManager>(("LuaManager"));
        LuaInterface.LuaTable ugui = luaManager.CallFunction("require", "ui.shop.ShopOnClick")[0] as LuaInterface.LuaTable;
        (ugui["PurchaseFail"] as LuaInterface.LuaFunction).Call();

        orderId = null;
    }

    private ServersData GetServersData(string text)
    {
        // The reply is wrapped twice: the outer JSON has a "dat" string that is itself JSON
        // holding err, msg and another "dat". For example,
        // {"dat":"{\"err\":\"0\",\"msg\":\"ok\",\"dat\":{}}"} gives err "0".
        JsonData data = JsonMapper.ToObject(text);

        string dat = TryGetValue(data, "dat");

        JsonData datJd = null;
        if (dat != null)
        {
            datJd = JsonMapper.ToObject(dat);
        }

        // When the outer "dat" is absent, datJd stays null, and these lookups then throw inside
        // the helpers and return null.
        string err = TryGetValue(datJd, "err");

        string msg = TryGetValue(datJd, "msg");

        JsonData dataJd = TryGetJsonData(datJd, "dat");

        return new ServersData(err, msg, dataJd);
    }

    /// <summary>
    /// Returns the value at valueKey as a string, or null when the lookup throws, for example on a
    /// null jsonData, a missing key or a null value.
    /// </summary>
    private string TryGetValue(JsonData jsonData, string valueKey)
    {
        try
        {
            var value = jsonData[valueKey].ToString();

            Debug.Log($"<color=green> 获取到 {valueKey}: {value}</color>");
            return value;
        }
        catch (Exception)
        {
            Debug.Log($"<color=red> 尝试获取:{ valueKey }  但是不存在这个数据</color>");
            return null;
        }
    }

    /// <summary>
    /// Works like TryGetValue but returns the node itself, or null on any exception.
    /// </summary>
    private JsonData TryGetJsonData(JsonData jsonData, string valueKey)
    {
        try
        {
            return jsonData[valueKey];
        }
        catch (Exception)
        {
            Debug.Log($"<color=red> 注意这个JsonData中不包含:{valueKey}</color>");
            return null;
        }
    }
}
