/*
 * Drives in-app purchases and gift codes through LuaToCHelper and MyIAP against a local payment
 * server, which the first Boot starts and a static field keeps for the later tests. After every
 * boot the server's pay and CDK URLs are written into AppConst. Results are read from the log:
 * RunUntil steps frames until a given text is logged or ten seconds pass, and it fails the test if
 * the text never appears. Store behaviour comes from the StandardPurchasingModule test flags and
 * receipt.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using ixteria;
using LuaFramework;
using LuaInterface;
using StandIns;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Player = UnityEngine.Player;

namespace Program.Tests
{
    [Collection("Game")]
    public class PurchaseTests
    {
        static PaymentServer server;
        static string folder;

        // Boots, points the game at the payment stand-in, and clears what a new process would not hold.
        static void Boot()
        {
            TestBoot.Boot();
            // The server and its temp folder are created only on the first call; the folder is
            // where the server looks for cdk.txt.
            if (server == null) server = PaymentServer.Start(0, folder = Directory.CreateTempSubdirectory("payment").FullName);
            // The URLs are written on every call, after the boot.
            AppConst.PayUrl = server.PayUrl;
            AppConst.CdkUrl = server.CdkUrl;
        }

        /// <summary>
        /// Each step sleeps 1 ms, so the HTTP replies have real time to arrive; passing the text as
        /// the assertion message names what was never logged.
        /// </summary>
        static void RunUntil(string part)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!TestBoot.Logged(part) && clock.ElapsedMilliseconds < 10000)
            {
                Player.Step();
                Thread.Sleep(1);
            }
            Assert.True(TestBoot.Logged(part), part);
        }

        [Fact]
        public void InitialisingCachesTheProducts()
        {
            Boot();
            LuaToCHelper.IsInitializePurchasing();

            Assert.True(LuaToCHelper.IsInitialized());
            // Initialising fills pirceDIc with 12 products, and the currency and price lookups
            // then give "0", "" and "0.0" for these ids.
            Assert.Equal(12, MyIAP.Instance.pirceDIc.Count);
            Assert.Equal("0", LuaToCHelper.GetCurrencyNum("shop13"));
            Assert.Equal("", LuaToCHelper.GetPriceById("shop2"));
            Assert.Equal("0.0", LuaToCHelper.GetPriceById("shop1"));
        }

        [Fact]
        public void UnpaidPurchaseEndsInLuaPurchaseFail()
        {
            Boot();
            // A Lua chunk that returns nothing answers "lua done".
            Assert.Equal("lua done", Host.Program.Lua("LuaToCHelper.IsInitializePurchasing() LuaToCHelper.IssueOrder('shop2')"));

            RunUntil("ShopOnClick.PurchaseFail");
            Assert.True(TestBoot.Logged("no store, purchase of shop2 fails"));
        }

        [Fact]
        public void PaidPurchaseIsRefusedAtVerification()
        {
            Boot();
            LuaToCHelper.IsInitializePurchasing();
            // The store reports the purchase as paid and returns a Google Play style receipt whose
            // Payload is JSON holding the inner purchase JSON as a string; verification then
            // refuses it.
            StandardPurchasingModule.TestPaid = true;
            string json = JsonSerializer.Serialize(new { orderId = "GPA.1", packageName = "p", purchaseToken = "token", developerPayload = "1" });
            StandardPurchasingModule.TestReceipt = JsonSerializer.Serialize(new { Store = "GooglePlay", Payload = JsonSerializer.Serialize(new { json }) });
            LuaToCHelper.IssueOrder("shop3");

            RunUntil("ShopOnClick.PurchaseFail");
            Assert.True(TestBoot.Logged("receipt not verified"));
            Assert.True(TestBoot.Logged("第二步支付验证失败"));
        }

        [Fact]
        public void UnknownProductEndsInPurchaseFail()
        {
            Boot();
            LuaToCHelper.IsInitializePurchasing();
            LuaToCHelper.IssueOrder("shop1");

            RunUntil("ShopOnClick.PurchaseFail");
            Assert.True(TestBoot.Logged("BuyProductID:失败"));
        }

        [Fact]
        public void NoPaymentServerEndsInPurchaseFail()
        {
            Boot();
            // Nothing listens on loopback port 1, so the HTTP request fails.
            AppConst.PayUrl = "http://127.0.0.1:1/";
            LuaToCHelper.IssueOrder("shop2");

            RunUntil("ShopOnClick.PurchaseFail");
            Assert.True(TestBoot.Logged("Http请求失败"));
        }

        [Fact]
        public void DeliveryReachesTheServer()
        {
            Boot();
            // Shipments reports deliveries to the server, which answers unknown order; no purchase
            // failure may be logged on this path.
            LuaToCHelper.Shipments();

            // Every purchase fails and clears the order, so the server knows no order to mark done.
            RunUntil("unknown order");
            Assert.False(TestBoot.Logged("ShopOnClick.PurchaseFail"));
        }

        [Fact]
        public void RestoreOnApplePlatformFindsNothing()
        {
            Boot();
            LuaToCHelper.IsInitializePurchasing();
            RuntimePlatform platform = Application.platform;
            // The platform is switched to iPhone only for the restore call and put back in
            // finally, even when the call throws.
            Application.platform = RuntimePlatform.IPhonePlayer;
            try
            {
                MyIAP.Instance.RestorePurchases();
            }
            finally
            {
                Application.platform = platform;
            }
            Assert.True(TestBoot.Logged("RestorePurchases continuing: False"));
        }

        [Fact]
        public void GiftCodeIsAcceptedOnceThenRefused()
        {
            Boot();
            // GIFT-1 is the only code in the server's cdk.txt.
            File.WriteAllText(Path.Combine(folder, "cdk.txt"), "GIFT-1\n");
            LuaManager lua = AppFacade.Instance.GetManager<LuaManager>("LuaManager");
            LuaFunction chunk = (LuaFunction)lua.CallFunction("load", "return function(m, a) print('Lua got ' .. m .. ' ' .. a) end")[0];
            ForLuaHelper.AddLuaFuncForC((LuaFunction)chunk.Call()[0], "SendMsgToLua");
            string device = LuaToCHelper.GetDeviceID();
            // The first use answers err 0, a repeat of the same code err 2, and an empty code err
            // 1, each sent to Lua as CDKVerify.
            Assert.True(LuaToCHelper.CDKStart(device, "GIFT-1"));
            RunUntil("Lua got CDKVerify {\"err\":\"0\"");
            LuaToCHelper.CDKStart(device, "GIFT-1");
            RunUntil("Lua got CDKVerify {\"err\":\"2\"");
            LuaToCHelper.CDKStart(device, "");
            RunUntil("Lua got CDKVerify {\"err\":\"1\"");
        }

        [Fact]
        public void PayMenuShowsFacebookNotAvailable()
        {
            Boot();
            Player.LoadScene("Pay");
            Host.Program.Type("gui Call Pay");
            // Two frames pass after the menu call before its response is checked in the log.
            Player.Step();
            Player.Step();

            Assert.True(TestBoot.Logged("Error Response: Facebook is not available"));
        }
    }
}
