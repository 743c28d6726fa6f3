/*
 * Typed list of PMGroup built on CollectionBase, casting on indexed reads. Clone copies references
 * into a new list, so both lists share the same groups.
 */
using System;
using System.Collections;

namespace Fenrofen.PhotoMesaControl
{
	internal class PMGroupList : CollectionBase
	{
		public int Add(PMGroup child)
		{
			return List.Add(child);
		}
		
		public void Remove(PMGroup child)
		{
			List.Remove(child);
		}
		
		public void Insert(int index, PMGroup child)
		{
			List.Insert(index, child);
		}
		
		public PMGroup this[int index]
		{
			get {return (PMGroup) List[index];}
			set {List[index] = value;}
		}
		
		public PMGroupList Clone()
		{
			PMGroupList newPMGroupList = new PMGroupList();
			foreach (PMGroup o in this)
				newPMGroupList.Add(o);
			return newPMGroupList;
		}
		
		public void Sort(IComparer comparer)
		{
			// Sorts InnerList directly, bypassing CollectionBase's change hooks.
			InnerList.Sort(comparer);
		}
		
		public bool Contains(PMGroup group)
		{
			return List.Contains(group);
		}
	}
}
