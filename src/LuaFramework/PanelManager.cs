/*
 * Keeps the game's UI panels in three layered stacks under one persistent canvas, creating each
 * panel on first open and tracking it both by name and by a numeric ID. OpenView creates or reuses
 * a panel by name and moves its ID to the top of the stack chosen by the panel's ViewStack value.
 * ReorderViewGO then reassigns canvas sorting orders and deactivates everything beneath the
 * topmost full-screen panel. CloseView destroys the panel and reorders the ones left.
 * InitializeManager, called from Awake, must run before any panel is opened, since the stacks and
 * their canvas parent are set up there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LuaFramework
{
    public class PanelManager : Manager
    {
        /// <summary>
        /// Gap in sorting order between neighbouring panels in one stack; with the step of 50 gaps
        /// per stack in InitializeManager, the stacks start 1000 apart.
        /// </summary>
        public const int MAX_CANVAS_SORTING_ORDER = 20;
        private GameObject m_uiRoot = null;
        private Canvas m_canvas = null;
        private Camera m_camera = null;
        private Transform m_canvasTrans = null;
        /// <summary>
        /// One stack per ViewStack value, indexed by casting the view's ViewStack to int; each
        /// holds panel IDs from bottom to top.
        /// </summary>
        private ViewStack[] m_listViewStack = new ViewStack[3];
        /// <summary>
        /// Shared counter for panel IDs; the first created panel gets 1, and the counter only ever
        /// increases.
        /// </summary>
        private static uint nextViewID = 1;
        /// <summary>
        /// Static, so the name-to-panel map is shared by every PanelManager; it holds one live
        /// panel per name and is filled in CreateViewGO.
        /// </summary>
        private static Dictionary<string, View> m_typeToInst = new Dictionary<string, View>();
        /// <summary>
        /// ID-to-panel map, filled when OpenView first pushes a panel; ReorderViewGO and
        /// HideAllPanels look panels up here.
        /// </summary>
        private Dictionary<uint, View> m_idToInst = new Dictionary<uint, View>();
        /// <summary>
        /// IDs deactivated by HideAllPanels; ReorderViewGO skips them so it does not reactivate
        /// them, until ShowAllPanels clears the list.
        /// </summary>
        private List<uint> m_hideIdList = new List<uint>();

        //不隐藏这些界面
        private string[] protectedViews = { "CloudPanel", "LoadingPanel","MatchLoadingPanel" };
        public Camera ViewCamera
        {
            get { return m_camera; }
        }
        public GameObject UIRoot
        {
            get { return m_uiRoot; }
        }

        private void Awake()
        {
            InitializeManager();
        }

        public void InitializeManager()
        {
            // The UI root is loaded from Resources rather than through ResManager and kept across
            // scene loads, so panels parented under its canvas survive scene changes.
            m_uiRoot = (GameObject)GameObject.Instantiate(
                Resources.Load<GameObject>("Panels/UIRoot")
            );
            m_camera = m_uiRoot.GetComponentInChildren<Camera>();
            DontDestroyOnLoad(m_uiRoot);
            Canvas canvas = m_uiRoot.GetComponentInChildren<Canvas>();
            // If no Canvas is found, the canvas fields stay null and the stacks get a null parent.
            if (canvas != null)
            {
                m_canvas = canvas;
                m_canvasTrans = canvas.transform;
            }
            // Base orders come out as 1000, 2000 and 3000, since each step adds 20 * 50 = 1000, so
            // every panel in a higher stack sorts above every panel in a lower one while a stack
            // holds fewer than 50 panels.
            int order = 1000;
            for (int i = 0; i <= 2; i++)
            {
                m_listViewStack[i] = new ViewStack();
                m_listViewStack[i].m_baseOrder = order;
                m_listViewStack[i].m_parentTrans = m_canvasTrans;
                // (1 - i) * 0 is zero for every stack, so the Z depth total in ReorderViewGO
                // always starts at 0.
                m_listViewStack[i].m_baseZDeep = (1 - i) * 0;

                order += MAX_CANVAS_SORTING_ORDER * 50;
            }
        }

        /// <summary>
        /// Allocates a panel prefab and parents it directly under the canvas without entering it
        /// into any stack or map, so OpenView, CloseView and the reordering never see it;
        /// RestartManager still destroys it as a canvas child.
        /// </summary>
        public GameObject CreateViewInCanvas(string viewName)
        {

            GameObject gameObject = ResManager.AllocObject("Panels", viewName);
            if (gameObject == null)
            {
                return null;
            }
            gameObject.transform.SetParent(m_canvasTrans);
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localScale = Vector3.one;
            return gameObject;
        }

        public T OpenView<T>() where T : View
        {
            return OpenView(typeof(T).Name) as T;
        }
        public View OpenView(string viewName)
        {
            View view = GetView(viewName);
            if (view == null)
            {
                view = CreateViewGO(viewName);
                if (view == null)
                {
                    return null;
                }
            }

            ViewStack stack = GetViewStack(view);

            List<uint> listIDs = stack.m_viewList;
            // The loop below removes the view's ID in place by copying each later ID one slot
            // down; when the ID is absent, iFirst always equals i and nothing changes. Example:
            // opening 7 in [5, 7, 9] gives [5, 9, 9], then the last slot is overwritten to give
            // [5, 9, 7], with startIdx 1.
            int startIdx = -1;
            int iFirst = 0;
            for (int i = 0; i < listIDs.Count; i++)
            {
                listIDs[iFirst] = listIDs[i];
                if (listIDs[i] == view.ViewID)
                {
                    iFirst--;
                    startIdx = i;
                }
                iFirst++;
            }
            // Reordering starts at the old position so that every panel that shifted down gets a
            // new sorting order; a newly pushed ID passes -1, which ReorderViewGO treats as the
            // last index.
            if (startIdx != -1)
            {
                listIDs[listIDs.Count - 1] = view.ViewID;
            }
            else
            {
                listIDs.Add(view.ViewID);
                // Registration by ID happens only on the first push; after that the ID stays in
                // the map until the panel is closed or the manager is restarted.
                m_idToInst[view.ViewID] = view;
            }
            ReorderViewGO(stack, startIdx);

            return view;
        }
        public void CloseView<T>() where T : View
        {
            CloseView(typeof(T).Name);
        }
        public void CloseView(string viewName)
        {
            View view = GetView(viewName);
            if (view == null)
            {
                return;
            }

            ViewStack stack = GetViewStack(view);
            List<uint> listIDs = stack.m_viewList;

            // The position is taken before DestroyViewGO removes the ID, so reordering from there
            // renumbers the panels that slide down into the gap.
            int startIdx = -1;
            for (int i = 0; i < listIDs.Count; i++)
            {
                if (listIDs[i] == view.ViewID)
                {
                    startIdx = i;
                    break;
                }
            }
            DestroyViewGO(view, viewName);
            ReorderViewGO(stack, startIdx);
        }
        public bool CheckView<T>()
        {
            return CheckView(typeof(T).Name);
        }
        public bool CheckView(string viewName)
        {
            // True from the panel's creation in OpenView until it is closed or RestartManager
            // runs; it reads the static map, so a panel made by another PanelManager also counts.
            return m_typeToInst.ContainsKey(viewName);
        }
        public T GetView<T>() where T : View
        {
            return GetView(typeof(T).Name) as T;
        }
        public View GetView(string viewName)
        {
            View viewInst;
            if (m_typeToInst.TryGetValue(viewName, out viewInst))
            {
                return viewInst;
            }
            return null;
        }

        private View CreateViewGO(string viewName)
        {
            GameObject viewGo;

            // 不进ab包的sp
            if (viewName == typeof(GameUpdatePanel).ToString()) {
                var assetObject = Resources.Load<GameObject>("Panels/GameUpdatePanel");
                viewGo = GameObject.Instantiate(assetObject);
            }
            else
            {
                viewGo = ResManager.AllocObject("Panels", viewName);
            }
            if (viewGo == null)
            {
                return null;
            }
            View view = viewGo.GetComponent<View>();
            if (view == null)
            {
                return null;
            }
            view.ViewName = viewName;

            //弹窗有背景板
            if (view.ViewType == ViewType.TypeModel || view.ViewType == ViewType.TypeModelStay)
            {
                GameObject modelGO = ResManager.AllocObject("Panels/ViewModelBG");
                modelGO.name = "ViewModelBG";
                modelGO.transform.SetParent(viewGo.transform);
                modelGO.transform.SetAsFirstSibling();

                ViewModelBG viewModelUI = modelGO.GetComponent<ViewModelBG>();
                viewModelUI.InitBG(viewName, view.ViewType == ViewType.TypeModel);

                modelGO.transform.localPosition = Vector3.zero;
                modelGO.transform.localRotation = Quaternion.identity;
                modelGO.transform.localScale = Vector3.one;
            }

            // Only the name map is filled here; OpenView adds the ID mapping and pushes the panel
            // onto its stack.
            m_typeToInst[viewName] = view;
            ViewStack viewStack = GetViewStack(view);
            RectTransform viewRT = viewGo.transform as RectTransform;
            viewRT.SetParent(viewStack.m_parentTrans);
            // Anchors spanning 0 to 1 with a zero sizeDelta stretch the panel to fill its parent
            // canvas.
            viewRT.anchorMin = Vector2.zero;
            viewRT.anchorMax = Vector2.one;
            viewRT.sizeDelta = Vector2.zero;
            viewRT.localPosition = Vector2.zero;
            viewRT.localRotation = Quaternion.identity;
            viewRT.localScale = Vector3.one;

            // Post-increment: the panel takes the current counter value and the counter then
            // advances.
            view.ViewID = nextViewID++;
            return view;
        }

        private void DestroyViewGO(View view, string viewName)
        {
            View viewInst = null;
            // The name entry is removed only when it still points at this same instance, so a
            // different panel registered under that name is left in place.
            if (m_typeToInst.TryGetValue(viewName, out viewInst) && viewInst == view)
            {
                m_typeToInst.Remove(viewName);
            }
            uint viewID = view.ViewID;
            m_idToInst.Remove(viewID);
            ViewStack viewStack = GetViewStack(view);
            viewStack.m_viewList.Remove(viewID);
            GameObject.Destroy(view.gameObject);
        }
        private void ReorderViewGO(ViewStack stack, int startIdx)
        {
            // -1 means a panel was just appended, so only the last slot needs a new sorting order.
            startIdx = (startIdx == -1 ? stack.m_viewList.Count - 1 : startIdx);
            if (stack.m_viewList.Count > 0)
            {
                for (int i = startIdx; i < stack.m_viewList.Count; i++)
                {
                    uint viewID = stack.m_viewList[i];
                    View view = null;
                    if (m_idToInst.TryGetValue(viewID, out view))
                    {
                        // Example: in the stack with base 2000, the panel at index 2 gets 2000 + 2
                        // * 20 = 2040.
                        view.SortingOrder = stack.m_baseOrder + i * MAX_CANVAS_SORTING_ORDER;
                    }
                }

                // This pass walks the whole stack from top to bottom: panels are shown down to and
                // including the first full-screen one, and every panel below it is deactivated
                // because it would be covered.
                bool blockFullscreen = false;
                int deep = stack.m_baseZDeep;
                for (int i = stack.m_viewList.Count - 1; i >= 0; i--)
                {
                    uint viewID = stack.m_viewList[i];
                    // Panels hidden by HideAllPanels are skipped, which keeps them inactive and
                    // leaves them out of the Z depth total.
                    if (m_hideIdList.Contains(viewID)) continue;
                    View view = null;

                    if (m_idToInst.TryGetValue(viewID, out view) && view != null)
                    {
                        if (blockFullscreen == false)
                        {
                            if (view.ViewType == ViewType.TypeFullScreen)
                            {
                                blockFullscreen = true;
                            }
                            view.gameObject.SetActive(true);

                            // ZDeep is a running total of Deep values from the top down, so each
                            // visible panel's ZDeep includes the Deep of every visible panel above
                            // it.
                            deep += view.Deep;
                            view.ZDeep = deep;
                        }
                        else
                        {
                            view.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
        private ViewStack GetViewStack(View view)
        {
            if (view == null)
            {
                // A null view falls back to the first stack; otherwise the ViewStack value must be
                // 0, 1 or 2 to index the array.
                return m_listViewStack[0];
            }
            return m_listViewStack[(int)view.ViewStack];
        }
        public void HideAllPanels()
        {
            for (int i = 0; i < m_listViewStack.Length; i++)
            {
                for (int j = 0; j < m_listViewStack[i].m_viewList.Count; j++)
                {
                    uint viewID = m_listViewStack[i].m_viewList[j];
                    // Indexer lookup: an ID in a stack that is missing from the ID map would throw
                    // here.
                    View view = m_idToInst[viewID];
                    if (!IsViewProtected(view.ViewName))
                    {
                        view.gameObject.SetActive(false);
                        // Calling this twice adds the IDs again; ShowAllPanels copes with
                        // duplicates, since it only sets panels active and then clears the list.
                        m_hideIdList.Add(viewID);
                    }
                }
            }
        }

        public void ShowAllPanels()
        {
            // Panels closed while hidden are skipped by the ContainsKey check. Restored panels are
            // activated directly, without rerunning the full-screen pass of ReorderViewGO.
            for (int i = 0; i < m_hideIdList.Count; i++)
            {
                if (m_idToInst.ContainsKey(m_hideIdList[i]))
                {
                    m_idToInst[m_hideIdList[i]].gameObject.SetActive(true);
                }
            }
            m_hideIdList.Clear();
        }

        public void RestartManager()
        {
            // Iterates backwards over the canvas children and destroys every one, including panels
            // from CreateViewInCanvas that belong to no stack.
            for (int i = m_canvasTrans.childCount - 1; i >= 0; i--)
            {
                GameObject.Destroy(m_canvasTrans.GetChild(i).gameObject);
            }
            m_typeToInst.Clear();
            m_idToInst.Clear();
            for (int i = 0; i < m_listViewStack.Length; i++)
            {
                m_listViewStack[i].m_viewList.Clear();
            }
        }

        private bool IsViewProtected(string viewName)
        {
            // Names are matched exactly against protectedViews, and matching panels stay visible
            // through HideAllPanels.
            for (int i = 0; i < protectedViews.Length; i++)
            {
                if (viewName == protectedViews[i])
                {
                    return true;
                }
            }
            return false;
        }
    }
}
