/*
 * Describes one directory by its path, last write time, photo count and expanded state, and lists
 * the image files directly inside it.
 */
using System;
using System.IO;
using System.Collections;

namespace NeoPhotoMesaModel
{
	public class Folder
	{
		private string path;
		private DateTime modifiedDate;
		private bool expanded;
		private int photocount;
		public int PhotoCount
		{
			get {return photocount;}
			set {photocount=value;}
		}
		public string Path
		{
			get {return path;}
			set {path=value;}
		}
		public DateTime ModifiedDate
		{
			get {return modifiedDate;}
			set {modifiedDate=value;}
		}
		public bool Expanded
		{
			get { return expanded;}
			set { expanded=value;}
		}

		/// <summary>
		/// When the directory does not exist nothing is set, leaving Path null. The chained
		/// constructors still apply their arguments, and the three-argument form replaces the write
		/// time read from disk.
		/// </summary>
		public Folder(string name)
		{
			if(Directory.Exists(name))
			{
				this.Path=name;
				this.ModifiedDate=Directory.GetLastWriteTime(name);
				this.Expanded=false;
			}
			
		}
		public Folder(string name,bool expanded):this(name)
		{
			this.Expanded=expanded;
		}
		public Folder(string name,bool expanded,DateTime modifiedDate):this(name,expanded)
		{
			this.ModifiedDate=modifiedDate;
		}
		/// <summary>
		/// Lists only the top level of Path, keeping the files that Library.ValidImageExtension
		/// accepts, as path strings.
		/// </summary>
		public object[] GetImageFiles()
		{
			string[] files=Directory.GetFiles(Path);
			ArrayList validfiles=new ArrayList();
			foreach(string file in files)
			{
				if(Library.ValidImageExtension(file))
					validfiles.Add(file);
			}
			return validfiles.ToArray();
		}
		



	}
}
