/*
 * Keeps one photo library in memory, fills it from disk, and writes it back out. The photo list,
 * category tree and person list are static, so every Library instance shares them, while the
 * folder list, search results and last search are held per instance. Three loaders feed the shared
 * lists: AddPhotosInFolder scans a directory, OpenPhotoFinderLibrary imports from an Access
 * database through OleDb, and OpenLibrary parses the program's own XML format, which SaveLibrary
 * writes. When the file is read back, photo entries refer to people and categories only by numeric
 * IDs, which are resolved through tables filled from the earlier PeopleList and CategoryList
 * sections. Change events from the shared lists and from each photo set LibraryInfoChanged, which
 * raises LibraryChanged, and loading progress is reported through the Progress event.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Xml;

namespace NeoPhotoMesaModel
{
    /// <summary>
    /// PhotoFinderのPhotoInfo情報を保持
    /// </summary>
    public class Library
    {
        /// <summary>
        /// Static, so these three objects outlive any one Library. Each constructor call adds its
        /// own handlers to them, so every Library created so far receives their events.
        /// </summary>
        public static PhotoList         photoList = new PhotoList();
        public static CategoryTree      categoryTree = new CategoryTree();
        public static PersonList        personList = new PersonList();

        /// <summary>
        /// Holds the result of the last folder-based search. Its domain is rebuilt from the
        /// selected folders by UpdateSearchListWithSelectedFolders.
        /// </summary>
        public  SearchPhotoList searchPhotoList;
        public  FolderList      folderList;
        /// <summary>
        /// The search settings that SaveLibrary stores under LastSearchContents and that
        /// ReadLastSearchContent restores. People and categories in it are written and read back by
        /// ID.
        /// </summary>
        public  LastSearchContent lastSearchContent;

        private HistoryList     historyList;
        private string          libraryName;
        
        /// <summary>
        /// Maps the PersonID numbers found in the file being opened to PersonLabelInfo objects.
        /// ReadPeopleList fills it, and ReadPeople and ReadLastSearchContent look people up in it.
        /// Keys are boxed ints, so a lookup with an int finds an entry added with an int.
        /// </summary>
        private Hashtable PersonIDTable = new Hashtable();
        /// <summary>
        /// Same role as PersonIDTable, but for CategoryID numbers. ReadCategoryList fills it, and
        /// ReadCategories and ReadLastSearchContent read from it.
        /// </summary>
        private Hashtable CategoryIDTable = new Hashtable();
        
        /// <summary>
        /// Paths listed in an opened library file whose files no longer exist. Entries are appended
        /// by ReadPhotoList, and neither Clear nor OpenLibrary empties this list.
        /// </summary>
        public ArrayList RemovedPhotoPaths = new ArrayList();
        private bool libraryInfoChanged = false;
        private bool photoInfoChanged = false;

        /// <summary>
        /// Raised from the LibraryInfoChanged setter, and only when the flag's value actually
        /// changes.
        /// </summary>
        public event EventHandler LibraryChanged;
        
        /// <summary>
        /// ライブラリを初期化する。
        /// </summary>
        public void Clear()
        {
            // The static photo, category and person lists are emptied too, so the data seen by
            // every Library instance is cleared, not just this one's.
            folderList.Clear();
            photoList.Clear();
            categoryTree.Clear();
            personList.Clear();
            historyList.Clear();
            searchPhotoList.Clear();
            lastSearchContent.ClearAll();
            // The flags are reset after the lists are emptied. If emptying them set the flags
            // through the handlers at the end of the class, the library still ends up marked
            // unchanged.
            LibraryInfoChanged = false;
            PhotoInfoChanged = false;
        }
        /// <summary>
        /// ライブラリのデータ（Person, Category,　PhotoListの写真、EditHistory）が変更されたか。
        /// </summary>
        public bool LibraryInfoChanged
        {
            get {return libraryInfoChanged;}
            set 
            {
                // Assigning the value the flag already has does nothing. For example, a load that
                // adds 500 photos sets the flag to true 500 times but raises LibraryChanged only
                // once.
                if (libraryInfoChanged != value)
                {
                    libraryInfoChanged = value;
                    OnLibraryChanged(new EventArgs());
                }
            }
        }
        /// <summary>
        /// 写真ファイルの情報（ファイル名、Exif、Description、ハンドルマークの設定）が変更されたか。
        /// </summary>
        public bool PhotoInfoChanged
        {
            get { return photoInfoChanged; }
            // Unlike LibraryInfoChanged, setting this flag raises no event.
            set { photoInfoChanged = value;}
        }
        /// <summary>
        /// ライブラリのファイル名を取得。
        /// </summary>
        public string LibraryName
        {
            get { return libraryName; }
            set { libraryName = value; }
        }
        /// <summary>
        /// Libraryのコンストラクタ
        /// 
        /// </summary>
        public Library()
        {
            // The per-instance collections are created here. The static lists already exist from
            // their field initialisers.
            folderList = new FolderList();
            historyList = new HistoryList();
            lastSearchContent = new LastSearchContent();
            searchPhotoList = new SearchPhotoList();

            // These subscriptions tie the shared lists to the change flag. Adding or removing
            // photos, people or categories marks the library as changed, and removing a person or
            // category, or updating a category, is passed on to photoList so that every photo
            // follows the change.
            photoList.PhotoAdded += new PhotoAddedEventHandler(photoList_PhotoAdded);
            photoList.PhotoRemoved += new PhotoRemovedEventHandler(photoList_PhotoRemoved);
            personList.PersonRemoved += new PersonRemovedEventHandler(personList_PersonRemoved);
            personList.PersonAdded += new PersonAddedEventHandler(personList_PersonAdded);
            categoryTree.CategoryAdded += new CategoryAddedEventHandler(categoryList_CategoryAdded);
            categoryTree.CategoryRemoved += new CategoryRemovedEventHandler(categoryList_CategoryRemoved);
            categoryTree.CLIUpdated += new CLIUpdatedEventHandler(categoryTree_CLIUpdated);
            // Stays empty until OpenLibrary or SaveLibrary assigns a file path.
            LibraryName = "";
        }
		public Library(string path) : this()
		{
			// Only the name is recorded. The file is not read until OpenLibrary is called.
			LibraryName = path;
		}

        public void AddPhotosInFolder(string Path)
        {
            // The indexer gives null for a path that is not registered, and that null is what
            // tells a new folder apart from a rescan.
            Folder folder = folderList[Path];
            // Nothing at all happens for a path that does not exist on disk, even if a Folder for
            // it is registered.
            if (Directory.Exists(Path))
            {
                if (folder == null)
                {
                    // A new folder is registered before its files are read. After that, a later
                    // call takes the rescan branch below.
                    folder = new Folder(Path);
                    folderList.AddFolder(folder);
                    object[] list = folder.GetImageFiles();
                    foreach (string item in list)
                    {
                        // photoList is keyed by file path. A file already in the library is not
                        // added again, but it may be refreshed.
                        PhotoInfo pi = photoList[item];
                        if (pi == null)
                        {
                            pi = new PhotoInfo(item);
                            // A file that PhotoInfo could not read (NoError false) is dropped
                            // without any report.
                            if (pi.NoError)
                            {
                                // The flag is cleared because reading the file is not an edit, so
                                // SaveEXIFToPhoto does not write the metadata straight back. The
                                // handler is attached before AddPhoto, so later edits to this
                                // photo mark the library.
                                pi.PhotoInfoChanged = false;
                                pi.PhotoChanged += new EventHandler(photo_PhotoChanged);
                                photoList.AddPhoto(pi);
                            }
                        }
                        else if (pi.ModifiedDate.ToString() != File.GetLastWriteTime(item).ToString())
                        {
                            // The dates are compared as strings in the default DateTime format, so
                            // the comparison is only as fine as that format. For example,
                            // 10:00:00.200 and 10:00:00.900 print the same and count as unchanged,
                            // while a one-second difference makes the metadata be read again.
                            pi.GetPhotoMetaData(item);
                        }
                    }
                }
                else
                {
                    // The folder is already registered, so this branch only looks for files added
                    // or modified since the last scan and applies the same per-file rules as the
                    // branch above.
                    object[] list = folder.GetImageFiles();
                    foreach (string item in list)
                    {
                        PhotoInfo pi = photoList[item];
                        if (pi == null)
                        {
                            pi = new PhotoInfo(item);
                            if (pi.NoError)
                            {
                                pi.PhotoInfoChanged = false;
                                pi.PhotoChanged += new EventHandler(photo_PhotoChanged);
                                photoList.AddPhoto(pi);
                            }
                        }
                        else if (pi.ModifiedDate.ToString() != File.GetLastWriteTime(item).ToString())
                        {
                            pi.GetPhotoMetaData(item);
                        }
                    }
                }
            }
        }
        public void RemovePhotosInFolder(string Path)
        {
            // Only registered folders are handled. The Folder entry itself stays in folderList.
            Folder folder = folderList[Path];
            if (folder != null)
            {
                // Photos are removed according to the files the folder lists now. Any photoList
                // entry whose file has since disappeared from the folder is not in this list.
                object[] list = folder.GetImageFiles();
                foreach (string item in list)
                {
                    photoList.RemovePhoto(item);
                }
            }
        }
        public void UpdateSearchListWithSelectedFolders()
        {
            // Collects the distinct PhotoInfo objects of all selected folders. Files that are on
            // disk but not in photoList are skipped.
            ArrayList phlTemp = new ArrayList();
            searchPhotoList.Clear();
            foreach (Folder folder in folderList.SelectedFolderList)
            {
                object[] list = folder.GetImageFiles();
                foreach (string item in list)
                {
                    PhotoInfo pi = photoList[item];
                    if (pi != null)
                    {
                        // ArrayList.Contains does a linear scan, so this step costs time
                        // proportional to the photos gathered so far. It keeps a photo that turns
                        // up under more than one selected folder from being counted twice.
                        if (!phlTemp.Contains(pi))
                            phlTemp.Add(pi);
                    }
                }
            }
            // The domain has to be assigned before Search runs, because Search works over the
            // domain that is set at that moment.
            searchPhotoList.SearchDomain = phlTemp;
            searchPhotoList.Search();
        }

        /// <summary>
        /// Return the file path without file name.
        /// </summary>
        /// <param name="filename">Path string (contain file name).</param>
        /// <returns>File Path</returns>
        public static string GetPath(string filename)
        {
            if (filename != null)
            {
                // Backslashes and slashes are separators. A name with no separator, or one
                // whose only separator is at position 0, comes back unchanged. For example,
                // "C:\a\b.jpg" gives "C:\a".
                int pos = filename.LastIndexOfAny(new char[] { '\\', '/' });
                if (pos > 0)
                {
                    return filename.Substring(0, pos);
                }
            }
            // A null filename comes back as null.
            return filename;
        }

        /// <summary>
        /// 画像ファイルかどうか調べます．
        /// </summary>
        /// <param name="imagePath">ファイルパス</param>
        /// <returns>画像ファイルならtrue，それ以外はfalseを返す．</returns>
        public static bool ValidImageExtension(string imagePath)
        {
            // Only the text after the last dot is checked, compared in lower case. For example,
            // "Trip.Day1.JPG" gives ".jpg" and is accepted, "photo.jpg.bak" gives ".bak" and is
            // rejected, and a name whose only dot is at index 0, such as ".png", is rejected. A
            // null path makes LastIndexOf throw.
            int extPos = imagePath.LastIndexOf('.');
            if (extPos > 0)
            {
                string ext = imagePath.Substring(extPos).ToLower();
                if (ext.Equals(".jpg") ||
                    ext.Equals(".jpeg") ||
                    ext.Equals(".bmp") ||
                    ext.Equals(".emf") ||
                    ext.Equals(".gif") ||
                    ext.Equals(".icon") ||
                    ext.Equals(".ico") ||
                    ext.Equals(".png") ||
                    ext.Equals(".tif") ||
                    ext.Equals(".tiff") ||
                    ext.Equals(".wmf") )
                    return true;
            }
            return false;
        }

        /// <summary>
        /// PhotoFinderのライブラリファイルを開きました．
        /// </summary>
        /// <param name="path">ファイルパス</param>
        public void OpenPhotoFinderLibrary(string path)
        {
            // The import runs in three steps on one connection: a row count for progress, one
            // joined query that creates photos with their collections, locations, marks and
            // rotation, and then one people query for each photo imported. Progress goes from 10
            // to 50 during the first pass and from 50 to 100 during the second.
            OleDbConnection cnn = null;
            OleDbDataReader dr = null;
            try
            {
                string dir = System.IO.Path.GetDirectoryName(path); 
                // The Jet 4.0 OLE DB provider opens the Access database file given by path.
                string strCnn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path + ";";
                string photoPath;
                int count = 0;
                int nowCount = 0;

                PhotoInfo pi;
                OleDbCommand cmd;

                ArrayList piList = new ArrayList();
                
                // ファイル数の取得
                cnn = new OleDbConnection();
                cnn.ConnectionString = strCnn;
                cnn.Open();
                cmd = new OleDbCommand("SELECT Count(*) FROM Photos;", cnn);
                // The count of Photos rows is used only to scale the progress values. The joined
                // query below can return a different number of rows.
                count = (int)cmd.ExecuteScalar();
                cmd.Dispose();
                cnn.Close();
                
                // データベースの読み取り
                cnn.Open();
                // The connection is open again at this point. The INNER JOINs return a photo only
                // if it has at least one Linkage row, so photos belonging to no collection are not
                // imported. The later reads use column positions 0 to 9 in the order of this
                // SELECT list.
                cmd = new OleDbCommand("SELECT Photos.PhotoID, Photos.Event, Photos.URL, Collections.Name, Photos.Country, Photos.State, Photos.City, Photos.Rating, Collections.RepresentativePhotoID, Photos.Contents FROM Photos INNER JOIN (Collections INNER JOIN Linkage ON Collections.CollectionID = Linkage.CollectionID) ON Photos.PhotoID = Linkage.PhotoID;", cnn);
                // With SequentialAccess each row's columns must be read in increasing order, and
                // the ordinal reads that follow (3, 4, 5, 6, 7, 8, 9) keep to that order.
                dr = cmd.ExecuteReader(CommandBehavior.SequentialAccess);
                dir = System.IO.Path.GetDirectoryName(path);
                
                OnProgress(new ProgressEventArgs("Loading Photos...",10));

                // There is one row per Photos–Linkage pair. A photo in several collections is
                // imported on its first row; its further rows add only their collection.
                while (dr.Read()) // For each photo
                {
                    // Sequential access reads the columns in their order: ID and Event before URL.
                    int photoID = (int)dr["PhotoID"];
                    // Column 1 is Event. A NULL Event leaves the photo's description as PhotoInfo
                    // set it.
                    string strEvent = dr.IsDBNull(1) ? null : (string)dr["Event"];
                    //パスの設定
                    photoPath = (string)dr["URL"];
                    // URLs starting with ".\" are taken as relative to the database's folder. For
                    // example, with path "D:\Lib\pf.mdb" and URL ".\img\a.jpg" the result is
                    // "D:\Lib\img\a.jpg".
                    if (photoPath.StartsWith(@".\"))
                        photoPath = photoPath.Replace(@".\", dir + @"\");
                    // Rows whose file is missing are skipped, but they still count toward the
                    // progress counter below.
                    if (File.Exists(photoPath))
                    {
                        // The path gets the casing it has on disk, so the photoList key does not
                        // depend on how the database spelled it.
                        photoPath = GetCaseSensitivePath(photoPath);
                        pi = photoList[photoPath];
                        // A null lookup means this is the first row for the file. A file that was
                        // already in the library before the import is not updated here.
                        if (pi == null)
                        {
                            string strCategory = "";
                            pi = new PhotoInfo(photoPath);
                            if (pi.NoError)
                            {
                                //概要の設定
                                if (strEvent != null)
                                    pi.Description = strEvent;
                                // Setting ID to the database PhotoID lets the representative-photo
                                // test below and the people query later match this photo.
                                pi.ID = photoID;

                                //Collection CategoryとRepresentativePhotoIDをチェック
                                if (!dr.IsDBNull(3)) // Collection Category
                                {
                                    strCategory = (string)dr[3];
                                }
                                // The third argument of AddCategory is the mutually-exclusive flag
                                // (the parameter ReadCategoryList passes it to). Collections are
                                // added as non-exclusive and locations as exclusive. FindCategory
                                // then looks the entry up by its "Category:Value" key, and the
                                // position (1,0) is the default that SaveLibrary leaves out of the
                                // file.
                                if (strCategory != "")
                                {
                                    categoryTree.AddCategory("Collection", strCategory, false);
                                    CategoryLabelInfo cli = categoryTree.FindCategory("Collection:" + strCategory);
                                    if (cli != null)
                                        pi.AddCategory(cli, new PointF(1, 0));
                                }

                                // Locationカテゴリをチェック
                                if (!dr.IsDBNull(4)) // Country
                                {
                                    string strCountry, strState, strCity, strLocation;
                                    strCountry = (string)dr[4];
                                    strState = "";
                                    strCity = "";
                                    if (!dr.IsDBNull(5)) // State
                                        strState = (string)dr[5];
                                    if (!dr.IsDBNull(6)) // City
                                        strCity = (string)dr[6];

                                    if (strCountry != "")
                                    {
                                        // Empty parts are skipped when the hierarchy is joined.
                                        // For example, Country "X", State "" and City "Z" give
                                        // "X\Z", so the category key becomes "Location:X\Z". An
                                        // empty Country skips the location entirely, even when
                                        // State or City is set.
                                        strLocation = strCountry + (strState == "" ? "" : @"\" + strState)
                                            + (strCity == "" ? "" : @"\" + strCity);
                                        categoryTree.AddCategory("Location", strLocation, true);
                                        CategoryLabelInfo cli = categoryTree.FindCategory("Location:" + strLocation);
                                        if (cli != null)
                                            pi.AddCategory(cli, new PointF(1, 0));
                                    }
                                }
                                
                                //ハンドルマークのチェック
                                if (!dr.IsDBNull(7))// Rating
                                {
                                    // The column is cast to a byte. A value of 6 or more sets
                                    // PhotoMark 1, which SaveLibrary writes as Favorite, while 5
                                    // or less leaves the mark alone.
                                    byte bRating = (byte)dr[7];
                                    if (bRating>5)
                                        pi.PhotoMark = 1;
                                }
                                if (!dr.IsDBNull(8))//Representative PhotoID
                                {
                                    // A photo that is its collection's representative also gets
                                    // PhotoMark 1, whatever its rating.
                                    int representativeID = (int)dr[8];
                                    if (pi.ID == representativeID)
                                        pi.PhotoMark = 1;
                                }

                                //回転のチェック
                                if (!dr.IsDBNull(9))
                                {
                                    // The Contents text is parsed as a number: 1, 2 and 3 become
                                    // 90, 180 and 270 degrees, and any other number becomes 0.
                                    // Text that is not numeric makes Convert.ToInt32 throw, and
                                    // the catch below then ends the whole import.
                                    string strOrientation=(string)dr[9];
                                    int iOrientation=Convert.ToInt32(strOrientation);
                                    switch(iOrientation)
                                    {
                                        case 1:
                                            pi.Angle=90;
                                            break;
                                        case 2:
                                            pi.Angle=180;
                                            break;
                                        case 3:
                                            pi.Angle=270;
                                            break;
                                        default:
                                            pi.Angle=0;
                                            break;
                                    }
                                }
                                // The handler is attached only after the fields are set, so the
                                // assignments above never reach photo_PhotoChanged. AddPhoto then
                                // raises PhotoAdded, which marks the library as changed.
                                pi.PhotoChanged += new EventHandler(photo_PhotoChanged);
                                photoList.AddPhoto(pi);
                                // piList holds only the photos created by this call. It decides
                                // which later rows may add further collections and which photos
                                // get people.
                                piList.Add(pi);
                            }
                        }
                        else if (piList.Contains(pi)) // a further collection of a photo imported above
                        {
                            // Later rows for the same photo can only add another collection or the
                            // representative mark. The description, location, rating and rotation
                            // come from the first row alone.
                            string strCategory = dr.IsDBNull(3) ? "" : (string)dr[3];
                            if (strCategory != "")
                            {
                                categoryTree.AddCategory("Collection", strCategory, false);
                                pi.AddCategory(categoryTree.FindCategory("Collection:" + strCategory), new PointF(1, 0));
                            }
                            // The && stops the cast from being reached when column 8 is NULL.
                            if (!dr.IsDBNull(8) && pi.ID == (int)dr[8])
                                pi.PhotoMark = 1;
                        }
                    }

                    //プロセスの変更
                    if (++nowCount % 10 == 0 && nowCount < count)
                    {
                        // Progress is reported every 10th row and mapped into 10 to 50 with
                        // integer arithmetic. For example, with count 200 and nowCount 100 the
                        // value is 100*40/200+10 = 30. When count is 0 the test nowCount < count
                        // is never true, so no division by zero happens, and rows beyond count are
                        // not reported.
                        OnProgress(new ProgressEventArgs("Loading Photos..." + nowCount.ToString() + "/" + count.ToString(), nowCount * 40 / count + 10));
                    }
                }
                // The reader is closed before the same connection runs the people queries.
                dr.Close();
                cmd.Dispose();

                OnProgress(new ProgressEventArgs("Loading People...", 50));

                // 各写真に人物を追加する。
                count = piList.Count;
                nowCount = 0;
                foreach (PhotoInfo photo in piList)
                {
                    // A separate query runs for each imported photo. OleDb binds "?" placeholders
                    // by position, so the parameter's name plays no part and only its order
                    // counts.
                    cmd = new OleDbCommand("SELECT People.FamilyName, People.GivenName, Appearance.X, Appearance.Y FROM People INNER JOIN (Photos INNER JOIN Appearance ON Photos.PhotoID = Appearance.PhotoID) ON People.PersonID = Appearance.PersonID WHERE (((Photos.PhotoID)=?));", cnn);
                    cmd.Parameters.AddWithValue("@PhotoID", photo.ID);
                    dr = cmd.ExecuteReader(CommandBehavior.SequentialAccess);

                    while (dr.Read()) // 各写真のすべての人物情報取得
                    {
                        //PersonListに人物情報を追加。
                        string strFamilyName = dr.IsDBNull(0) ? "" : (string)dr[0];
                        string strGivenName = dr.IsDBNull(1) ? "" : (string)dr[1];

                        // The person is added under the given and family names, then fetched with
                        // the key "given family" (names joined by one space). For example,
                        // GivenName "A" and FamilyName "B" give the key "A B", the same form
                        // ReadPeopleList uses.
                        personList.AddPerson(strGivenName, strFamilyName);

                        //写真に人物情報を追加
                        PersonLabelInfo pli = personList[strGivenName + " " + strFamilyName];
                        if (pli != null)
                        {
                            // Columns 2 and 3 are read as ints and divided by 100. For example, X
                            // 45 and Y 120 give the point (0.45, 1.2).
                            photo.AddPerson(pli, new PointF((int)dr[2] / 100.0F, (int)dr[3] / 100.0F));
                        }
                    }
                    dr.Close();
                    cmd.Dispose();

                    //プロセスの変更
                    if (++nowCount % 10 == 0 && nowCount < count)
                    {
                        // This maps the photos handled into 50 to 100. For example, with 40
                        // photos, after 20 the value is 50 + 20*50/40 = 75.
                        OnProgress(new ProgressEventArgs("Adding People to Photos..." + nowCount.ToString() + "/" + count.ToString(), 50 + nowCount * 50 / count));
                    }
                }
                // Both readers are already closed, so only the connection is left to release.
                cnn.Close();
                cnn.Dispose();
                
                OnProgress(new ProgressEventArgs("Done !", 100));
            }
            catch (Exception)
            {
                // The reader and the connection are closed so the database file is not left open,
                // and the failure goes on to the caller.
                if (dr != null) dr.Close();
                if (cnn != null) cnn.Close();
                throw;
            }
        }

        /// <summary>
        /// サブフォルダも含め，画像が属するフォルダのパスを大文字/小文字を
        /// 区別して返します．
        /// </summary>
        /// <param name="path">フォルダ名または画像ファイルの直接のパス</param>
        /// <returns>大文字/小文字を区別して返した画像のパス</returns>
        private string GetCaseSensitivePath(string path)
        {
            // An empty string comes back when the file does not exist. Otherwise the path is split
            // on both separator kinds, and segment 0 (the root, such as "c:") is replaced by the
            // upper-cased root that GetPathRoot gives.
            string tpath = "";
            if(File.Exists(path)){
                char[] sepChar = {'\\', '/'};
                string[] paths = path.Split(sepChar);
                // The root (drive) is upper-cased, and then each later segment is replaced with the
                // on-disk casing. If the file does not exist, the result is "".
                tpath = System.IO.Path.GetPathRoot(path).ToUpper();
                // The loop walks segments 1 through the last, and each step moves one level down.
                // For example, "c:\Photos\img.JPG", stored on disk as "photos\IMG.jpg", becomes
                // "C:\", then "C:\photos", then "C:\photos\IMG.jpg".
                for(int i=0;i<paths.Length-1;i++)
                    tpath = GetCaseSensitiveDirectory(tpath,paths[i+1]);
            }
            return tpath;
        }
        /// <summary>
        /// Looks in the folder path for an entry named dir, ignoring case: subdirectories first,
        /// then files. It returns the matching full path with the disk's casing, or path unchanged
        /// if path is not a directory or nothing matches.
        /// </summary>
        private string GetCaseSensitiveDirectory(string path, string dir)
        {
            if(Directory.Exists(path))
            {
                string[] subdirs = Directory.GetDirectories(path);

                foreach (string sd in subdirs)
                {
                    // Names are compared in upper case, so "IMG.jpg" on disk matches the segment
                    // "img.JPG".
                    if (System.IO.Path.GetFileName(sd).ToUpper() == dir.ToUpper())
                    {
                        return sd;
                    }
                }
                string[] fs = Directory.GetFiles(path);
                foreach (string f in fs)
                {
                    if (System.IO.Path.GetFileName(f).ToUpper() == dir.ToUpper())
                    {
                        return f;
                    }
                }
            }
            return path;
        }

        /// <summary>
        /// 本プログラムのライブラリ形式を開く。
        /// </summary>
        /// <param name="Path">ファイルパス</param>
        public void OpenLibrary(string Path)
        {
            // All shared lists and both ID tables are emptied before reading, so opening a file
            // replaces the library instead of merging into it.
            Clear();
            ClearIDTable();
            LibraryName = Path;
            // The reader goes through the file once. Each section's reader consumes nodes up to
            // its own end element and returns, and this loop then goes on with the next sibling
            // section.
            XmlTextReader xtr = new XmlTextReader(Path);
            // With no resolver, external references in the XML (such as a DTD) are not fetched.
            xtr.XmlResolver = null;
            try
            {
                while (xtr.Read())
                {
                    switch (xtr.NodeType)
                    {
                        case XmlNodeType.Element:
                            switch (String.Intern(xtr.Name))
                            {
                                case "PhotoLibrary":
                                    // Both attributes have to match the running program's values
                                    // exactly. A mismatch throws, and the catch at the end stops
                                    // the load at that point.
                                    while (xtr.MoveToNextAttribute())
                                    {
                                        if (xtr.Name.Equals("Software"))
                                        {
                                            if (xtr.Value != Model.SoftwareName)
                                                throw new Exception();
                                        }
                                        else if (xtr.Name.Equals("Version"))
                                        {
                                            if (xtr.Value != Model.SoftwareVersion)
                                                throw new Exception();
                                        }
                                    }
                                    break;
                                case "PeopleList":
                                    // These progress values are fixed per section, so they show
                                    // which section is being read, not how far through it the load
                                    // is.
                                    OnProgress(new ProgressEventArgs("Loading People...",10));
                                    ReadPeopleList(xtr);
                                    break;
                                case "CategoryList":
                                    OnProgress(new ProgressEventArgs("Loading Categories...",30));
                                    ReadCategoryList(xtr);
                                    break;
                                case "FolderList":
                                    OnProgress(new ProgressEventArgs("Loading FolderList...",50));
                                    ReadFolderList(xtr);
                                    break;
                                case "PhotoList":
                                    OnProgress(new ProgressEventArgs("Loading PhotoList...",60));
                                    // Photo entries refer to people and categories by ID, so they
                                    // link up only if PeopleList and CategoryList came earlier in
                                    // the file, which is the order SaveLibrary writes.
                                    ReadPhotoList(xtr);
                                    break;
                                case "LastSearchContents":
                                    OnProgress(new ProgressEventArgs("Loading Last Search Contents...", 90));
                                    ReadLastSearchContent(xtr);
                                    break;
                            }
                            break;
                    }
                }
                xtr.Close();
                xtr = null;                
                // Adding photos, people and categories during the load raised change events, so
                // both flags are cleared to show the freshly opened library as unchanged.
                LibraryInfoChanged = false;
                PhotoInfoChanged = false;
                // The IDs only have meaning inside the file just read. SaveLibrary assigns new
                // ones, so the tables are emptied once linking is done.
                ClearIDTable();
            }
            catch (Exception)
            {
                // The reader is closed so the file is not left open.
                if (xtr != null) xtr.Close();
            }
        }
        /// <summary>
        /// 直前の検索リスト情報の取得
        /// </summary>
        /// <param name="xtr">取得情報</param>
        private void ReadLastSearchContent(XmlTextReader xtr)
        {
            // Fills lastSearchContent from the child elements of LastSearchContents. The attribute
            // names inside each element (Text0, Text1 and so on) are not checked, and values are
            // appended in attribute order.
            PersonLabelInfo pli;
            CategoryLabelInfo cli;

            //lastSearchContent情報の初期化
            lastSearchContent.ClearAll();
            while (xtr.Read())
            {
                switch (xtr.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (String.Intern(xtr.Name))
                        {
                            case "SearchText":
                                while (xtr.MoveToNextAttribute())
                                {
                                    // Every attribute of SearchText counts as one search string,
                                    // whatever its name.
                                    lastSearchContent.SearchText.Add(xtr.Value);
                                }
                                break;
                            case "SearchFolder":
                                while (xtr.MoveToNextAttribute())
                                {
                                    lastSearchContent.SearchFolder.Add(xtr.Value);
                                }
                                break;
                            case "SearchMonth":
                                while (xtr.MoveToNextAttribute())
                                {
                                    lastSearchContent.SearchMonth.Add(xtr.Value);
                                }
                                break;
                            case "SearchYear":
                                while (xtr.MoveToNextAttribute())
                                {
                                    // Years are parsed as integers. Text that is not numeric
                                    // throws, which ends the whole OpenLibrary load.
                                    lastSearchContent.SearchYear.Add(Convert.ToInt32(xtr.Value));
                                }
                                break;
                            case "SearchPeople":
                                while (xtr.MoveToNextAttribute())
                                {
                                    if (xtr.Name == "SearchPeopleAND")
                                    {
                                        lastSearchContent.SearchPeopleAND = Convert.ToBoolean(xtr.Value.ToLower());
                                    }
                                    else
                                    {
                                        // Apart from the AND flag, each attribute is taken as a
                                        // PersonID from this file. An ID that PeopleList did not
                                        // define is dropped.
                                        int id = Convert.ToInt32(xtr.Value);
                                        pli = (PersonLabelInfo)PersonIDTable[id];
                                        if (pli != null)
                                        {
                                            lastSearchContent.SearchPeople.Add(pli);
                                        }
                                    }
                                }
                                break;
                            case "SearchCategory":
                                while (xtr.MoveToNextAttribute())
                                {
                                    //既存のLibraryとの互換性保持
                                    if (xtr.Name == "SearchCategoryAND")
                                    {
                                        lastSearchContent.SearchCategoryAND = Convert.ToBoolean(xtr.Value.ToLower());
                                    }
                                    else
                                    {
                                        // Like SearchPeople, each attribute other than the AND
                                        // flag is a CategoryID, resolved through the table that
                                        // ReadCategoryList filled. Unknown IDs are dropped.
                                        int id = Convert.ToInt32(xtr.Value);
                                        cli = (CategoryLabelInfo)CategoryIDTable[id];
                                        if (cli != null)
                                        {
                                            lastSearchContent.SearchCategory.Add(cli);
                                        }
                                    }
                                }
                                break;
                        }
                        break;

                    case XmlNodeType.EndElement:
                        // Returning on the section's own end element leaves the reader just past
                        // it, so OpenLibrary's loop picks up the next section.
                        if (xtr.Name == "LastSearchContents")
                            return;
                        break;
                }
            }
        }
        /// <summary>
        /// 写真情報の取得
        /// </summary>
        /// <param name="xtr">取得情報</param>
        private void ReadPhotoList(XmlTextReader xtr)
        {
            // pinfo is the photo that later People and Categories children attach to. It is null
            // when the current Photo entry was rejected, and then those children are read but
            // linked to nothing.
            PhotoInfo pinfo = null;
            while (xtr.Read())
            {
                switch (xtr.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (String.Intern(xtr.Name))
                        {
                            case "Photo":
                                pinfo = new PhotoInfo();
                                // The handler is attached at once, and HoldEvent stays true while
                                // the attributes are assigned. It is set back to false at the
                                // bottom of the loop.
                                pinfo.PhotoChanged += new EventHandler(photo_PhotoChanged);
                                pinfo.HoldEvent = true;
                                while (xtr.MoveToNextAttribute())
                                {
                                    if (xtr.Name.Equals("Path"))
                                    {
                                        pinfo.Path = xtr.Value;
                                    }
                                    else if (xtr.Name.Equals("PhotoID"))
                                    {
                                        pinfo.ID = Convert.ToInt32(xtr.Value);
                                    }
                                    else if (xtr.Name.Equals("CreationDate"))
                                    {
                                        pinfo.CreationDate = Convert.ToDateTime(xtr.Value, Model.cultureinfo);
                                    }
                                    else if (xtr.Name.Equals("ModifiedDate"))
                                    {
                                        pinfo.ModifiedDate = Convert.ToDateTime(xtr.Value, Model.cultureinfo);
                                    }
                                    else if (xtr.Name.Equals("Description"))
                                    {
                                        string descr = xtr.Value.Trim();
                                        // The description is skipped when it is blank or reads
                                        // "null" in any case (for example " NULL "). Otherwise the
                                        // untrimmed value is stored.
                                        if (descr != "" && descr.ToLower() != "null") pinfo.Description = xtr.Value; 
                                    }
                                    else if (xtr.Name.Equals("Orientation"))
                                    {
                                        pinfo.Orientation = Convert.ToInt32(xtr.Value);
                                    }
                                    else if (xtr.Name.Equals("Width"))
                                    {
                                        pinfo.Width = Convert.ToInt32(xtr.Value);
                                    }
                                    else if (xtr.Name.Equals("Height"))
                                    {
                                        pinfo.Height = Convert.ToInt32(xtr.Value);
                                    }
                                    else if (xtr.Name.Equals("Mark"))
                                    {
                                        // Attributes are applied in file order, so whichever of
                                        // Mark, Favorite or Hidden comes last sets PhotoMark. A
                                        // Favorite or Hidden set to "false" leaves the mark as it
                                        // was.
                                        pinfo.PhotoMark = Convert.ToInt32(xtr.Value);
                                    }
                                    else if (xtr.Name.Equals("Favorite"))
                                    {
                                        if (Convert.ToBoolean(xtr.Value.ToLower())) pinfo.PhotoMark = 1;
                                    }
                                    else if (xtr.Name.Equals("Hidden"))
                                    {
                                        if (Convert.ToBoolean(xtr.Value.ToLower())) pinfo.PhotoMark = 2;
                                    }
                                }
                                //ファイルの存在,重複チェック
                                if (File.Exists(pinfo.Path))
                                {
                                    // When two entries name the same path, the first one wins. The
                                    // later entry and its People and Categories children are
                                    // dropped.
                                    if (!photoList.ContainsKey(pinfo.Path))
                                        photoList.AddPhoto(pinfo);
                                    else
                                        pinfo = null;
                                }
                                else
                                {
                                    // Missing files are only recorded here. They are not added to
                                    // photoList.
                                    RemovedPhotoPaths.Add(pinfo.Path);
                                    pinfo = null;
                                }
                                break;
                            case "People":
                                // pinfo can be null here, and ReadPeople then reads past the
                                // People element without attaching anyone.
                                ReadPeople(xtr, pinfo);
                                break;
                            case "Categories":
                                ReadCategories(xtr, pinfo);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (xtr.Name == "PhotoList")
                            return;
                        break;
                }
                // This runs after every node, including the People and Categories children. The
                // photo's own changed flag is therefore cleared again after they attach people and
                // categories, so a photo loaded from the file starts out unchanged.
                if (pinfo != null)
                {
                    pinfo.HoldEvent = false;
                    pinfo.PhotoInfoChanged = false;
                }
            }
        }
        /// <summary>
        /// 写真に対応する人物情報の取得
        /// </summary>
        /// <param name="xtr">取得情報</param>
        /// <param name="photo">写真インスタンス</param>
        private void ReadPeople(XmlTextReader xtr, PhotoInfo photo)
        {
            int id = 0;
            PersonLabelInfo pli;
            while (xtr.Read())
            {
                switch (xtr.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (String.Intern(xtr.Name))
                        {
                            case "Person":
                                // When X and Y are absent the position is (0,0), the position
                                // SaveLibrary leaves out of the file. Parsing with
                                // Model.cultureinfo matches the culture used for writing, so
                                // decimal separators survive the round trip.
                                float x = 0F, y = 0F;
                                while (xtr.MoveToNextAttribute())
                                {
                                    if (xtr.Name.Equals("PersonID"))
                                    {
                                        id = Convert.ToInt32(xtr.Value);
                                    }
                                    else if (xtr.Name.Equals("X"))
                                    {
                                        x = Convert.ToSingle(xtr.Value, Model.cultureinfo);
                                    }
                                    else if (xtr.Name.Equals("Y"))
                                    {
                                        y = Convert.ToSingle(xtr.Value, Model.cultureinfo);
                                    }
                                }
                                // A PersonID that PeopleList did not define, or a rejected photo,
                                // causes the Person element to be skipped.
                                pli = (PersonLabelInfo)PersonIDTable[id];
                                if (pli != null && photo != null)
                                {
                                    photo.AddPerson(pli, new PointF(x, y));
                                }
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (xtr.Name == "People")
                            return;
                        break;
                }
            }
        }
        /// <summary>
        /// 写真に属するカテゴリーの情報を取得
        /// </summary>
        /// <param name="xtr">取得情報</param>
        /// <param name="photo">写真インスタンス</param>
        private void ReadCategories(XmlTextReader xtr, PhotoInfo photo)
        {
            int id = 0;
            CategoryLabelInfo cli;
            while (xtr.Read())
            {
                switch (xtr.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (String.Intern(xtr.Name))
                        {
                            case "Category":
                                // When X and Y are absent the position is (1,0), the same default
                                // that SaveLibrary leaves out and that the PhotoFinder import
                                // assigns.
                                float x = 1F, y = 0F;
                                while (xtr.MoveToNextAttribute())
                                {
                                    if (xtr.Name.Equals("CategoryID"))
                                    {
                                        id = Convert.ToInt32(xtr.Value);
                                    }
                                    else if (xtr.Name.Equals("X"))
                                    {
                                        x = Convert.ToSingle(xtr.Value, Model.cultureinfo);
                                    }
                                    else if (xtr.Name.Equals("Y"))
                                    {
                                        y = Convert.ToSingle(xtr.Value, Model.cultureinfo);
                                    }
                                }
                                // Unknown CategoryIDs, or a rejected photo, cause the Category
                                // element to be skipped.
                                cli = (CategoryLabelInfo)CategoryIDTable[id];
                                if (cli != null && photo != null)
                                {
                                    photo.AddCategory(cli, new PointF(x, y));
                                }
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (xtr.Name == "Categories")
                            return;
                        break;
                }
            }
        }
        /// <summary>
        /// ファイルリスト情報の取得
        /// </summary>
        /// <param name="xtr">取得情報</param>
        private void ReadFolderList(XmlTextReader xtr)
        {
            // Registers the selected folders stored in the file. Their photos are not scanned
            // here, because photos come from the PhotoList section.
            Folder fol = null;
            while (xtr.Read())
            {
                switch (xtr.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (String.Intern(xtr.Name))
                        {
                            case "Folder":
                                bool expanded = false;
                                string lab = "";
                                // When ModifiedDate is absent, the current time is used.
                                DateTime dt = DateTime.Now;
                                while (xtr.MoveToNextAttribute())
                                {
                                    if (xtr.Name.Equals("Label"))
                                    {
                                        lab = xtr.Value;
                                    }
                                    else if (xtr.Name.Equals("ModifiedDate"))
                                    {
                                        dt = Convert.ToDateTime(xtr.Value, Model.cultureinfo);
                                    }
                                    else if (xtr.Name.Equals("Expand"))
                                    {
                                        expanded = Convert.ToBoolean(xtr.Value.ToLower());
                                    }
                                }
                                // The Label attribute holds the folder's path. A folder that is
                                // already registered, or whose directory is gone, is not added
                                // again.
                                fol = folderList[lab];
                                if (fol == null && Directory.Exists(lab))
                                {
                                    fol = new Folder(lab, expanded, dt);
                                    // Folders read from the file are added as selected folders,
                                    // matching the list that SaveLibrary writes.
                                    folderList.AddSelectedFolder(fol);
                                }
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (xtr.Name == "FolderList")
                            return;
                        break;
                }
            }
        }
        /// <summary>
        /// カテゴリー情報の取得
        /// </summary>
        /// <param name="xtr">取得情報</param>
        private void ReadCategoryList(XmlTextReader xtr)
        {
            // Rebuilds the category tree from Category elements and records each category under
            // the ID the file gives it.
            CategoryLabelInfo cli = null;
            while (xtr.Read())
            {
                switch (xtr.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (String.Intern(xtr.Name))
                        {
                            case "Category":
                                bool expanded = false;
                                string cat = "";
                                string val = "";
                                Color col = Color.White;
                                int id = 0;
                                bool mutuallyExclusive = true;
                                while (xtr.MoveToNextAttribute())
                                {
                                    if (xtr.Name.Equals("CategoryID"))
                                    {
                                        id = Convert.ToInt32(xtr.Value);
                                    }
                                    else if (xtr.Name.Equals("Name"))
                                    {
                                        cat = xtr.Value;
                                    }
                                    else if (xtr.Name.Equals("Value"))
                                    {
                                        val = xtr.Value;
                                    }
                                    else if (xtr.Name.Equals("Color"))
                                    {
                                        col = Color.FromArgb(Convert.ToInt32(xtr.Value));
                                    }
                                    else if (xtr.Name.Equals("MutuallyExclusive"))
                                    {
                                        mutuallyExclusive = Convert.ToBoolean(xtr.Value.ToLower());
                                    }
                                    else if (xtr.Name.Equals("Expand"))
                                    {
                                        expanded = Convert.ToBoolean(xtr.Value.ToLower());
                                    }
                                }
                                // An entry with both Name and Value empty is skipped and gets no
                                // ID mapping.
                                if (cat != "" || val != "")
                                {
                                    // The object AddCategory returns gets the file's ID, so
                                    // ReadCategories and ReadLastSearchContent can find it through
                                    // CategoryIDTable.
                                    cli = categoryTree.AddCategory(cat, val, mutuallyExclusive);
                                    cli.ID = id;
                                    cli.Expanded = expanded;
                                    // When two entries give the same ID, only the first is kept in
                                    // the table.
                                    if (!CategoryIDTable.Contains(cli.ID))
                                    {
                                        CategoryIDTable.Add(cli.ID, cli);
                                    }
                                }
                                break;
                        }
                        break;

                    case XmlNodeType.EndElement:
                        if (xtr.Name == "CategoryList")
                            return;
                        break;
                }
            }
        }
        /// <summary>
        /// 人物情報の取得
        /// </summary>
        /// <param name="xtr">取得情報</param>
        private void ReadPeopleList(XmlTextReader xtr)
        {
            // Rebuilds the person list from Person elements and maps each one's ID for the photo
            // and search sections that follow.
            while (xtr.Read())
            {
                switch (xtr.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (String.Intern(xtr.Name))
                        {
                            case "Person":
                                PersonLabelInfo pli;
                                int id = 0;
                                int key = 0;
                                string first = "";
                                string last = "";
                                DateTime dt = DateTime.Now;
                                while (xtr.MoveToNextAttribute())
                                {
                                    if (xtr.Name.Equals("PersonID"))
                                    {
                                        id = Convert.ToInt32(xtr.Value);
                                    }
                                    else if (xtr.Name.Equals("LastName"))
                                    {
                                        last = xtr.Value;
                                    }
                                    else if (xtr.Name.Equals("FirstName"))
                                    {
                                        first = xtr.Value;
                                    }
                                    else if (xtr.Name.Equals("LastUsed"))
                                    {
                                        dt = Convert.ToDateTime(xtr.Value, Model.cultureinfo);
                                    }
                                    else if (xtr.Name.Equals("Hotkey"))
                                    {
                                        key = Convert.ToInt32(xtr.Value);
                                    }
                                }
                                // A person with neither name is skipped. The lookup key is
                                // FirstName, one space, LastName, so FirstName "A" and LastName
                                // "B" give "A B".
                                if (last != "" || first != "")
                                {
                                    pli = personList[first + " " + last];
                                    // A new PersonLabelInfo is created only when no person with
                                    // that key exists yet. For an existing person, the object
                                    // already in the list is kept.
                                    if (pli == null)
                                    {
                                        pli = new PersonLabelInfo(first, last);
                                        pli.ID = id;
                                        // The LastUsed attribute is kept in FirstUsed too, to
                                        // which the program resets LastUsed after a load.
                                        pli.FirstUsed = dt;
                                        pli.Hotkey = key;
                                        personList.AddPerson(pli);
                                        pli.LastUsed = dt;
                                    }
                                    // The table is keyed by the ID of whichever object is in the
                                    // list, and the first entry for an ID is kept.
                                    if (!PersonIDTable.Contains(pli.ID))
                                    {
                                        PersonIDTable.Add(pli.ID, pli);
                                    }
                                }
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (xtr.Name == "PeopleList")
                            return;
                        break;
                }
            }
        }
        /// <summary>
        /// ライブラリの保存
        /// </summary>
        /// <param name="Path">保存ファイルパス</param>
        public void SaveLibrary(string Path)
        {
            // LibraryName is updated before writing starts, so it names the new path even if the
            // write then fails.
            XmlTextWriter xtw = null;
            LibraryName = Path;
            try
            {
                // The file at the path is created or overwritten and written as UTF-8.
                xtw = new XmlTextWriter(LibraryName, System.Text.Encoding.UTF8);
                xtw.Formatting = Formatting.Indented;
                xtw.Indentation = 2;
                xtw.QuoteChar = '"';
                // Writes the XML declaration with standalone set to yes.
                xtw.WriteStartDocument(true);
                xtw.WriteStartElement("PhotoLibrary");
                xtw.WriteAttributeString("Software", Model.SoftwareName);
                // OpenLibrary requires both values to match exactly when it reads the file back.
                xtw.WriteAttributeString("Version", Model.SoftwareVersion);

                //People
                if (personList.Count > 0)
                {
                    xtw.WriteStartElement("PeopleList");
                    // People are numbered 1, 2, 3 and so on in list order. The new IDs are stored
                    // on the objects, so the photo and search sections below refer to the same
                    // numbers.
                    int personID = 0;
                    foreach (PersonLabelInfo pli in personList.Values)
                    {
                        if (pli != null)
                        {
                            pli.ID = ++personID;
                            xtw.WriteStartElement("Person");
                            xtw.WriteAttributeString("PersonID", pli.ID.ToString());
                            xtw.WriteAttributeString("LastName", pli.LastName);
                            xtw.WriteAttributeString("FirstName", pli.FirstName);
                            // Dates use Model.cultureinfo, the same culture the readers parse
                            // with.
                            xtw.WriteAttributeString("LastUsed", pli.LastUsed.ToString(Model.cultureinfo));
                            xtw.WriteAttributeString("Hotkey", pli.Hotkey.ToString());
                            xtw.WriteEndElement(); //Person
                        }
                    }
                    xtw.WriteEndElement(); //PeopleList
                }
                //Categories
                if (categoryTree.Count > 0)
                {
                    xtw.WriteStartElement("CategoryList");
                    // Categories are renumbered the same way as people, before the photos that
                    // refer to them are written.
                    int categoryID = 0;
                    foreach (CategoryLabelInfo cli in categoryTree.GetCategoryList())
                    {
                        if (cli != null)
                        {
                            cli.ID = ++categoryID;
                            xtw.WriteStartElement("Category");
                            xtw.WriteAttributeString("CategoryID", cli.ID.ToString());
                            xtw.WriteAttributeString("Name", cli.Category);
                            // An empty Value is left out, and the reader falls back to "" for it.
                            if (cli.Value != "")
                                xtw.WriteAttributeString("Value", cli.Value);
                            // The colour is stored as a signed ARGB integer. For example, opaque
                            // white (all four bytes 255) is written as -1.
                            xtw.WriteAttributeString("Color", cli.CategoryColor.ToArgb().ToString());
                            xtw.WriteAttributeString("MutuallyExclusive", "true");
                            // bool.ToString gives "True" or "False". The readers lower-case the
                            // text before Convert.ToBoolean.
                            xtw.WriteAttributeString("Expand", cli.Expanded.ToString());
                            xtw.WriteEndElement(); //Category
                        }
                    }
                    xtw.WriteEndElement(); //CategoryList
                }
                //SelectedFolders
                if (folderList.SelectedFolderList.Count > 0)
                {
                    xtw.WriteStartElement("FolderList");
                    foreach (Folder sfol in folderList.SelectedFolderList)
                    {
                        if (sfol != null)
                        {
                            xtw.WriteStartElement("Folder");
                            // ReadFolderList takes Label as the folder's path.
                            xtw.WriteAttributeString("Label", sfol.Path);
                            xtw.WriteAttributeString("ModifiedDate", sfol.ModifiedDate.ToString(Model.cultureinfo));
                            xtw.WriteAttributeString("Expand", sfol.Expanded.ToString());
                            xtw.WriteEndElement(); //Folder
                        }
                    }
                    xtw.WriteEndElement(); //FolderList
                }
                //Photos
                if (photoList.Count > 0)
                {
                    xtw.WriteStartElement("PhotoList");
                    int photoID = 0;
                    foreach (PhotoInfo pinfo in photoList.GetPhotoList)
                    {
                        if (pinfo != null)
                        {
                            // Photo IDs are renumbered too. On reading, photos are matched by
                            // Path, and the ID is only stored on the PhotoInfo.
                            pinfo.ID = ++photoID;
                            xtw.WriteStartElement("Photo");
                            xtw.WriteAttributeString("PhotoID", pinfo.ID.ToString());
                            xtw.WriteAttributeString("Path", pinfo.Path);
                            xtw.WriteAttributeString("CreationDate", pinfo.CreationDate.ToString(Model.cultureinfo));
                            xtw.WriteAttributeString("ModifiedDate", pinfo.ModifiedDate.ToString(Model.cultureinfo));
                            // The description is written trimmed, and an empty one is left out
                            // altogether.
                            string descr = pinfo.Description.Trim();
                            if (descr != "") xtw.WriteAttributeString("Description", descr);
                            xtw.WriteAttributeString("Orientation", pinfo.Orientation.ToString());
                            // A size of 0 x 0 is left out. If either dimension is set, both are
                            // written.
                            if (pinfo.Width != 0 || pinfo.Height != 0)
                            {
                                xtw.WriteAttributeString("Width", pinfo.Width.ToString());
                                xtw.WriteAttributeString("Height", pinfo.Height.ToString());
                            }
                            // Only marks 1 and 2 are written, as Favorite and Hidden. Any other
                            // value writes no mark attribute.
                            if (pinfo.PhotoMark == 1)
                                xtw.WriteAttributeString("Favorite", "True");
                            else if (pinfo.PhotoMark == 2)
                                xtw.WriteAttributeString("Hidden", "True");
                            if (pinfo.GetPeopleCount > 0)
                            {
                                xtw.WriteStartElement("People");
                                foreach (PersonLabelInfoWrapper plw in pinfo.GetPeople)
                                {
                                    if (plw != null)
                                    {
                                        PersonLabelInfo pli = plw.PLI;
                                        xtw.WriteStartElement("Person");
                                        // The ID written is the one assigned in the PeopleList
                                        // loop above.
                                        xtw.WriteAttributeString("PersonID", pli.ID.ToString());
                                        // The position (0,0) is left out, matching the default in
                                        // ReadPeople.
                                        if (plw.Pos.X != 0 || plw.Pos.Y != 0)
                                        {
                                            xtw.WriteAttributeString("X", plw.Pos.X.ToString(Model.cultureinfo));
                                            xtw.WriteAttributeString("Y", plw.Pos.Y.ToString(Model.cultureinfo));
                                        }
                                        xtw.WriteEndElement(); //Person
                                    }
                                }
                                xtw.WriteEndElement(); //People
                            }
                            if (pinfo.GetCategoriesCount > 0)
                            {
                                xtw.WriteStartElement("Categories");
                                foreach (CategoryLabelInfoWrapper clw in pinfo.GetCategories)
                                {
                                    if (clw != null)
                                    {
                                        CategoryLabelInfo cli = clw.CLI;
                                        xtw.WriteStartElement("Category");
                                        // The ID written is the one assigned in the CategoryList
                                        // loop above.
                                        xtw.WriteAttributeString("CategoryID", cli.ID.ToString());
                                        // The position (1,0) is left out, matching the default in
                                        // ReadCategories.
                                        if (clw.Pos.X != 1 || clw.Pos.Y != 0)
                                        {
                                            xtw.WriteAttributeString("X", clw.Pos.X.ToString(Model.cultureinfo));
                                            xtw.WriteAttributeString("Y", clw.Pos.Y.ToString(Model.cultureinfo));
                                        }
                                        xtw.WriteEndElement(); //Category
                                    }
                                }
                                xtw.WriteEndElement(); //Categories
                            }
                            xtw.WriteEndElement(); //Photo
                        }
                    }
                    xtw.WriteEndElement(); //PhotoList
                }
                //前回の検索条件
                if (!lastSearchContent.Empty())
                {
                    // Each list is written as one element whose attributes are numbered Text0,
                    // Folder0, Person0 and so on. The readers ignore these names and keep only the
                    // order of the values.
                    xtw.WriteStartElement("LastSearchContents");
                    if (lastSearchContent.SearchText.Count > 0)
                    {
                        xtw.WriteStartElement("SearchText");
                        for (int i = 0; i < lastSearchContent.SearchText.Count; i++)
                        {
                            xtw.WriteAttributeString("Text" + i, (string)lastSearchContent.SearchText[i]);
                        }
                        xtw.WriteEndElement();
                    }
                    if (lastSearchContent.SearchFolder.Count > 0)
                    {
                        xtw.WriteStartElement("SearchFolder");
                        for (int i = 0; i < lastSearchContent.SearchFolder.Count; i++)
                        {
                            xtw.WriteAttributeString("Folder" + i, (string)lastSearchContent.SearchFolder[i]);
                        }
                        xtw.WriteEndElement();
                    }
                    if (lastSearchContent.SearchPeople.Count > 0)
                    {
                        xtw.WriteStartElement("SearchPeople");
                        // The AND flag is told apart from the ID attributes by its name when read
                        // back.
                        xtw.WriteAttributeString("SearchPeopleAND", lastSearchContent.SearchPeopleAND.ToString());
                        for (int i = 0; i < lastSearchContent.SearchPeople.Count; i++)
                        {
                            // These IDs are the ones just assigned in PeopleList, so
                            // ReadLastSearchContent can map them back.
                            xtw.WriteAttributeString("Person" + i, ((PersonLabelInfo)lastSearchContent.SearchPeople[i]).ID.ToString());
                        }
                        xtw.WriteEndElement();
                    }
                    if (lastSearchContent.SearchCategory.Count > 0)
                    {
                        xtw.WriteStartElement("SearchCategory");

                        xtw.WriteAttributeString("SearchCategoryAND", lastSearchContent.SearchCategoryAND.ToString());

                        for (int i = 0; i < lastSearchContent.SearchCategory.Count; i++)
                        {
                            // These IDs are the ones just assigned in CategoryList.
                            xtw.WriteAttributeString("Category" + i, ((CategoryLabelInfo)lastSearchContent.SearchCategory[i]).ID.ToString());
                        }
                        xtw.WriteEndElement();
                    }
                    if (lastSearchContent.SearchMonth.Count > 0)
                    {
                        xtw.WriteStartElement("SearchMonth");
                        for (int i = 0; i < lastSearchContent.SearchMonth.Count; i++)
                        {
                            xtw.WriteAttributeString("Month" + i, (string)lastSearchContent.SearchMonth[i]);
                        }
                        xtw.WriteEndElement();
                    }
                    if (lastSearchContent.SearchYear.Count > 0)
                    {
                        xtw.WriteStartElement("SearchYear");
                        for (int i = 0; i < lastSearchContent.SearchYear.Count; i++)
                        {
                            // Years are written as plain integers, which ReadLastSearchContent
                            // parses with Convert.ToInt32.
                            xtw.WriteAttributeString("Year" + i, lastSearchContent.SearchYear[i].ToString());
                        }
                        xtw.WriteEndElement();
                    }
                    xtw.WriteEndElement(); //LastSearchContent
                }
                xtw.WriteEndElement(); //PhotoLibrary
                xtw.WriteEndDocument();
                // Closing flushes the writer and releases the file.
                xtw.Close();
                xtw = null;
                // The flags are cleared only when writing completes. If an exception is thrown,
                // the library stays marked as changed.
                LibraryInfoChanged = false;
                PhotoInfoChanged = false;
            }
            catch (Exception)
            {
                // The writer is closed on failure so the file handle is released. The file may be
                // left partly written, so the failure goes on to the caller.
                if (xtw != null)
                {
                    xtw.Close();
                    xtw = null;
                }
                throw;
            }
        }

        /// <summary>
        /// 各画像ファイルに変更された情報を導入する
        /// </summary>
        public void SaveEXIFToPhoto()
        {
            // Writes metadata back into the image files, but only for photos whose own changed
            // flag is set. Photos loaded from disk or from a library file had that flag cleared
            // during loading.
            foreach (PhotoInfo pinfo in photoList.GetPhotoList)
            {
                if (pinfo.PhotoInfoChanged)
                {
                    pinfo.SetPhotoMetaData();
                }
            }
        }
        /// <summary>
        ///  IDテーブルの初期化
        /// </summary>
        private void ClearIDTable()
        {
            // Empties both ID maps. OpenLibrary calls this before and after reading a file.
            PersonIDTable.Clear();
            CategoryIDTable.Clear();
        }

		protected virtual void OnLibraryChanged(EventArgs e)
		{
			// The event is raised only when something is subscribed.
			if (LibraryChanged != null)
			{
				LibraryChanged(this, e);
			}
		}

		/// <summary>
		/// Runs when a person leaves the shared person list. photoList drops that person from its
		/// photos before the library is marked as changed.
		/// </summary>
		private void personList_PersonRemoved(object sender, PersonListEventArgs e)
		{
			// PhotoListから削除
			photoList.RemovePerson(e.PLI);
			LibraryInfoChanged = true;
		}

		/// <summary>
		/// Every photo added, whether by a scan, an import or OpenLibrary, marks the library as
		/// changed. The loaders clear the flags again where they need to.
		/// </summary>
		private void photoList_PhotoAdded(object sender, PhotoListEventArgs e)
		{
			LibraryInfoChanged = true;
		}

		private void photoList_PhotoRemoved(object sender, PhotoListEventArgs e)
		{
			LibraryInfoChanged = true;
		}

		private void personList_PersonAdded(object sender, PersonListEventArgs e)
		{
			LibraryInfoChanged = true;
		}

		private void categoryList_CategoryAdded(object sender, CategoryListEventArgs e)
		{
			LibraryInfoChanged = true;
		}

		private void categoryList_CategoryRemoved(object sender, CategoryListEventArgs e)
		{
			// photoList removes the deleted category from its photos.
			photoList.RemoveCategory(e.CLI);
			LibraryInfoChanged = true;
		}

		private void categoryTree_CLIUpdated(object sender, CategoryListEventArgs e)
		{
			// A category update is passed on to photoList before the library is marked as changed.
			photoList.UpdateCategory(e.CLI);
			LibraryInfoChanged = true;
		}

		/// <summary>
		/// Subscribed on every photo the loaders add. Within this class it is the only place that
		/// sets PhotoInfoChanged to true.
		/// </summary>
		private void photo_PhotoChanged(object sender, EventArgs e)
		{
			LibraryInfoChanged = true;
			PhotoInfoChanged = true;
		}

        /// <summary>
        /// The calls in this class pass a status message and a progress value from 10 to 100.
        /// </summary>
        public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);
        public event ProgressEventHandler Progress;
        /// <summary>
        /// Progress is raised only when something is subscribed.
        /// </summary>
        protected virtual void OnProgress(ProgressEventArgs e)
        {
            if (Progress != null)
            {
                Progress(this, e);
            }
        }
    }
}
