/*
 * Groups a set of photos into titled collections, stored in a hashtable where each CollectionInfo
 * is both key and value. A caller sets Domain to an enumerable of PhotoInfo and then calls one
 * GroupBy method. Each method empties the table and walks Domain once. For each photo it finds or
 * creates a collection through FindCollection and AddCollection, adds the photo, and raises
 * GroupCompleted at the end. CollectionAdded fires for each new collection, while the initial
 * Clear raises no CollectionRemoved.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace NeoPhotoMesaModel
{
	public class CollectionList:Hashtable
	{
		/// <summary>
		/// Every element is cast to PhotoInfo by the GroupBy loops, so any other element type
		/// throws InvalidCastException.
		/// </summary>
		private ICollection domain;
		public event EventHandler CollectionAdded;
		public event EventHandler CollectionRemoved;
		public event EventHandler GroupCompleted;
		
		public CollectionList()
		{

		}
		public ICollection Domain
		{
			get
			{
				return domain;
			}

			set
			{
				domain=value;
			}
		}
		public ICollection GroupResults
		{
			get
			{
				return this.Values;
			}
		}
		/// <summary>
		/// ContainsValue is a linear scan using Equals, so adding the same instance twice does
		/// nothing and raises no event.
		/// </summary>
		public void AddCollection(CollectionInfo collection)
		{
			if(this.ContainsValue(collection)==false)
			{
				this.Add(collection,collection);
				this.OnCollectionAdded(new EventArgs());
			}
		}
		
		public void RemoveCollection(CollectionInfo collection)
		{
			if(this.ContainsValue(collection)==true)
			{
				this.Remove(collection);
				this.OnCollectionRemoved(new EventArgs());
			}
		}
		/// <summary>
		/// Linear scan that returns the first collection whose Title equals title exactly, or null.
		/// Grouping calls it once per photo, so cost grows with photos times groups.
		/// </summary>
		public CollectionInfo FindCollection(string title)
		{
			foreach(CollectionInfo col in this.Values)
			{
				if(col.Title==title)
					return col;
			}
			return null;
		}
		/// <summary>
		/// Each folder group's representative photo is the first photo from that folder in Domain
		/// order. When Domain is null, nothing is cleared and no event fires.
		/// </summary>
		public void GroupByFolder()
		{
			if(this.Domain!=null)
			{
				this.Clear();
				foreach(PhotoInfo p in this.Domain)
				{
					CollectionInfo col=this.FindCollection(Library.GetPath(p.Path));
					if(col==null)
					{
						col=new CollectionInfo();
						col.Title=Library.GetPath(p.Path);
						col.RepresentativePhoto=p;
						this.AddCollection(col);

					}
					col.AddPhoto(p);
				
				}
				this.OnGroupCompleted(new EventArgs());
			}
			
		}
		public void GroupByYear()
		{

			if(this.Domain!=null)
			{
				this.Clear();
				foreach(PhotoInfo p in this.Domain)
				{
					// A CreationDate of tick zero is treated as unknown, and the photo goes into
					// the single "Undefined" collection.
					if(p.CreationDate!=new DateTime(0))
					{
						string year=p.CreationDate.Year.ToString();
						CollectionInfo col=this.FindCollection(year);
						if(col==null)
						{
							col=new CollectionInfo();
							col.Title=Library.GetPath(year);
							col.RepresentativePhoto=p;
							this.AddCollection(col);

						}
						col.AddPhoto(p);
					}
					else
					{
						string year="Undefined";
						CollectionInfo col=this.FindCollection(year);
						if(col==null)
						{
							col=new CollectionInfo();
							col.Title=Library.GetPath(year);
							col.RepresentativePhoto=p;
							this.AddCollection(col);

						}
						col.AddPhoto(p);
					}
				
				}
				this.OnGroupCompleted(new EventArgs());
			}
		}
	
		public void GroupByMonth()
		{
			if(this.Domain!=null)
			{
				this.Clear();
				foreach(PhotoInfo p in this.Domain)
				{
					if(p.CreationDate!=new DateTime(0))
					{
						// MM-MMMM gives the month number and the culture's month name, so 3 March
						// gives "03-March". The year is not in the key, so March of every year
						// shares one collection.
						string month=p.CreationDate.ToString("MM-MMMM");
						CollectionInfo col=this.FindCollection(month);
						if(col==null)
						{
							col=new CollectionInfo();
							col.Title=Library.GetPath(month);
							col.RepresentativePhoto=p;
							this.AddCollection(col);

						}
						col.AddPhoto(p);
					}
					else
					{
						string month="Undefined";
						CollectionInfo col=this.FindCollection(month);
						if(col==null)
						{
							col=new CollectionInfo();
							col.Title=Library.GetPath(month);
							col.RepresentativePhoto=p;
							this.AddCollection(col);

						}
						col.AddPhoto(p);
					}
				
				}
				this.OnGroupCompleted(new EventArgs());
			}

		}
		public void GroupByPeople()
		{
			if(this.Domain != null)
			{
				this.Clear();
				foreach(PhotoInfo p in this.Domain)
				{
					// A photo with several people is added to each person's collection, so it can
					// appear more than once in the results. Photos with no people go to
					// "Remaining".
					if(p.GetPeopleCount > 0)
					{
						foreach(PersonLabelInfoWrapper plw in p.GetPeople)
						{
							PersonLabelInfo person=plw.PLI;
							CollectionInfo col=this.FindCollection(person.Text);
							if(col==null)
							{

								col=new CollectionInfo();
								col.Title=person.Text;
								col.RepresentativePhoto=p;
								this.AddCollection(col);

							}
							
							col.AddPhoto(p);
						}

					}
					else
					{
						CollectionInfo col=this.FindCollection("Remaining");
						if(col==null)
						{

							col=new CollectionInfo();
							col.Title="Remaining";
							col.RepresentativePhoto=p;
							this.AddCollection(col);
						}
						col.AddPhoto(p);
					}
				}
				this.OnGroupCompleted(new EventArgs());
			}
		}
		/// <summary>
		/// Does nothing, not even GroupCompleted, when TopNode or Domain is null.
		/// </summary>
		public void GroupByCategory(TreeNode TopNode)
		{
			bool isMatch=false;
			if(TopNode!=null && this.Domain!=null)
			{
				this.Clear();
				// Each child node's Tag is cast to CategoryLabelInfo and becomes one group titled
				// by the node text. A photo joins every child for which ContainsSameCategoryAs or
				// ContainsCategoryChildOf returns a wrapper. isMatch sends photos that join none
				// to "Remaining".
				if(TopNode.Nodes.Count > 0)
				{
					foreach(PhotoInfo p in Domain)
					{
						isMatch=false;
						foreach(TreeNode node in TopNode.Nodes)
						{
							CategoryLabelInfo cat=(CategoryLabelInfo)node.Tag;
							CategoryLabelInfoWrapper wrapper=p.ContainsSameCategoryAs(cat);
							if(wrapper==null)
								wrapper=p.ContainsCategoryChildOf(cat);
							if(wrapper!=null)
							{
								CollectionInfo col=this.FindCollection(node.Text);
								if(col==null)
								{

									col=new CollectionInfo();
									col.Title=node.Text;
									col.RepresentativePhoto=p;
									this.AddCollection(col);
								}

								col.AddPhoto(p);

								isMatch=true;
							}
							
						}
						if(isMatch==false)
						{
							CollectionInfo col=this.FindCollection("Remaining");
							if(col==null)
							{

								col=new CollectionInfo();
								col.Title="Remaining";
								col.RepresentativePhoto=p;
								this.AddCollection(col);
							}
							col.AddPhoto(p);
						}

					}
				}
				else
				{
					// With no children, only photos holding the top node's own category match,
					// each going to a group titled by the wrapper's FullName.
					foreach(PhotoInfo p in Domain)
					{
						CategoryLabelInfo cat=(CategoryLabelInfo)TopNode.Tag;
						CategoryLabelInfoWrapper wrapper=p.ContainsSameCategoryAs(cat);
						if(wrapper!=null)
						{
							CollectionInfo col=this.FindCollection(wrapper.CLI.FullName);
							if(col==null)
							{

								col=new CollectionInfo();
								col.Title=wrapper.CLI.FullName;
								col.RepresentativePhoto=p;
								this.AddCollection(col);

							}
							col.AddPhoto(p);
							
						}
						else
						{

							CollectionInfo col=this.FindCollection("Remaining");
							if(col==null)
							{
								col=new CollectionInfo();
								col.Title="Remaining";
								col.RepresentativePhoto=p;
								this.AddCollection(col);
							}

							col.AddPhoto(p);
						}
					}
				}
				this.OnGroupCompleted(new EventArgs());
			}

		}
		protected virtual void OnCollectionAdded(EventArgs e)
		{
			if(CollectionAdded!=null)
				CollectionAdded(this,e);
		}
		protected virtual void OnCollectionRemoved(EventArgs e)
		{
			if(CollectionRemoved!=null)
				CollectionRemoved(this,e);
		}
		protected virtual void OnGroupCompleted(EventArgs e)
		{
			if(GroupCompleted!=null)
				GroupCompleted(this,e);
		}

	}
}
