/*
 * Points the behaviac behavior-tree runtime at its exported XML files when the container awakes;
 * Update and Destroy do nothing.
 */
using behaviac;
using SyleRel.AspectContainer;
using SyleRel.Extensions;
using SyleRel.Notifications;
using UnityEngine;

namespace PRIRORIO.Battle
{
	public class BehaviacSystem : Aspect, IObserve, IUpdate, IAwake, IDestroy 
	{
		public BehaviacSystem()
		{
		}		

		public void Awake()
		{

            this.InitBehavic();
		   
		}

		public void Destroy()
		{
		}
		
	
		public void Update()
		{

		}

       

        static string ExportedFilePath
        {
            get
            {
                string lvPath = "/Resources/behaviac/exported";

                // Windows editor and player builds use an absolute path under
                // Application.dataPath; every other platform gets the relative path starting at
                // Assets.
                if (Application.platform == RuntimePlatform.WindowsEditor)
                    return Application.dataPath + lvPath;
                else if (Application.platform == RuntimePlatform.WindowsPlayer)
                    return Application.dataPath + lvPath;
                else
                    return "Assets" + lvPath;
            }
        }

        private bool InitBehavic()
        {
			behaviac.Debug.LogWarning("InitBehavic");
            Workspace.Instance.FilePath = ExportedFilePath;

            Workspace.Instance.FileFormat = Workspace.EFileFormat.EFF_xml;
            Workspace.Instance.IsExecAgents = true;

            // Always returns true, and Awake ignores the result.
            return true;
        }
    }
}
