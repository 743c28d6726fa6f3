/*
 * Indexes PhotoInfo objects in a Hashtable keyed by file path, and raises PhotoAdded and
 * PhotoRemoved when the index changes. A filter list of path fragments works as an exclusion list:
 * AddPhoto refuses matching paths, and UpdateFilter unindexes photos already present that match.
 * UnindexPhoto only drops a photo from the index and clears its person and category tags, while
 * RemovePhoto does the same and also deletes the file from disk. RemovePerson, RemoveCategory and
 * UpdateCategory walk every indexed photo to keep its tags consistent with a label that changed.
 */
using System;
using System.IO;
using System.Collections;



namespace NeoPhotoMesaModel
{
    public class PhotoList: Hashtable
    {
        public PhotoList()
        {
        }

        /// <summary>
        /// The add and remove accessors lock on the list so that handlers can subscribe and
        /// unsubscribe from several threads without losing one another's changes.
        /// </summary>
        PhotoRemovedEventHandler photoRemoved;
        public event PhotoRemovedEventHandler PhotoRemoved
        {
            add
            {
                lock (this)
                {
                    photoRemoved += value;
                }
            }
            remove
            {
                lock (this)
                {
                    photoRemoved -= value;
                }
            }
        }
        PhotoAddedEventHandler photoAdded;
        public event PhotoAddedEventHandler PhotoAdded
        {
            add
            {
                lock (this)
                {
                    photoAdded += value;
                }
            }
            remove
            {
                lock (this)
                {
                    photoAdded -= value;
                }
            }
        }
        /// <summary>
        /// Path fragments to exclude. Setting it through the property does not unindex anything;
        /// only UpdateFilter does.
        /// </summary>
        private ArrayList filter;

        public ArrayList Filter
        {
            set { filter = value; }
            get { return filter; }
        }

        public ICollection GetPhotoList
        {
            get { return Values; }
        }

        public void UpdateFilter(ArrayList filter)
        {
            this.filter = filter;
            UpdatePhotoList();
        }

        private void UpdatePhotoList()
        {
            ArrayList removePhotoList = new ArrayList();
            // The matches are collected first because UnindexPhoto removes entries from this
            // Hashtable, and changing it while Values is being enumerated throws
            // InvalidOperationException.
            foreach (PhotoInfo photo in GetPhotoList)
            {
                if (IsInFilter(photo.Path))
                {
                    removePhotoList.Add(photo);
                }
            }
            foreach (PhotoInfo photo in removePhotoList)
            {
                UnindexPhoto(photo);
            }
        }

        private bool IsInFilter(string path)
        {
            if (filter != null)
            {
                foreach (string folderPath in filter)
                {
                    // A plain substring test: a fragment matches anywhere in the path, so "Temp"
                    // excludes both C:\Temp\a.jpg and D:\Photos\Temp2\b.jpg. An empty or null
                    // filter excludes nothing.
                    if (path.IndexOf(folderPath) > -1)
                        return true;
                }
            }
            return false;
        }

        public void AddPhoto(PhotoInfo photo)
        {
            // A null photo, an excluded path or a duplicate path is ignored silently, and no event
            // is raised.
            if (photo != null && !IsInFilter(photo.Path) && !ContainsKey(photo.Path))
            {
                Add(photo.Path, photo);
                OnPhotoAdded(new PhotoListEventArgs(photo));
            }
        }

        public void UnindexPhoto(PhotoInfo photo)
        {
            if (ContainsKey(photo.Path))
            {
                Remove(photo.Path);
                // The person and category tags are cleared before the event is raised, so handlers
                // see the photo already untagged.
                photo.RemoveAllPersons();
                photo.RemoveAllCategories();
                OnPhotoRemoved(new PhotoListEventArgs(photo));
            }
        }

        public void RemovePhoto(PhotoInfo photo)
        {
            if (ContainsKey(photo.Path))
            {
                Remove(photo.Path);
                photo.RemoveAllPersons();
                photo.RemoveAllCategories();
                // Deletes the image file itself. A failed delete is only written to the console,
                // and PhotoRemoved is still raised.
                try { File.Delete(photo.Path); }
                catch { Console.WriteLine("Cannot delete " + photo.Path); }
                OnPhotoRemoved(new PhotoListEventArgs(photo));
            }
        }

        public void RemovePhoto(string filename)
        {
            if (ContainsKey(filename))
            {
                // The exact-key check above guarantees that the indexer returns the entry stored
                // under this exact key.
                PhotoInfo photo = this[filename];
                Remove(filename);
                photo.RemoveAllPersons();
                photo.RemoveAllCategories();
                // As in the overload that takes a PhotoInfo, a failed delete is only logged.
                try { File.Delete(photo.Path); }
                catch { Console.WriteLine("Cannot delete " + photo.Path); }
                OnPhotoRemoved(new PhotoListEventArgs(photo));
            }
        }

        public PhotoInfo this[string Path]
        {
            get
            {
                // Hashtable string keys match case-sensitively, so an exact match is tried first,
                // and then the lower-cased path. Null means neither key was found.
                if (ContainsKey(Path)) { return (PhotoInfo)base[Path]; }
                else if (ContainsKey(Path.ToLower())) { return (PhotoInfo)base[Path.ToLower()]; }
                else return null;
            }
        }

        /// <summary>
        /// Strips the given person from every indexed photo that carries them; photos without that
        /// person are left alone.
        /// </summary>
        public void RemovePerson(PersonLabelInfo PLI)
        {
            PersonLabelInfoWrapper pw;
            foreach (PhotoInfo pi in Values)
            {
                pw = pi.ContainsPerson(PLI);
                if (pw != null)
                {
                    pi.RemovePerson(PLI);
                }
            }
        }

        public void RemoveCategory(CategoryLabelInfo CLI)
        {
            CategoryLabelInfoWrapper cw;
            foreach (PhotoInfo pi in Values)
            {
                cw = pi.ContainsSameCategoryAs(CLI);
                if (cw != null)
                {
                    pi.RemoveCategory(CLI);
                }
            }
        }

        /// <summary>
        /// Only marks matching photos as changed; their tags stay as they are.
        /// </summary>
        public void UpdateCategory(CategoryLabelInfo CLI)
        {
            CategoryLabelInfoWrapper cw;
            foreach (PhotoInfo pi in Values)
            {
                cw = pi.ContainsSameCategoryAs(CLI);
                if (cw != null)
                {
                    pi.PhotoInfoChanged = true;
                }
            }
        }

        /// <summary>
        /// Raised after the photo has been stored, so handlers can already look it up by path.
        /// </summary>
        protected virtual void OnPhotoAdded(PhotoListEventArgs e)
        {
            if (photoAdded != null)
            {
                photoAdded(this, e);
            }
        }

        protected virtual void OnPhotoRemoved(PhotoListEventArgs e)
        {
            if (photoRemoved != null)
            {
                photoRemoved(this, e);
            }
        }
    }
}
