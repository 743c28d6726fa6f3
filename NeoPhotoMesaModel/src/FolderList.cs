/*
 * Keeps two views of folders: an index of all known folders keyed by Path, and an ordered list of
 * the selected ones. Adding a selected folder first indexes it through AddFolder, which raises
 * FolderAdded only for a path not yet present. RemoveFolder raises FolderRemoved but leaves the
 * selected list as it is. Neither ClearSelectedFolder nor Clear raises events.
 */
using System;
using System.IO;
using System.Collections;


namespace NeoPhotoMesaModel
{
	/// <summary>
	/// Manages the list of folders and selected folders by user
	/// </summary>
	public class FolderList
	{
		public event FolderAddedEventHandler FolderAdded;
		public event FolderRemovedEventHandler FolderRemoved;
		ArrayList selectedfolderList=new ArrayList();
		Hashtable indexedfolderList=new Hashtable();
		
		public FolderList()
		{

		}
		public ICollection IndexedFolderList
		{
			get { return indexedfolderList.Values;}
		}
		public ICollection SelectedFolderList
		{
			get { return selectedfolderList;}
		}
		public int Count
		{
			get { return indexedfolderList.Count;}
		}
		public void AddFolder(Folder folder)
		{
			// A Folder built for a missing directory has a null Path, which Hashtable.ContainsKey
			// rejects with ArgumentNullException.
			if(folder!=null && !indexedfolderList.ContainsKey(folder.Path))
			{
				indexedfolderList.Add(folder.Path,folder);
				this.OnFolderAdded(new FolderListEventArgs(folder));

			}
		}
		public void AddFolder(string Path)
		{
			if(Directory.Exists(Path) && !indexedfolderList.ContainsKey(Path) )
			{
				Folder folder=new Folder(Path);
				AddFolder(folder);
				
			}
		}
		public void RemoveFolder(Folder folder)
		{
			if(folder!=null && indexedfolderList.ContainsKey(folder.Path))
			{
				indexedfolderList.Remove(folder.Path);
				this.OnFolderRemoved(new FolderListEventArgs(folder));
			}
		}
		public Folder this[string Path]
		{
			get
			{
				if(indexedfolderList.ContainsKey(Path))
				{
					return (Folder)indexedfolderList[Path];
				}
				else 
					return null;
			}
		}
		
		public void AddSelectedFolder(Folder folder)
		{
			if(folder!=null)
			{
				if(!indexedfolderList.ContainsKey(folder.Path))
					AddFolder(folder);
				// Selected entries compare by reference. If a different Folder with the same Path
				// is already indexed, this instance is selected while the indexed one stays in the
				// table.
				if(!selectedfolderList.Contains(folder))
					selectedfolderList.Add(folder);
		
			}
		}
		public void AddSelectedFolder(string Path)
		{
			if(Directory.Exists(Path))
			{

				if(!indexedfolderList.ContainsKey(Path))
					AddFolder(Path);
				// Looked up rather than newly built, so the selected entry is the same instance as
				// the indexed one.
				Folder folder=this[Path];
				if(folder!=null && !selectedfolderList.Contains(folder))
					selectedfolderList.Add(folder);		
			}
		}
		public void RemoveSelectedFolder(Folder folder)
		{
			if(folder!=null && selectedfolderList.Contains(folder))
			{
				selectedfolderList.Remove(folder);
			}
		}
		/// <summary>
		/// Needs the directory to still exist on disk; otherwise the folder stays selected.
		/// </summary>
		public void RemoveSelectedFolder(string Path)
		{
			if(Directory.Exists(Path))
			{
				Folder folder=this[Path];
				
				if(folder!=null && selectedfolderList.Contains(folder))
				{
					selectedfolderList.Remove(folder);
				}
			}
		}
		public void ClearSelectedFolder()
		{
			selectedfolderList.Clear();
		}
		public void Clear()
		{
			selectedfolderList.Clear();
			indexedfolderList.Clear();

		}

		protected virtual void OnFolderAdded(FolderListEventArgs e)
		{
			if(FolderAdded!=null)
				FolderAdded(this,e);
		}
		protected virtual void OnFolderRemoved(FolderListEventArgs e)
		{
			if(FolderRemoved!=null)
				FolderRemoved(this,e);
		}

	
	}
	public class FolderListEventArgs:EventArgs
	{
		Folder folder;
		public Folder ChangedFolder
		{
			get
			{
				return folder;
			}
			set
			{
				folder=value;
			}
		}
		public FolderListEventArgs(Folder folder)
		{
			this.ChangedFolder=folder;
		}
		
	}
}
