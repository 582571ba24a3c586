using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace ixteria
{
    public class MyIAP : MonoSingleton<MyIAP>, IStoreListener
    {
        // 苹果平台特有功能的扩展
        private IAppleExtensions m_AppleExtensions;
        // Purchasing来自Unity IAP的主目录
        private static IStoreController m_StoreController;
        // 此功能可检索Unity IAP配置的产品
        private static IExtensionProvider m_StoreExtensionProvider;

        private CrossPlatformValidator validator;

        static Action<bool> ibg;

        public Dictionary<string, string> pirceDIc = new Dictionary<string, string>();


        public Dictionary<string, string> currencyTypeDIc = new Dictionary<string, string>();

        public Dictionary<string, string> currencyNumDIc = new Dictionary<string, string>();

        private void Start()
        {
            IsInitializePurchasing();
        }




        /// <summary>
        /// 判断商店狀態是否為初始化
        /// </summary>
        public void IsInitializePurchasing()
        {
            //如果未初始化，请初始化
            if (!IsInitialized())
            {
                InitializePurchasing();
            }
            else
            {
                Debug.Log(string.Format("<color=yellow> 商店 已经初始化 </color>"));
            }
        }



        /// <summary>
        ///initioze the purchase process
        /// </summary>
        private void InitializePurchasing()
        {
            Debug.Log(string.Format("<color=yellow> 支付初始化真正开始InitializePurchasing </color>"));
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            builder.AddProduct("shop2", ProductType.Consumable);
            builder.AddProduct("shop3", ProductType.Consumable);
            builder.AddProduct("shop4", ProductType.Consumable);
            builder.AddProduct("shop5", ProductType.Consumable);
            builder.AddProduct("shop6", ProductType.Consumable);
            builder.AddProduct("shop7", ProductType.Consumable);
            builder.AddProduct("shop8", ProductType.Consumable);
            builder.AddProduct("shop9", ProductType.Consumable);
            builder.AddProduct("shop10", ProductType.Consumable);
            builder.AddProduct("shop11", ProductType.Consumable);
            builder.AddProduct("shop12", ProductType.Consumable);
            builder.AddProduct("shop13", ProductType.Consumable);

            //开始初始化
            UnityPurchasing.Initialize(this, builder);


            //苹果和谷歌计费点验证
            validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        }

        /// <summary>
        ///check whether costore and pay extension has be init
        /// </summary>
        /// <returns></returns>
        public bool IsInitialized()
        {
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        /// <summary>
        /// 返回付费点对应的价格
        /// </summary>
        /// <param name="id">ID.</param>
        public string GetPriceById(string id)
        {
            string currency = "";
            if (pirceDIc.TryGetValue(id, out currency))
            {
                return currency;
            }
            else
            {
                Debug.Log("未找到对应计费点" + id);
                return "0.0";
            }
        }

        /// <summary>
        /// 获取购买的货币类名
        /// </summary>
        /// <returns>The currency type.</returns>
        /// <param name="id">Identifier.</param>
        public string GetCurrencyType(string id)
        {
            string currency = "";
            if (currencyTypeDIc.TryGetValue(id, out currency))
            {
                return currency;
            }
            else
            {
                Debug.Log("未找到对应计费点" + id);
                return "";
            }
        }

        /// <summary>
        /// 获取付费点货币数目.
        /// </summary>
        /// <returns>The currency number.</returns>
        /// <param name="id">Identifier.</param>
        public string GetCurrencyNum(string id)
        {
            string currency = "";
            if (currencyNumDIc.TryGetValue(id, out currency))
            {
                return currency;
            }
            else
            {
                Debug.Log("未找到对应计费点" + id);
                return "0.0";
            }
        }


        /// <summary>
        /// products by the productId
        /// </summary>
        /// <param name="productId"></param>
        public void BuyProduct(string id, string orderID = "")
        {
            Debug.Log(string.Format("<color=yellow> 商品ID :{0}   透传参数: {1} </color>", id, orderID));
            BuyProductID(id, orderID);
        }

        void BuyProductID(string productId, string orderID = "")
        {
            if (IsInitialized())
            { 
                Product product = m_StoreController.products.WithID((productId));
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    m_StoreController.InitiatePurchase(product, orderID);
                }
                else
                {
                    Debug.Log("BuyProductID:失败。未购买产品，或未找到或无法购买");
                    PlayVerification.Instance.PurchaseFail();
                }
            }
            else
            {
                Debug.Log("BuyProductID失败。没有初始化");
                PlayVerification.Instance.PurchaseFail();
            }
        }

        //商品ID初始化
        public static string kProductIDNonConsumable = "removeads";
        public static string kProductIDWeapon = "weapon";
        public static string kProductIDSubscription = "subscription";

        /// <summary>
        /// Restore purchases for iOS.
        /// </summary>
        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases失败。没有初始化。");
                return;
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");

                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                apple.RestoreTransactions((result) =>
                {
                    Debug.Log("RestorePurchases continuing: " + result +
                              ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                Debug.Log("：RestorePurchases失败。此平台不支持。当前的 = " + Application.platform);
            }
        }

        /// <summary>
        ///This will be called when Unity IAP has finished initialising.
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="extensions"></param>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("初始化内购成功");
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;

            foreach (var item in controller.products.all)
            {
                if (item.availableToPurchase)
                {
                    Debug.Log(string.Join(" - ",
                        new[]
                        {
                            item.definition.id, 
                            item.metadata.localizedTitle, 
                            item.metadata.localizedDescription,  
                            item.metadata.isoCurrencyCode,
                            item.metadata.localizedPrice.ToString(),
                            item.metadata.localizedPriceString
                        }));
                    pirceDIc.Add(item.definition.id, item.metadata.localizedPriceString);
                    currencyNumDIc.Add(item.definition.id, item.metadata.localizedPrice.ToString());
                    currencyTypeDIc.Add(item.definition.id, item.metadata.isoCurrencyCode);
                }
            }
        }
        ///   <summary>
		///   Called when Unity IAP encounters an unrecoverable initialization error.
		///
		///   Note that this will not be called if Internet is unavailable; Unity IAP
		///   will attempt initialization until it becomes available.
		///   </summary>
		///   <param name="error"></param>
		public void OnInitializeFailed(InitializationFailureReason error)
        {
            m_StoreController = null;
            m_StoreExtensionProvider = null;
            Debug.Log("初始化账单失败!");
            switch (error)
            {
                case InitializationFailureReason.AppNotKnown:
                    Debug.LogError("您的应用程序是否正确上传到相关的发布控制台?");
                    break;
                case InitializationFailureReason.PurchasingUnavailable:
                    Debug.Log("计费禁用");
                    break;
                case InitializationFailureReason.NoProductsAvailable:
                    Debug.Log("没有可供购买的产品!");
                    break;
            }
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Debug.Log(string.Format("<color=red> 商品唯一id :{0}</color>", e.purchasedProduct.definition.id));
            Debug.Log("交易id : " + e.purchasedProduct.transactionID);

#if (UNITY_ANDROID || UNITY_IOS || UNITY_STANDALONE_OSX) && !UNITY_EDITOR
            //苹果和谷歌收据本地验证
            try
            {
                validator.Validate(e.purchasedProduct.receipt);
            }
            catch (IAPSecurityException ex)
            {
                Debug.Log("收据验证失败: " + ex.Message);
                PlayVerification.Instance.PurchaseFail();
                return PurchaseProcessingResult.Complete;
            }
#endif

            var payJd = JsonMapper.ToObject(e.purchasedProduct.receipt);

            Debug.Log("jd data=" + payJd["Store"]);

             var json =  payJd.ToJson();

            Debug.Log(string.Format("<color=yellow> 收据: {0}</color>", json));

            var payload = payJd["Payload"].ToString();

            JsonData p = JsonMapper.ToObject(payload);

            Debug.Log("json data=" + p["json"]);


            string token = "默认";
            string packageName = "默认";
            string orderId = "默认";
            string developerPayload = "默认";
            if (p["json"] != null)
            {
                JsonData payJd1 = JsonMapper.ToObject(p["json"].ToString());

                Debug.Log("jd token=" + payJd1["purchaseToken"]);
                token = payJd1["purchaseToken"].ToString();

                packageName = payJd1["packageName"].ToString();

                orderId = payJd1["orderId"].ToString();

                developerPayload = payJd1["developerPayload"].ToString();
            }
            else
            {
                Debug.Log(string.Format("<color=red> payJd1[json] == null </color>"));
            }
            

            PlayVerification.Instance.GoogleVerification(e, token);



            return PurchaseProcessingResult.Complete;
        }


        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                product.definition.storeSpecificId, failureReason));
            PlayVerification.Instance.PurchaseFail();
            
        }
    }
}
