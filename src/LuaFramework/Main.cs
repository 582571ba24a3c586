/*
 * Startup entry: Awake records the start time and initialises FileControl; Start starts AppFacade,
 * loads the player data, and logs the elapsed seconds and the player's language.
 */
using System;
using CoreSystem;
using UnityEngine;


namespace LuaFramework
{
   public class Main : MonoBehaviour
    {
        RaycastHit fh;
        private long time;
        void Awake()
        {

            time = GetTimeStamp();
            FileControl.Init();
        }
      
        /// <summary>
        /// Time since the Unix epoch in UTC, in seconds by default or in milliseconds when bflag is
        /// false; Convert.ToInt64 rounds to the nearest whole unit, so 2.6 s gives 3.
        /// </summary>
        public static long GetTimeStamp(bool bflag = true)
        {
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            long ret;
            if (bflag)
                ret = Convert.ToInt64(ts.TotalSeconds);
            else
                ret = Convert.ToInt64(ts.TotalMilliseconds);
            return ret;
        }

        void Start()
        {
            AppFacade.Instance.StartUp();   //启动游戏

            PrirorioDic.player = PrirorioDic.GetData("player", "player") as PlayerData;
            long timestamp = GetTimeStamp();
            Debug.Log(String.Format("<color=red> 用时 :{0}</color>", timestamp - time));
            Debug.Log(String.Format("<color=yellow> 玩家当前语言 : {0} </color>", PrirorioDic.player.Language));
        }

        private void Update()
        {
           
            // A right click logs the name of the nearest collider under the mouse.
            if (Input.GetMouseButtonDown(1))
            {
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out fh))
                {
                    print(fh.transform.name + "射线检测名字");
                }
            }
        }
    }

}
