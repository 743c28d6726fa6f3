using System;
using System.Collections;

namespace NeoPhotoMesaModel
{
	/// <summary>
	/// Keeps a back/forward navigation history
	/// </summary>
	public class HistoryList:ArrayList
	{
		/// <summary>
		/// Index of the current entry, -1 while empty. Back stops at index 0, and Forward stops at
		/// the last entry.
		/// </summary>
		private int ptr;
		public HistoryList()
		{
			ptr=-1;
			this.Clear();

		}

		public override void Clear()
		{
			base.Clear();
			ptr=-1;
		}
		
		public object Forward()
		{
			if(ptr < this.Count - 1)
				return this[++ptr];
			return null;
		}
		public object Back()
		{
			if(ptr > 0 && ptr < this.Count)
				return this[--ptr];
			return null;

		}

		public void AddHistory(object history)
		{
			if(history!=null)
			{
				// Inserts just after the current entry and then drops everything after it, so
				// adding after Back discards the forward history, as in a browser.
				this.Insert(++ptr,history);
				//if it has forward items, clear them up 
				if(ptr < this.Count - 1)//not the end
				{
					for(int i=this.Count -1;i> ptr;i--)
						this.RemoveAt(i);
				}

			}
		}
	}
}
