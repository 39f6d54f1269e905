/*
 * Lays out a grid of prefab copies inside a UI node and pages a keyed collection across them. On
 * awake it builds ItemXNum by ItemYNum copies, sizes them into cells, records each copy's UINode
 * by slot index, and seeds current and max page at 1. GetData merges parent, global and private
 * data, then copies the current page's entries into filter data under per-slot keys. OnUpdateData
 * clamps the page, points each slot at its entry or the "Null" entry, stores both pages and
 * refreshes the children. PreviousPage and NextPage only change the stored page.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RalraLia.UILogic
{
	public class UINodeItemPage : UINode
	{
		public GameObject ItemPrefab;

		private UIDataPrivate mDataPrivate;

		public int ItemXNum = 1;
		public int ItemYNum = 1;
		/// <summary>
		/// Gap between cells, as a fraction of the parent's width or height.
		/// </summary>
		public float SpacePercentage = 0.1f;
		public static string UINODE_ITEMPAGE_CURRENTPAGE_KEY = "NodeItemPage_CurrentPage";
		public static string UINODE_ITEMPAGE_MAXPAGE_KEY = "NodeItemPage_MaxPage";
		public static string UINODE_ITEMPAGE_NEXTPAGE_KEY = "NodeItemPage_NextPage";
		public static string UINODE_ITEMPAGE_PREVPAGE_KEY = "NodeItemPage_PrevPage";

		/// <summary>
		/// Page keys are prefixed with the object's name and read back by splitting on '.', giving
		/// a two-part path.
		/// </summary>
		private string mCurrentPageKey;
		private string mMaxPageKey;
		private int mItemPerPage;
		/// <summary>
		/// Prefix for per-slot filter keys: an object named Bag gives BagItem0, BagItem1 and so on,
		/// plus BagItemNull.
		/// </summary>
		private string mItemFilterName;
		/// <summary>
		/// Slot index to the UINode on that copy; a copy without a UINode has no entry.
		/// </summary>
		private Dictionary<int, UINode> mItemNodes = new Dictionary<int, UINode>();

		protected override void _onAwake ()
		{
			mCurrentPageKey = this.gameObject.name + "." + UINODE_ITEMPAGE_CURRENTPAGE_KEY;
			mMaxPageKey = this.gameObject.name + "." + UINODE_ITEMPAGE_MAXPAGE_KEY;
			mDataPrivate = UICommand.GetDataPrivateComponent (this);
			// Must be positive, because OnUpdateData divides by it.
			mItemPerPage = ItemXNum * ItemYNum;

			mItemFilterName = this.gameObject.name + "Item";
			UIDataGlobal.SetData (mDataPrivate.GetData (), mMaxPageKey, 1);
			UIDataGlobal.SetData (mDataPrivate.GetData (), mCurrentPageKey, 1);

			int i = 0;
			int j = 0;

			GameObject[] items = new GameObject[mItemPerPage];
			for (i = 0; i < mItemPerPage; i++) {
				items [i] = GameObject.Instantiate (ItemPrefab, this.transform);
			}
			RectTransform parentTransRect = transform.GetComponent<RectTransform> ();
			RectTransform itemTransRect = ItemPrefab.GetComponent<RectTransform> ();

			float scalePercentage = 1f;
			// Example: 3 columns, 0.1 spacing, parent 600 wide gives (1 - 0.2) / 3 * 600 = 160 per
			// cell, and 3 * 160 + 2 * 60 = 600.
			float cellWidth = (1f - SpacePercentage * (ItemXNum - 1)) / ItemXNum * parentTransRect.rect.width;
			float cellHeight = (1f - SpacePercentage * (ItemYNum - 1)) / ItemYNum * parentTransRect.rect.height;

			float scalePercentageW = cellWidth / itemTransRect.rect.width;
			scalePercentage = scalePercentageW;
			float scalePercentageH = cellHeight / itemTransRect.rect.height;
			// The smaller ratio keeps the item's aspect ratio and fits it inside the cell on both
			// axes.
			if (scalePercentageH < scalePercentage)
				scalePercentage = scalePercentageH;
			
			// With a centred parent pivot, rect.position.x is the left edge and -rect.position.y
			// is the top edge, so these offsets are the top-left cell's centre.
			float offsetX = parentTransRect.rect.position.x + cellWidth / 2f;
			float offsetY = -parentTransRect.rect.position.y - cellHeight / 2f;
			float interval_width = parentTransRect.rect.width * SpacePercentage;
			float interval_height = parentTransRect.rect.height * SpacePercentage;

			for (j = 0; j < ItemYNum; j++) {
				for (i = 0; i < ItemXNum; i++) {
					// Row-major order: with 3 columns, row 1, column 2 is slot 5.
					int index = i + j * ItemXNum;
					items [index].name = "Item" + index;
					RectTransform targetRectTrans = items [index].GetComponent<RectTransform> ();
					Vector2 pos = targetRectTrans.anchoredPosition;
					pos.x = offsetX + (interval_width + cellWidth) * i;
					pos.y = offsetY - (interval_height + cellHeight) * j;
					targetRectTrans.anchoredPosition = pos;

					// Starts from the prefab's scale each time, so the copies never compound the
					// factor; z is left unchanged.
					Vector3 scale = itemTransRect.localScale;
					scale.x *= scalePercentage;
					scale.y *= scalePercentage;
					targetRectTrans.localScale = scale;

					UINode node = items [index].GetComponent<UINode> ();
					if (node != null) {
						mItemNodes [index] = node;
					}
				}
			}
			// Runs only after the grid and mItemNodes exist.
			base._onAwake ();
		}

        public override Dictionary<string, object> GetData()
        {
			Dictionary<string, object> data = ParentNode != null ? ParentNode.GetData () : new Dictionary<string,object>();
			if (!data.ContainsKey (UINode.GlobalDataKey))
                data[UINode.GlobalDataKey] = UIDataGlobal.GlobalData;

            if (DataArray != null && DataArray.Length > 0)
            {
                Dictionary<string, object> private_data = data.ContainsKey(UINode.PrivateDataKey) ? data[UINode.PrivateDataKey] as Dictionary<string, object> : new Dictionary<string, object>();
                foreach (UIData uiData in DataArray)
                {
                    // Later UIData entries overwrite earlier ones that use the same key.
                    Dictionary<string, object> nodeData = uiData.GetData();
                    if (nodeData == null)
                        continue;
                    foreach(KeyValuePair<string, object> kvp in nodeData) {
                        private_data[kvp.Key] = kvp.Value;
                    }
                }
                data[UINode.PrivateDataKey] = private_data;
            }

            if (FilterDataName.Length > 0)
            {
				Dictionary<string, object> filter_data = data.ContainsKey (UINode.FilterDataKey) ? data [UINode.FilterDataKey] as Dictionary<string, object> : new Dictionary<string, object>();
				Dictionary<string, object> targetData = UICommand.GetDataByKeys(data, FilterDataName.Split('.')) as Dictionary<string, object>;
				if (targetData != null) {
					Dictionary<string, object> privateData = mDataPrivate.GetData();
					// Unlike OnUpdateData, this read has no default and relies on the page seeded
					// in _onAwake.
					int currentPage = int.Parse(UICommand.GetDataByKeys(privateData, mCurrentPageKey.Split('.')).ToString());
					foreach (KeyValuePair<string, object> kvp in targetData) {
						// Keys must parse as integers. With 6 per page on page 2, key "8" maps to
						// slot 2, and key "-1" falls below zero and is skipped here.
						int index = int.Parse (kvp.Key.ToString()) - (currentPage - 1) * mItemPerPage;
						if (index >= 0 && index < mItemPerPage)
							filter_data [mItemFilterName + index] = kvp.Value;
					}
					// This entry fills the Null key that UpdateItemFilterName gives to unused
					// slots.
					if (targetData.ContainsKey ((-1).ToString()))
						filter_data [mItemFilterName + "Null"] = targetData [(-1).ToString ()];
				}
                data[UINode.FilterDataKey] = filter_data;
            }
            return data;
        }

        public override void OnUpdateData()
        {
			UpdateFilterDataName ();

			Dictionary<string, object> privateData = mDataPrivate.GetData ();
			object  storedPage= UICommand.GetDataByKeys (privateData, mCurrentPageKey.Split ('.'));
			// Falls back to page 1 when nothing has been stored.
			int currentPage = storedPage != null ? int.Parse (storedPage.ToString ()) : 1;

			Dictionary<string, object> targetData = UICommand.GetDataByKeys (GetData (), FilterDataName.Split ('.')) as Dictionary<string,object>;
			if (targetData == null)
				return;
			
			// The "-1" entry is not an item: with 6 per page, 0 to 6 items give 1 page and 7 give 2.
			int maxPage = (targetData.Count - 2) / mItemPerPage + 1;
			if (currentPage > maxPage)
				currentPage = maxPage;
			// Subtracting 1 excludes the "-1" entry. Example: 8 entries with 6 per page on page 2
			// gives 8 - 1 - 6 = 1, so only slot 0 shows a real item.
			UpdateItemFilterName (targetData.Count - 1 - mItemPerPage * (currentPage - 1));
			UIDataGlobal.SetData (mDataPrivate.GetData (), mMaxPageKey, maxPage);
			UIDataGlobal.SetData (mDataPrivate.GetData (), mCurrentPageKey, currentPage);
			
			// Runs after the pages are stored and before the children refresh.
			if (OnUpdateDataCommand != null)
				OnUpdateDataCommand.Execute (this, null);
			
			foreach (UINode child in ChildNodes) {
				// An entry on this same transform is skipped, since calling it would re-enter this
				// method.
				if (child.transform == this.transform)
					continue;
				child.OnUpdateData ();
			}
        }

		private void UpdateItemFilterName(int maxItem)
		{
			if (mItemNodes.Count <= 0)
				return;
			foreach (KeyValuePair<int, UINode> kvp in mItemNodes) {
				// Slots below maxItem get their own key and the others get Null; the result is a
				// dot path into the filter dictionary that GetData builds.
				kvp.Value.FilterDataName = UINode.FilterDataKey + "." + (kvp.Key < maxItem ? (mItemFilterName + kvp.Key) : (mItemFilterName + "Null"));
			}
		}

		public void PreviousPage()
		{
			Dictionary<string, object> privateData = mDataPrivate.GetData ();
			object  storedPage = UICommand.GetDataByKeys (privateData, mCurrentPageKey.Split ('.'));
			int currentPage = storedPage != null ? int.Parse (storedPage.ToString ()) : 1;

			// Page 1 is the lower bound.
			if (currentPage <= 1)
				return;
			mDataPrivate.SetData (mCurrentPageKey, currentPage - 1, true);
		}

		public void NextPage()
		{
			Dictionary<string, object> privateData = mDataPrivate.GetData ();
			object  storedPage = UICommand.GetDataByKeys (privateData, mCurrentPageKey.Split ('.'));
			int currentPage = storedPage != null ? int.Parse (storedPage.ToString ()) : 1;

			if (currentPage < 1)
				return;
			// No upper bound is applied here; OnUpdateData clamps a page beyond maxPage.
			mDataPrivate.SetData (mCurrentPageKey, currentPage + 1, true);
		}
	}
}
