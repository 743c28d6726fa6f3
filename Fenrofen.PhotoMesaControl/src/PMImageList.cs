/*
 * Typed list of PMImage built on CollectionBase, casting on indexed reads. Clone copies references
 * into a new list, so both lists share the same images.
 */
using System;
using System.Collections;

namespace Fenrofen.PhotoMesaControl
{
	public class PMImageList : CollectionBase
	{
		public int Add(PMImage child)
		{
			return List.Add(child);
		}
		
		public void Remove(PMImage child)
		{
			List.Remove(child);
		}
		
		public void Insert(int index, PMImage child)
		{
			List.Insert(index, child);
		}
		
		public PMImage this[int index]
		{
			get {return (PMImage) List[index];}
			set {List[index] = value;}
		}
		
		public PMImageList Clone()
		{
			PMImageList newPMImageList = new PMImageList();
			foreach (PMImage o in this)
				newPMImageList.Add(o);
			return newPMImageList;
		}
		
		public void Sort(IComparer comparer)
		{
			// Sorts InnerList directly, bypassing CollectionBase's change hooks.
			InnerList.Sort(comparer);
		}
		
		public bool Contains(PMImage image)
		{
			return List.Contains(image);
		}
	}
}
