/*
 * A Hashtable of person labels keyed by each label's Text, which is the full name, with events for
 * add, update and remove. Adding stamps LastUsed and refuses null, duplicate names, or both names
 * empty. Updating moves the entry to the new name and reports the old name. The string indexer
 * returns null for an unknown name.
 */
using System;
using System.Collections;


namespace NeoPhotoMesaModel
{
	public class PersonList : Hashtable
	{
		public event PersonRemovedEventHandler PersonRemoved; 

		public event PersonAddedEventHandler PersonAdded; 

		public event PersonUpdatedEventHandler PersonUpdated; 
					
		public PersonList()
		{			
			
		}
		
		public bool AddPerson(PersonLabelInfo PLI)
		{
			if(PLI != null && !ContainsKey(PLI.Text))
			{
				PLI.LastUsed = DateTime.Now; 
				Add(PLI.Text, PLI);	
				OnPersonAdded(new PersonListEventArgs(PLI));				
				return true;
			}

			return false; 
		
		}

		public bool AddPerson(string firstname, string lastname)
		{
			if(firstname != "" || lastname !="")
			{
				return AddPerson(new PersonLabelInfo(firstname,lastname));
			}

			return false; 
		}

		public void UpdatePerson(PersonLabelInfo PLI, string first, string last)
		{
			if(PLI != null)
			{				
				string prevname = PLI.Text;

				// A full name that another person has is refused, so neither entry is lost.
				if(this[first +" "+ last] != null && this[first +" "+ last] != PLI)
					return;

				// The old key has to be removed before the names change, because Text, and so the
				// key, changes with them.
				if(Contains(PLI.Text))
				{
					Remove(PLI.Text);
				}
				
				// If both new names are empty, the person stays removed and no event is raised.
				if(first != ""|| last != "")
				{
					PLI.FirstName = first;
					PLI.LastName = last;					
					Add(PLI.Text, PLI);					
					OnPersonUpdated(new PersonListEventArgs(PLI,prevname));
				}
			}
		}

		public void RemovePerson(PersonLabelInfo PLI)
		{
			if(PLI != null && ContainsKey(PLI.Text))
			{
				Remove(PLI.Text);
				OnPersonRemoved(new PersonListEventArgs(PLI));
			}
		}

		public PersonLabelInfo this[string fullname]
		{
			get
			{
				if(ContainsKey(fullname))
				{
					// The cast reaches Hashtable's own indexer; without it this call would recurse
					// into this one.
					return (PersonLabelInfo)((Hashtable)this)[fullname];
				}

				return null;
			}
		}

		protected virtual void OnPersonRemoved(PersonListEventArgs e)
		{
			if(PersonRemoved != null)
			{
				PersonRemoved(this,e);
			}
		}

		protected virtual void OnPersonAdded(PersonListEventArgs e)
		{
			if(PersonAdded != null)
			{
				PersonAdded(this,e);
			}
		}

		protected virtual void OnPersonUpdated(PersonListEventArgs e)
		{
			if(PersonUpdated != null)
			{
				PersonUpdated(this,e);
			}
		}
	
	}
}
