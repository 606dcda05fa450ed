// Replacement of EnhancedScroller (echo17, namespaces EnhancedUI and EnhancedUI.EnhancedScroller): SmallList<T>,
// and the scroller that asks its delegate for the cells and recycles their views. With no screen to clip to,
// every cell counts as visible, so ReloadData builds a view for each one.
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI
{
	public class SmallList<T>
	{
		public T[] data;
		public int Count;

		public T this[int i]
		{
			get { return data[i]; }
			set { data[i] = value; }
		}

		public void Add(T item)
		{
			if (data == null) data = new T[64];
			else if (Count == data.Length) System.Array.Resize(ref data, data.Length * 2);
			data[Count++] = item;
		}

		public void Clear()
		{
			Count = 0;
		}
	}
}

namespace EnhancedUI.EnhancedScroller
{
	public interface IEnhancedScrollerDelegate
	{
		int GetNumberOfCells(EnhancedScroller scroller);
		float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
		EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
	}

	public class EnhancedScrollerCellView : MonoBehaviour
	{
		public string cellIdentifier;
		[System.NonSerialized] public int cellIndex;
		[System.NonSerialized] public int dataIndex;
		[System.NonSerialized] public bool active;

		public virtual void RefreshCellView() { }
	}

	public class EnhancedScroller : MonoBehaviour
	{
		readonly List<EnhancedScrollerCellView> activeCellViews = new List<EnhancedScrollerCellView>();
		readonly List<EnhancedScrollerCellView> recycledCellViews = new List<EnhancedScrollerCellView>();

		public IEnhancedScrollerDelegate Delegate { get; set; }

		public int NumberOfCells { get { return Delegate != null ? Delegate.GetNumberOfCells(this) : 0; } }

		public void ReloadData(float scrollPositionFactor = 0f)
		{
			foreach (EnhancedScrollerCellView view in activeCellViews)
			{
				if (view == null) continue;
				view.active = false;
				view.gameObject.SetActive(false);
				recycledCellViews.Add(view);
			}
			activeCellViews.Clear();
			int n = NumberOfCells;
			for (int i = 0; i < n; i++)
			{
				EnhancedScrollerCellView view = Delegate.GetCellView(this, i, i);
				if (view == null) continue;
				view.cellIndex = i;
				view.dataIndex = i;
				view.active = true;
				view.transform.SetParent(transform, false);
				activeCellViews.Add(view);
			}
		}

		// A recycled view made from the same prefab (same cellIdentifier), or a new copy of the prefab.
		public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
		{
			EnhancedScrollerCellView view = recycledCellViews.Find(v => v != null && v.cellIdentifier == cellPrefab.cellIdentifier);
			if (view != null)
			{
				recycledCellViews.Remove(view);
				view.gameObject.SetActive(true);
				return view;
			}
			GameObject go = Instantiate(cellPrefab.gameObject);
			go.SetActive(true);
			return go.GetComponent<EnhancedScrollerCellView>();
		}

		public void RefreshActiveCellViews()
		{
			foreach (EnhancedScrollerCellView view in activeCellViews)
			{
				if (view != null) view.RefreshCellView();
			}
		}
	}
}
