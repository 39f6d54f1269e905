using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalraLia.UILogic
{
    /// <summary>
    /// A data-bound UI element. It listens to UIDataManager for its event names; on an update it
    /// runs OnUpdateDataCommand with itself as target, then updates its child nodes. Commands read
    /// GetData(): the parent's data plus [Global], [Private] (DataArray) and [Filter] (the value at
    /// the dotted FilterDataName path).
    /// </summary>
    public class UINode : MonoBehaviour, IUIDataReceiver
    {
        public const string GlobalDataKey = "Global";
        public const string PrivateDataKey = "Private";
        public const string FilterDataKey = "Filter";

        public string[] UIDataEventNames;
        public UICommand OnUpdateDataCommand;
        // Optional: run first on every update to rebuild FilterDataName (e.g. UICommandSetDataFilter).
        public UICommand UpdateFilterCommand;
        // Run by OnClick(), which a Button.onClick listener calls (e.g. UICommandRunCallBackDelegate).
        public UICommand OnClickCommand;
        public UIData[] DataArray;
        [SerializeField]
        private string mFilterDataName = string.Empty;

        [NonSerialized]
        private bool mRegistered;
        [NonSerialized]
        private bool mRegisterOnStart;
        // Receivers being called by UIDataManager; a node created meanwhile must not join that list yet.
        private static int sDispatchDepth;

        public string FilterDataName
        {
            get { return mFilterDataName ?? string.Empty; }
            set { mFilterDataName = value ?? string.Empty; }
        }

        public UINode ParentNode
        {
            get { return GetParentNode(); }
        }

        public UINode[] ChildNodes
        {
            get { return GetChildNodes(); }
        }

        void Awake()
        {
            _onAwake();
            if (sDispatchDepth > 0)
            {
                mRegisterOnStart = true;
            }
            else
            {
                Register();
            }
        }

        void Start()
        {
            if (mRegisterOnStart)
            {
                mRegisterOnStart = false;
                Register();
            }
        }

        void OnDestroy()
        {
            if (!mRegistered)
            {
                return;
            }
            mRegistered = false;
            foreach (string name in GetUIDataEventNames())
            {
                UIDataManager.instance.UnRegisterReceiver(this, name);
            }
        }

        protected virtual void _onAwake()
        {
        }

        private void Register()
        {
            if (mRegistered || UIDataEventNames == null || UIDataEventNames.Length == 0)
            {
                return;
            }
            mRegistered = true;
            UIDataManager.instance.RegisterAsReceiver(this);
        }

        public IEnumerable<string> GetUIDataEventNames()
        {
            if (UIDataEventNames == null)
            {
                yield break;
            }
            foreach (string name in UIDataEventNames)
            {
                if (!string.IsNullOrEmpty(name))
                {
                    yield return name;
                }
            }
        }

        /// <summary>
        /// Pushed by UIDataManager.OnDataUpdated. Inactive or destroyed nodes skip it (a parent's
        /// update still reaches them).
        /// </summary>
        public void OnUpdateUIData()
        {
            if (this == null || !gameObject.activeInHierarchy)
            {
                return;
            }
            sDispatchDepth++;
            try
            {
                OnUpdateData();
            }
            finally
            {
                sDispatchDepth--;
            }
        }

        public virtual void OnUpdateData()
        {
            UpdateFilterDataName();

            if (OnUpdateDataCommand != null)
            {
                OnUpdateDataCommand.Execute(this, null);
            }

            foreach (UINode child in GetChildNodes())
            {
                if (child != this)
                {
                    child.OnUpdateData();
                }
            }
        }

        public void OnClick()
        {
            if (OnClickCommand != null)
            {
                OnClickCommand.Execute(this, null);
            }
        }

        public void UpdateFilterDataName()
        {
            if (UpdateFilterCommand != null)
            {
                UpdateFilterCommand.Execute(this, null);
            }
        }

        /// <summary>
        /// Returns a new top-level dictionary each call, so callers may add keys freely.
        /// </summary>
        public virtual Dictionary<string, object> GetData()
        {
            UINode parent = GetParentNode();
            Dictionary<string, object> data = (parent != null ? parent.GetData() : null) ?? new Dictionary<string, object>();
            data[GlobalDataKey] = UIDataGlobal.GlobalData;

            if (DataArray != null && DataArray.Length > 0)
            {
                object parentPrivate;
                Dictionary<string, object> privateData = data.TryGetValue(PrivateDataKey, out parentPrivate) && parentPrivate is Dictionary<string, object>
                    ? new Dictionary<string, object>((Dictionary<string, object>)parentPrivate) : new Dictionary<string, object>();
                foreach (UIData uiData in DataArray)
                {
                    Dictionary<string, object> nodeData = uiData != null ? uiData.GetData() : null;
                    if (nodeData == null)
                    {
                        continue;
                    }
                    foreach (KeyValuePair<string, object> kvp in nodeData)
                    {
                        privateData[kvp.Key] = kvp.Value;
                    }
                }
                data[PrivateDataKey] = privateData;
            }

            // Without a filter name the parent's filter is inherited.
            if (FilterDataName.Length > 0)
            {
                object filterData = UICommand.GetDataByKeys(data, FilterDataName.Split('.'));
                if (filterData != null)
                {
                    data[FilterDataKey] = filterData;
                }
                else
                {
                    data.Remove(FilterDataKey);
                }
            }
            return data;
        }

        /// <summary>
        /// The nearest UINode above this one, or null.
        /// </summary>
        public UINode GetParentNode()
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                UINode node = t.GetComponent<UINode>();
                if (node != null)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// The nearest UINodes below this one (not this node, nor nodes under another node),
        /// in hierarchy order, inactive ones included.
        /// </summary>
        public UINode[] GetChildNodes()
        {
            List<UINode> nodes = new List<UINode>();
            CollectChildNodes(transform, nodes);
            return nodes.ToArray();
        }

        private static void CollectChildNodes(Transform parent, List<UINode> nodes)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                UINode node = child.GetComponent<UINode>();
                if (node != null)
                {
                    nodes.Add(node);
                }
                else
                {
                    CollectChildNodes(child, nodes);
                }
            }
        }
    }
}
