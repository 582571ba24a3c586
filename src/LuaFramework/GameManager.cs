/*
 * Drives start-up. Awake creates the Upgrade helper, and Init keeps this object across scenes,
 * stops screen sleep, starts the upgrade check and initialises Facebook. OnResourceInited
 * initialises ResManager, and its completion callback runs OnInitialize, which starts Lua, sends
 * GameStart and, at the end of the frame, UpdateDone. RestartGame resets the panels and runs
 * OnInitialize again, while OnDestroy closes Lua and ends the analytics session. Progress text
 * goes out as UpdateExtract messages through facade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace LuaFramework {
    public class GameManager : Manager{
        private List<string> downloadFiles = new List<string>();
        /// <summary>
        /// Static, so it is shared by every GameManager instance; set true at the end of each
        /// OnInitialize.
        /// </summary>
        protected static bool initialize = false;
        private int retryCount = 0;

        private IUpgrade m_upgrade;

        /// <summary>
        /// 初始化游戏管理器
        /// </summary>
        void Awake()
        {
           
            // Created before Init, which calls m_upgrade.CheckUpgrade.
            m_upgrade = new Upgrade(this);
            Debug.Log(string.Format("<color=yellow>数据目录 dataPath:{0}</color>" ,Util.DataPath));
            Init();
        }
        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        void Init() {
            facade.SendMessageCommand("UpdateExtract", "Initializing ...");
            DontDestroyOnLoad(gameObject);  //防止销毁自己
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            Debug.Log("<color=green>********check upgrade********</color>");

            m_upgrade.CheckUpgrade();

            Facebook.Unity.FB.Init(OnFacebookInitCompleted);

            Application.targetFrameRate = 60;
        }

        public void SendMessageCommand(string message, object body = null)
        {
            facade.SendMessageCommand(message, body);
        }

        public void OnFacebookInitCompleted()
        {
            Debug.Log("Facebook initialized!");
        }

        public void OnResourceInited() {
            facade.SendMessageCommand("UpdateExtract", "Resource initializing");
            // The Lua start runs from this callback, after ResManager has finished initialising.
            ResManager.Initialize("StreamingAssets", delegate() {
                Debug.Log("<color=green>********initialize********</color>");
                OnInitialize();
                facade.SendMessageCommand("UpdateExtract", "Resource initialized");
            });
        }

        /// <summary>
        /// 初始化
        /// </summary>
        void OnInitialize()
        {
            Debug.Log("<color=red>********init start********</color>");
            this.LuaManager.InitStart();
            facade.SendMessageCommand("GameStart");
            StartCoroutine(UpdateDone());
            Debug.Log("<color=red>********init done********</color>");
            initialize = true;
            TalkingDataAs.EventLabel("Initialize", "Done");
        }

        IEnumerator UpdateDone()
        {
            // Waiting for the end of the frame sends UpdateDone after the GameStart message from
            // the same frame.
            yield return new WaitForEndOfFrame();
            facade.SendMessageCommand("UpdateDone");
        }


        /// <summary>
        /// 重启游戏
        /// </summary>
        public void RestartGame()
        {
            StartCoroutine(OnRestartGame());
        }

        IEnumerator OnRestartGame()
        {
            // Panels are reset and the frame allowed to finish before the Lua start-up runs again.
            this.PanelManager.RestartManager();
            yield return new WaitForEndOfFrame();
            OnInitialize();
            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// 销毁单例
        /// </summary>
        void OnDestroy()
        {


            if (this.LuaManager != null)
            {
                this.LuaManager.Close();
            }

            TalkingDataAs.SessionDestroy();
            Debug.Log("~GameManager was destroyed");
        }
    }
}
