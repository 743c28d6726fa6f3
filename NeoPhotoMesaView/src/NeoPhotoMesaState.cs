/*
 * Keeps the viewer's window, panel, thumbnail and search-pane layout settings in memory and
 * persists them as XML in the file named by Globals.WindowStateFileName. SaveWindowState writes
 * one root element NeoPhotoMesa with a nested Panels element that holds Collection, Thumbnails,
 * Photo and Search, with every setting stored as an attribute. LoadWindowState reads that file
 * back by matching element and attribute names, ignoring their nesting and order. Field
 * initializers supply the defaults, and a load overwrites only the attributes it finds and can
 * parse, stopping at the first one that fails. Both methods close their reader or writer and
 * discard any exception.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.Collections;
using System.IO;

namespace NeoPhotoMesaView
{
	public partial class NeoPhotoMesaState
	{
		/// <summary>
		/// Field initializers run before this body, so defaults such as maximized = true and
		/// showrepresentativethreshold = 500 are already set when InitializeNeoPhotoMesaState is
		/// called. LoadWindowState is not called here, so a new instance holds those defaults until
		/// it is.
		/// </summary>
		public NeoPhotoMesaState()
		{
			InitializeNeoPhotoMesaState();
		}

		/// <summary>
		/// Reads the settings file with a forward-only XmlTextReader and assigns each recognised
		/// attribute to its field or property. Nothing is reset first, so an absent attribute keeps
		/// its current value, and any unknown element or attribute name is skipped. If the file
		/// does not exist, the method returns without changing anything.
		/// </summary>
		public void LoadWindowState()
		{
			if (File.Exists(Globals.WindowStateFileName))
			{
				XmlTextReader reader = new XmlTextReader(Globals.WindowStateFileName);
				// A null XmlResolver stops the reader from resolving external resources such as a
				// referenced DTD or external entities, so only this file's own content is read.
				reader.XmlResolver = null;
				
				try
				{
					// Read visits every node in document order, but only element start tags are
					// acted on; text, comments and end tags fall through the switch. Elements are
					// matched by name alone, so Thumbnails is handled the same whether it sits
					// inside Panels, as SaveWindowState writes it, or anywhere else in the file.
					while (reader.Read())
					{
						switch (reader.NodeType)
						{
							case XmlNodeType.Element:
								switch (reader.Name)
								{
									case "NeoPhotoMesa":
										// MoveToNextAttribute steps through the current element's
										// attributes and returns false after the last one. The
										// following Read then moves on from the element to the
										// next node. Attribute order in the file does not matter
										// because each attribute is dispatched by name.
										while (reader.MoveToNextAttribute())
										{
											switch (reader.Name)
											{
												case "LibraryName":
													PreviousLibraryName = reader.Value;
													break;
												case "X":
													// The field is assigned directly because Point is a
													// struct: setting X through the WindowLocation
													// property would only change a returned copy, which
													// C# rejects at compile time. The same applies to
													// windowSize below. A non-numeric value makes
													// Convert.ToInt32 throw FormatException, which ends
													// the whole load in the catch block, and settings
													// assigned before that point keep their new values.
													windowLocation.X = Convert.ToInt32(reader.Value);
													break;
												case "Y":
													windowLocation.Y = Convert.ToInt32(reader.Value);
													break;
												case "W":
													this.windowSize.Width = Convert.ToInt32(reader.Value);
													break;
												case "H":
													this.windowSize.Height = Convert.ToInt32(reader.Value);
													break;
												case "Maximized":
													// SaveWindowState writes bools with ToString, which
													// gives True or False. Lowering the text gives true
													// or false, which Convert.ToBoolean accepts; any
													// other text throws and ends the load, like a bad
													// number.
													this.maximized = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "Exclusions":
													string exclusionString = reader.Value;
													// An empty attribute leaves Exclusions as it was,
													// which is null unless it was assigned earlier.
													// Otherwise the value is split on semicolons and
													// empty parts are dropped. For example, the saved
													// text a;;b; splits into a, empty, b, empty and
													// yields the list [a, b].
													if (exclusionString != "")
													{
														char[] delimiters = new char[]{';'};
														string[] exclusionArray = reader.Value.Split(delimiters);
														
														// A new list replaces the old one instead of being
														// appended to, so loading the same file twice does
														// not duplicate entries.
														this.Exclusions = new ArrayList();
														foreach (string exclusion in exclusionArray)
														{
															if (exclusion != "")
																this.Exclusions.Add(exclusion);
														}
													}
													break;
												case "SearchPeople":													
													string searchpeopleString = reader.Value;
													// Parsed the same way as Exclusions. An empty value
													// keeps the current list, which the field
													// initializer creates as an empty ArrayList rather
													// than null.
													if (searchpeopleString != "")
													{
														char[] delimiters = new char[]{';'};
														string[] pArray = reader.Value.Split(delimiters);
														
														this.searchpeople = new ArrayList();
														foreach (string p in pArray)
														{
															if (p != "")
																this.searchpeople.Add(p);
														}
													}
													break;
												case "AnnotationPeople":													
													string annotationpeopleString = reader.Value;
													// Parsed the same way as SearchPeople. An empty
													// attribute leaves the current annotation list in
													// place, and a non-empty one replaces it with a new
													// list.
													if (annotationpeopleString != "")
													{
														char[] delimiters = new char[]{';'};
														string[] pArray = reader.Value.Split(delimiters);
														
														this.annotationpeople = new ArrayList();
														foreach (string p in pArray)
														{
															if (p != "")
																this.annotationpeople.Add(p);
														}
													}
													break;
											}
										}
										break;
									// Panels carries only the three open flags. Its child elements
									// are reached by later Read calls and handled by their own
									// cases.
									case "Panels":
										while (reader.MoveToNextAttribute())
										{
											switch (reader.Name)
											{
												case "OpenPhoto":
													OpenPhoto = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "OpenCollection":
													OpenCollection = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "OpenThumbnails":
													OpenThumbnails = Convert.ToBoolean(reader.Value.ToLower());
													break;
											}
										}
										break;
									// Collection has a single Size attribute; any other attribute
									// on it is skipped.
									case "Collection":
										while (reader.MoveToNextAttribute())
										{
											switch(reader.Name)
											{
												case "Size":
													CollectionsPanelSize = Convert.ToInt32(reader.Value);
													break;
											}
										}
										break;
									case "Thumbnails":
										while (reader.MoveToNextAttribute())
										{
											switch (reader.Name)
											{
												// A Size attribute also appears on Collection and
												// Photo. The element case the reader is currently in
												// decides which property receives the value.
												case "Size":
													ThumbnailsPanelSize = Convert.ToInt32(reader.Value);
													break;
												case "Zoom":
													ThumbnailsZoomMode = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "SortBy":
													// The sort, group and style integers are stored
													// exactly as read, with no bounds applied here. A
													// saved value of -1, for example, reaches
													// ThumbnailSortIndex unchanged.
													ThumbnailSortIndex = Convert.ToInt32(reader.Value);
													break;
												case "GroupBy":
													ThumbnailGroupIndex = Convert.ToInt32(reader.Value);
													break;
												case "SortGroupBy":
													SortGroupIndex = Convert.ToInt32(reader.Value);
													break;
												case "EnhancedSorting":
													EnhancedSorting = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "GroupSpacing":
													// Some cases write fields and others write
													// properties. The two are interchangeable here
													// because every property in this class is a plain
													// get/set over its field.
													thumbnailGroupSpacing = Convert.ToInt32(reader.Value);
													break;
												case "ImageSpacing":
													thumbnailImageSpacing = Convert.ToInt32(reader.Value);
													break;
												case "DropShadowStyle":
													thumbnailDropShadowStyle = Convert.ToInt32(reader.Value);
													break;
												case "Frame":
													ThumbnailFrame = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "Title":
													ThumbnailTitle = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "Caption":
													ThumbnailCaption = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "NumberOfLabel":
													ThumbnailNumberOfLabel = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "Preview":
													ThumbnailPreview = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "PreviewTextDate":
													ThumbnailPreviewTextDate = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "PreviewTextFileName":
													ThumbnailPreviewTextFileName = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "PreviewTextResolution":
													ThumbnailPreviewTextResolution = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "Bullet":
													ThumbnailBullet = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "Label":
													ThumbnailLabel = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "ThumbnailSize":
													// Besides the Thumbnails element's own Size, this
													// element carries a separate ThumbnailSize
													// attribute; the two names go to different settings.
													ThumbnailSize = Convert.ToInt32(reader.Value);
													break;
												case "GroupFullPath":
													thumbnailGroupFullPath = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "TitleStyle":
													thumbnailTitleStyle = Convert.ToInt32(reader.Value);
													break;
												case "ShowPhotosOption":
													thumbnailShowPhotosOption = Convert.ToInt32(reader.Value);
													break;
												case "NavigationIndicatorShowTips":
													navigationindicatorshowtips = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "ShowRepresentativeThreshold":
													// Replaces the default of 500 only when the
													// attribute is present and parses as an integer.
													showrepresentativethreshold = Convert.ToInt32(reader.Value);
													break;
											}
										}
										break;
									case "Photo":
										while (reader.MoveToNextAttribute())
										{
											switch (reader.Name)
											{
												case "Size":
													PhotoPanelSize = Convert.ToInt32(reader.Value);
													break;
												case "PhotoInfoPanelSize":
													photoInfoPanelSize = Convert.ToInt32(reader.Value);
													break;
												case "HideLabel":
													hideLabel = Convert.ToBoolean(reader.Value.ToLower());
													break;
											}
										}
										break;
									// Search holds the open flag, height, column widths and sort
									// settings for each search and annotation pane. The Size
									// attributes are stored in the Height-named fields that back
									// the SearchXxxSize and AnnotationXxxSize properties.
									case "Search":
										while (reader.MoveToNextAttribute())
										{
											switch (reader.Name)
											{
												case "TabIndex":
													TabIndex = Convert.ToInt32(reader.Value);
													break;
												case "SearchCategoryOpen":
													SearchCategoryOpen = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "SearchPeopleOpen":
													SearchPeopleOpen = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "SearchFolderOpen":
													SearchFolderOpen = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "SearchMonthOpen":
													SearchMonthOpen = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "SearchYearOpen":
													SearchYearOpen = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "AnnotationCategoryOpen":
													AnnotationCategoryOpen = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "AnnotationPeopleOpen":
													AnnotationPeopleOpen = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "SearchCategorySize":
													// Through SearchCategorySize, this value lands in
													// searchCategoryHeight; each of the other pane sizes
													// below maps to its own Height field in the same
													// way.
													SearchCategorySize = Convert.ToInt32(reader.Value);
													break;
												case "SearchPeopleSize":
													SearchPeopleSize = Convert.ToInt32(reader.Value);
													break;
												case "SearchFolderSize":
													SearchFolderSize = Convert.ToInt32(reader.Value);
													break;
												case "SearchMonthSize":
													SearchMonthSize = Convert.ToInt32(reader.Value);
													break;
												case "SearchYearSize":
													SearchYearSize = Convert.ToInt32(reader.Value);
													break;
												case "AnnotationCategorySize":
													AnnotationCategorySize = Convert.ToInt32(reader.Value);
													break;
												case "AnnotationPeopleSize":
													AnnotationPeopleSize = Convert.ToInt32(reader.Value);
													break;
												case "ShowIndexedFolder":
													ShowIndexedFolder = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "SelectSubfolders":
													SelectSubfolders = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "AnnotationPeopleFirstNameWidth":
													AnnotationPeopleFirstNameWidth = Convert.ToInt32(reader.Value);
													break;
												case "AnnotationPeopleLastNameWidth":
													AnnotationPeopleLastNameWidth = Convert.ToInt32(reader.Value);
													break;
												case "AnnotationPeopleCountWidth":
													AnnotationPeopleCountWidth = Convert.ToInt32(reader.Value);
													break;
												case "AnnotationPeopleLastUsedWidth":
													AnnotationPeopleLastUsedWidth = Convert.ToInt32(reader.Value);
													break;
												case "AnnotationPeopleHotkeyWidth":
													AnnotationPeopleHotkeyWidth = Convert.ToInt32(reader.Value);
													break;
												case "AnnotationPeopleSortBy":
													AnnotationPeopleSortBy = Convert.ToInt32(reader.Value);
													break;
												case "AnnotationPeopleSortOrder":
													AnnotationPeopleSortOrder = Convert.ToInt32(reader.Value);
													break;
												case "SearchFolderWidth":
													SearchFolderWidth = Convert.ToInt32(reader.Value);
													break;
												case "SearchFolderCountWidth":
													searchFolderCountWidth = Convert.ToInt32(reader.Value);
													break;
												case "SearchCategoryWidth":
													searchCategoryWidth = Convert.ToInt32(reader.Value);
													break;
												case "SearchCategoryCountWidth":
													searchCategoryCountWidth = Convert.ToInt32(reader.Value);
													break;
												case "SearchPeopleFirstNameWidth":
													SearchPeopleFirstNameWidth = Convert.ToInt32(reader.Value);
													break;
												case "SearchPeopleLastNameWidth":
													SearchPeopleLastNameWidth = Convert.ToInt32(reader.Value);
													break;
												case "SearchPeopleCountWidth":
													SearchPeopleCountWidth = Convert.ToInt32(reader.Value);
													break;
												case "SearchMonthWidth":
													SearchMonthWidth = Convert.ToInt32(reader.Value);
													break;
												case "SearchMonthCountWidth":
													// Assigns searchMonthCountwidth, the field behind
													// SearchMonthCountWidth; the different
													// capitalisation is only the field's own name.
													searchMonthCountwidth = Convert.ToInt32(reader.Value);
													break;
												case "SearchYearWidth":
													SearchYearWidth = Convert.ToInt32(reader.Value);
													break;
												case "SearchYearCountWidth":
													searchYearCountWidth = Convert.ToInt32(reader.Value);
													break;
												case "SearchPeopleAND":
													SearchPeopleAND = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "SearchCategoryAND":
													SearchCategoryAND = Convert.ToBoolean(reader.Value.ToLower());
													break;
												case "SearchPeopleSortBy":
													searchPeopleSortBy = Convert.ToInt32(reader.Value);
													break;
												case "SearchPeopleSortOrder":
													SearchPeopleSortOrder = Convert.ToInt32(reader.Value);
													break;
												case "SearchMonthSortBy":
													searchMonthSortBy = Convert.ToInt32(reader.Value);
													break;
												case "SearchMonthSortOrder":
													SearchMonthSortOrder = Convert.ToInt32(reader.Value);
													break;
												case "SearchYearSortBy":
													searchYearSortBy = Convert.ToInt32(reader.Value);
													break;
												case "SearchYearSortOrder":
													SearchYearSortOrder = Convert.ToInt32(reader.Value);
													break;
											}
										}
										break;
								}
								break;
						}
					}
					// After a successful close the variable is set to null. The catch block only
					// closes a non-null reader, so it has nothing left to do.
					reader.Close();
					reader = null;
				}
				catch (System.Exception)
				{
					// Any failure ends up here: malformed XML, a value Convert cannot parse, or an
					// I/O error. The reader is closed and the exception discarded, so the caller
					// cannot tell a partial load from a full one, and settings assigned before the
					// failure stay in place.
					if (reader != null)
					{
						reader.Close();
						reader = null;
					}
				}
			}
		}

		/// <summary>
		/// Writes every persisted setting to Globals.WindowStateFileName, replacing any existing
		/// file. Each attribute written here has a matching case in LoadWindowState, so a save
		/// followed by a load restores the same values. WindowState, SelectedFolders and
		/// ThumbnailsNavigationMode are not written and exist only in memory.
		/// </summary>
		public void SaveWindowState()
		{
			XmlTextWriter writer = null;
			try
			{
				// The XmlTextWriter file constructor creates the file or overwrites an existing
				// one, so the previous contents are gone once this line succeeds.
				writer = new XmlTextWriter(Globals.WindowStateFileName, Encoding.UTF8);
				writer.Formatting = System.Xml.Formatting.Indented;
				writer.Indentation = 2;
				writer.QuoteChar = '\"';

				// Passing true adds standalone="yes" to the XML declaration.
				writer.WriteStartDocument(true);
				writer.WriteStartElement("NeoPhotoMesa");
				writer.WriteAttributeString("LibraryName", PreviousLibraryName);
				writer.WriteAttributeString("X", WindowLocation.X.ToString());
				writer.WriteAttributeString("Y", WindowLocation.Y.ToString());
				writer.WriteAttributeString("W", WindowSize.Width.ToString());
				writer.WriteAttributeString("H", WindowSize.Height.ToString());
				// Written from the field; the result is True or False, which LoadWindowState
				// lowers before converting.
				writer.WriteAttributeString("Maximized", this.maximized.ToString());
				// A null or empty list writes no attribute at all, and on load the missing
				// attribute leaves the list unchanged. Each non-empty entry is followed by a
				// semicolon, so [a, b] becomes a;b;, which LoadWindowState splits back into [a,
				// b].
				if (this.Exclusions != null && this.Exclusions.Count > 0)
				{
					string s = "";
					// foreach casts each element to string, so the list must hold only strings;
					// any other element type throws InvalidCastException and ends the save through
					// the catch below. An entry that itself contains a semicolon comes back as two
					// entries after a reload.
					foreach (string exclusion in Exclusions)
					{
						if (exclusion != "")
							s = s + exclusion + ";";
					}
					writer.WriteAttributeString("Exclusions", s);
				}
				// Built the same way as Exclusions. An empty list is skipped entirely, so no empty
				// SearchPeople attribute is ever written.
				if (this.SearchPeople != null && this.SearchPeople.Count > 0)
				{
					string s = "";
					foreach (string p in SearchPeople)
					{
						if (p != "")
							s = s + p + ";";
					}
					writer.WriteAttributeString("SearchPeople", s);
				}				
				// Serialised exactly like the two lists above, so the same semicolon format and
				// skipping rules apply on load.
				if (this.AnnotationPeople != null && this.AnnotationPeople.Count > 0)
				{
					string s = "";
					foreach (string p in AnnotationPeople)
					{
						if (p != "")
							s = s + p + ";";
					}
					writer.WriteAttributeString("AnnotationPeople", s);
				}
				// Panels is not closed until after Search, so Collection, Thumbnails, Photo and
				// Search are all written as its children.
				writer.WriteStartElement("Panels");
				writer.WriteAttributeString("OpenPhoto", OpenPhoto.ToString());
				writer.WriteAttributeString("OpenThumbnails", OpenThumbnails.ToString());
				writer.WriteAttributeString("OpenCollection", OpenCollection.ToString());
				// Collection is opened and closed immediately, which makes it an empty child
				// element of Panels that carries only Size.
				writer.WriteStartElement("Collection");
				writer.WriteAttributeString("Size", CollectionsPanelSize.ToString());
				writer.WriteEndElement();
				// The order of these attributes differs from the order of the cases in
				// LoadWindowState; this is harmless because the loader matches each attribute by
				// name.
				writer.WriteStartElement("Thumbnails");
				writer.WriteAttributeString("Size", ThumbnailsPanelSize.ToString());
				writer.WriteAttributeString("Zoom", ThumbnailsZoomMode.ToString());
				writer.WriteAttributeString("ThumbnailSize", ThumbnailSize.ToString());
				writer.WriteAttributeString("SortBy", ThumbnailSortIndex.ToString());
				writer.WriteAttributeString("GroupBy", this.ThumbnailGroupIndex.ToString());
				writer.WriteAttributeString("SortGroupBy", this.SortGroupIndex.ToString());
				writer.WriteAttributeString("EnhancedSorting", this.EnhancedSorting.ToString());
				writer.WriteAttributeString("GroupSpacing", this.thumbnailGroupSpacing.ToString());
				writer.WriteAttributeString("ImageSpacing", this.thumbnailImageSpacing.ToString());
				writer.WriteAttributeString("DropShadowStyle", this.thumbnailDropShadowStyle.ToString());
				writer.WriteAttributeString("Frame", ThumbnailFrame.ToString());
				writer.WriteAttributeString("Title", ThumbnailTitle.ToString());
				writer.WriteAttributeString("Caption", ThumbnailCaption.ToString());
				writer.WriteAttributeString("NumberOfLabel", ThumbnailNumberOfLabel.ToString());
				writer.WriteAttributeString("Preview", ThumbnailPreview.ToString());
				writer.WriteAttributeString("PreviewTextDate", ThumbnailPreviewTextDate.ToString());
				writer.WriteAttributeString("PreviewTextFileName", ThumbnailPreviewTextFileName.ToString());
				writer.WriteAttributeString("PreviewTextResolution", ThumbnailPreviewTextResolution.ToString());
				writer.WriteAttributeString("Bullet", ThumbnailBullet.ToString());
				writer.WriteAttributeString("Label", ThumbnailLabel.ToString());
				writer.WriteAttributeString("GroupFullPath", this.ThumbnailGroupFullPath.ToString());
				writer.WriteAttributeString("TitleStyle", this.thumbnailTitleStyle.ToString());
				writer.WriteAttributeString("ShowPhotosOption", this.thumbnailShowPhotosOption.ToString());
				writer.WriteAttributeString("NavigationIndicatorShowTips", this.navigationindicatorshowtips.ToString());
				writer.WriteAttributeString("ShowRepresentativeThreshold", this.showrepresentativethreshold.ToString());
				// Closes Thumbnails. Photo is then written as its sibling, also inside Panels.
				writer.WriteEndElement();
				writer.WriteStartElement("Photo");
				writer.WriteAttributeString("Size", PhotoPanelSize.ToString());	
				writer.WriteAttributeString("PhotoInfoPanelSize", this.photoInfoPanelSize.ToString());	
				writer.WriteAttributeString("HideLabel", this.HideLabel.ToString());
				writer.WriteEndElement();
				// Search is written as the last child of Panels. It holds the open flags first,
				// then heights, column widths, AND flags and sort settings.
				writer.WriteStartElement("Search");
				writer.WriteAttributeString("TabIndex", TabIndex.ToString());				
				writer.WriteAttributeString("SearchPeopleOpen", SearchPeopleOpen.ToString());
				writer.WriteAttributeString("SearchCategoryOpen", this.SearchCategoryOpen.ToString());
				writer.WriteAttributeString("SearchFolderOpen", SearchFolderOpen.ToString());
				writer.WriteAttributeString("SearchMonthOpen", SearchMonthOpen.ToString());
				writer.WriteAttributeString("SearchYearOpen", SearchYearOpen.ToString());
				writer.WriteAttributeString("AnnotationPeopleOpen", AnnotationPeopleOpen.ToString());
				writer.WriteAttributeString("AnnotationCategoryOpen", this.annotationCategoryOpen.ToString());
				// Each pane size is written through its Size property, which reads the matching
				// Height-named field.
				writer.WriteAttributeString("SearchPeopleSize", this.SearchPeopleSize.ToString());
				writer.WriteAttributeString("SearchCategorySize", SearchCategorySize.ToString());
				writer.WriteAttributeString("SearchFolderSize", SearchFolderSize.ToString());
				writer.WriteAttributeString("SearchMonthSize", SearchMonthSize.ToString());
				writer.WriteAttributeString("SearchYearSize", SearchYearSize.ToString());
				writer.WriteAttributeString("AnnotationPeopleSize", AnnotationPeopleSize.ToString());
				writer.WriteAttributeString("AnnotationCategorySize", AnnotationCategorySize.ToString());
				writer.WriteAttributeString("AnnotationPeopleFirstNameWidth", AnnotationPeopleFirstNameWidth.ToString());
				writer.WriteAttributeString("AnnotationPeopleLastNameWidth", AnnotationPeopleLastNameWidth.ToString());
				writer.WriteAttributeString("AnnotationPeopleCountWidth", AnnotationPeopleCountWidth.ToString());
				writer.WriteAttributeString("AnnotationPeopleLastUsedWidth", AnnotationPeopleLastUsedWidth.ToString());
				writer.WriteAttributeString("AnnotationPeopleHotkeyWidth", AnnotationPeopleHotkeyWidth.ToString());
				writer.WriteAttributeString("AnnotationPeopleSortBy", AnnotationPeopleSortBy.ToString());
				writer.WriteAttributeString("AnnotationPeopleSortOrder", AnnotationPeopleSortOrder.ToString());
				writer.WriteAttributeString("SearchFolderWidth", SearchFolderWidth.ToString());
				writer.WriteAttributeString("SearchFolderCountWidth", SearchFolderCountWidth.ToString());
				writer.WriteAttributeString("SearchCategoryWidth", SearchCategoryWidth.ToString());
				writer.WriteAttributeString("SearchCategoryCountWidth", SearchCategoryCountWidth.ToString());
				writer.WriteAttributeString("SearchMonthWidth", SearchMonthWidth.ToString());
				writer.WriteAttributeString("SearchMonthCountWidth", SearchMonthCountWidth.ToString());
				writer.WriteAttributeString("SearchYearWidth", SearchYearWidth.ToString());
				writer.WriteAttributeString("SearchYearCountWidth", SearchYearCountWidth.ToString());
				writer.WriteAttributeString("SearchPeopleFirstNameWidth", SearchPeopleFirstNameWidth.ToString());
				writer.WriteAttributeString("SearchPeopleLastNameWidth", SearchPeopleLastNameWidth.ToString());
				writer.WriteAttributeString("SearchPeopleCountWidth", SearchPeopleCountWidth.ToString());
				writer.WriteAttributeString("SearchPeopleAND", SearchPeopleAND.ToString());
				writer.WriteAttributeString("SearchCategoryAND", SearchCategoryAND.ToString());
				writer.WriteAttributeString("SearchPeopleSortBy", this.searchPeopleSortBy.ToString());
				writer.WriteAttributeString("SearchPeopleSortOrder", SearchPeopleSortOrder.ToString());
				writer.WriteAttributeString("SearchMonthSortBy", this.searchMonthSortBy.ToString());
				writer.WriteAttributeString("SearchMonthSortOrder", SearchMonthSortOrder.ToString());
				writer.WriteAttributeString("SearchYearSortBy", this.searchYearSortBy.ToString());
				writer.WriteAttributeString("SearchYearSortOrder", SearchYearSortOrder.ToString());
				writer.WriteAttributeString("ShowIndexedFolder", ShowIndexedFolder.ToString());
				writer.WriteAttributeString("SelectSubfolders", SelectSubfolders.ToString());
				// These three calls close Search, then Panels, then the root NeoPhotoMesa.
				// WriteEndDocument then finishes the document.
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndDocument();

				// Close flushes the buffered output and releases the file. Until it runs, the file
				// on disk may not contain the complete document.
				writer.Close();
				writer = null;
			}
			catch (System.Exception)
			{
				// Any exception is discarded after the writer is closed. A save that fails partway
				// can therefore leave a document cut off at that point, and the next
				// LoadWindowState applies whatever attributes come before the point where parsing
				// fails.
				if (writer != null)
				{
					writer.Close();
					writer = null;
				}
			}
		}

		#region fields

		/// <summary>
		/// Defaults to true. This is the value kept when no settings file exists or the file lacks
		/// a Maximized attribute.
		/// </summary>
		private bool maximized = true;

		/// <summary>
		/// The three panel flags default to open, while each search and annotation pane flag below
		/// defaults to closed.
		/// </summary>
		private bool openPhoto = true;

		private bool openThumbnails = true;

		private bool openCollection = true;

		private bool searchFolderOpen = false;

		private bool searchPeopleOpen = false;

		private bool searchCategoryOpen = false;

		private bool searchYearOpen = false;

		private bool searchMonthOpen = false;

		private bool annotationPeopleOpen = false;

		private bool annotationCategoryOpen = false;

		private bool enhancedsorting = false;

		private bool showindexedfolder = false;

		private bool selectsubfolders = false;

		/// <summary>
		/// The people search starts with this flag true and the category search with it false. Both
		/// are persisted as True or False strings on the Search element.
		/// </summary>
		private bool searchPeopleAND = true;

		private bool searchCategoryAND = false;

		private bool thumbnailFrame = false;

		private bool thumbnailTitle = false;

		private bool thumbnailCaption = false;

		private bool thumbnailNumberOfLabel = false;

		private bool thumbnailPreview = false;

		private bool thumbnailBullet = false;

		private bool thumbnailLabel = false;

		private bool thumbnailGroupFullPath = false;

		private bool navigationindicatorshowtips = true;

		/// <summary>
		/// Default of 500, used until a ShowRepresentativeThreshold attribute is loaded or a caller
		/// sets the property.
		/// </summary>
		private int showrepresentativethreshold = 500;

		private int thumbnailShowPhotosOption = 0;

		private bool thumbnailPreviewTextDate = false;

		private bool thumbnailPreviewTextFileName = false;

		private bool thumbnailPreviewTextResolution = false;

		private bool hideLabel = false;

		/// <summary>
		/// Unlike searchpeople and annotationpeople, this list starts as null. Exclusions therefore
		/// returns null until a non-empty Exclusions attribute is loaded or a caller assigns a
		/// list, which is why SaveWindowState checks it for null.
		/// </summary>
		private ArrayList exclusions = null;

		#region search people properties
		public int ShowRepresentativeThreshold
		{
			get{return this.showrepresentativethreshold;}
			set{this.showrepresentativethreshold = value;}
		}
		
		public bool NavigationIndicatorShowTips
		{
			get{return this.navigationindicatorshowtips;}
			set{this.navigationindicatorshowtips = value;}
		}
		
		/// <summary>
		/// Returns and stores the list reference itself, so any change a caller makes to the
		/// returned list is what the next SaveWindowState writes.
		/// </summary>
		public ArrayList Exclusions
		{
			get{return this.exclusions;}
			set{this.exclusions = value;}
		}

		/// <summary>
		/// Backed by searchpeople, declared below, which starts as an empty list; LoadWindowState
		/// replaces that list instead of modifying it.
		/// </summary>
		public ArrayList SearchPeople
		{
			get{return this.searchpeople;}
			set{this.searchpeople = value;}
		}

		public ArrayList AnnotationPeople
		{
			get{return this.annotationpeople;}
			set{this.annotationpeople = value;}
		}

		public bool ThumbnailPreviewTextDate
		{
			get{return thumbnailPreviewTextDate;}
			set{thumbnailPreviewTextDate = value;}
		}

		public bool ThumbnailPreviewTextFileName
		{
			get{return thumbnailPreviewTextFileName;}
			set{thumbnailPreviewTextFileName = value;}
		}

		public bool ThumbnailPreviewTextResolution
		{
			get{return thumbnailPreviewTextResolution;}
			set{thumbnailPreviewTextResolution = value;}
		}

		/// <summary>
		/// Both people lists are created by their initializers, so they are non-null unless a
		/// caller assigns null through their properties.
		/// </summary>
		private ArrayList searchpeople = new ArrayList();

		private ArrayList annotationpeople = new ArrayList();

		#endregion

		#endregion
		#region properties

		/// <summary>
		/// Saved as the root LibraryName attribute and restored from it as is, with no trimming or
		/// validation.
		/// </summary>
		public string PreviousLibraryName
		{
			get{return this.previousLibraryName;}
			set{this.previousLibraryName = value;}
		}

		public bool SearchPeopleAND
		{
			get{return this.searchPeopleAND;}
			set{this.searchPeopleAND = value;}
		}

		public bool SearchCategoryAND
		{
			get{return this.searchCategoryAND;}
			set{this.searchCategoryAND = value;}
		}

		/// <summary>
		/// The width and sort properties that follow each wrap one of the int fields declared
		/// further down, which start at 0 until a load or a caller sets them.
		/// </summary>
		public int SearchFolderWidth
		{
			get{return searchFolderWidth;}
			set{searchFolderWidth = value;}
		}

		public int SearchFolderCountWidth
		{
			get{return searchFolderCountWidth;}
			set{searchFolderCountWidth = value;}
		}

		public int SearchCategoryWidth
		{
			get{return searchCategoryWidth;}
			set{searchCategoryWidth = value;}
		}

		public int SearchCategoryCountWidth
		{
			get{return searchCategoryCountWidth;}
			set{searchCategoryCountWidth = value;}
		}

		public int SearchPeopleFirstNameWidth
		{
			get{return searchPeopleFirstNameWidth;}
			set{searchPeopleFirstNameWidth = value;}
		}

		public int SearchPeopleLastNameWidth
		{
			get{return searchPeopleLastNameWidth;}
			set{searchPeopleLastNameWidth = value;}
		}

		public int SearchPeopleCountWidth
		{
			get{return searchPeopleCountWidth;}
			set{searchPeopleCountWidth = value;}
		}

		public int SearchMonthWidth
		{
			get{return searchMonthWidth;}
			set{searchMonthWidth = value;}
		}

		public int SearchMonthCountWidth
		{
			get{return searchMonthCountwidth;}
			set{searchMonthCountwidth = value;}
		}

		public int SearchYearWidth
		{
			get{return searchYearWidth;}
			set{searchYearWidth = value;}
		}

		public int SearchYearCountWidth
		{
			get{return searchYearCountWidth;}
			set{searchYearCountWidth = value;}
		}

		public int AnnotationPeopleFirstNameWidth
		{
			get{return annotationPeopleFirstNameWidth;}
			set{annotationPeopleFirstNameWidth = value;}
		}

		public int AnnotationPeopleLastNameWidth
		{
			get{return annotationPeopleLastNameWidth;}
			set{annotationPeopleLastNameWidth = value;}
		}

		public int AnnotationPeopleCountWidth
		{
			get{return annotationPeopleCountWidth;}
			set{annotationPeopleCountWidth = value;}
		}

		public int AnnotationPeopleLastUsedWidth
		{
			get{return annotationPeopleLastUsedWidth;}
			set{annotationPeopleLastUsedWidth = value;}
		}

		public int AnnotationPeopleHotkeyWidth
		{
			get{return annotationPeopleHotkeyWidth;}
			set{annotationPeopleHotkeyWidth = value;}
		}

		public int AnnotationPeopleSortBy
		{
			get{return annotationPeopleSortBy;}
			set{annotationPeopleSortBy = value;}
		}

		public int AnnotationPeopleSortOrder
		{
			get{return annotationPeopleSortOrder;}
			set{annotationPeopleSortOrder = value;}
		}

		public int SearchPeopleSortBy
		{
			get{return searchPeopleSortBy;}
			set{searchPeopleSortBy = value;}
		}

		public int SearchPeopleSortOrder
		{
			get{return searchPeopleSortOrder;}
			set{searchPeopleSortOrder = value;}
		}

		public int SearchMonthSortBy
		{
			get{return searchMonthSortBy;}
			set{searchMonthSortBy = value;}
		}

		public int SearchMonthSortOrder
		{
			get{return searchMonthSortOrder;}
			set{searchMonthSortOrder = value;}
		}

		public int SearchYearSortBy
		{
			get{return searchYearSortBy;}
			set{searchYearSortBy = value;}
		}

		public int SearchYearSortOrder
		{
			get{return searchYearSortOrder;}
			set{searchYearSortOrder = value;}
		}

		/// <summary>
		/// An integer option persisted as ShowPhotosOption on the Thumbnails element; it starts at
		/// 0 from its initializer.
		/// </summary>
		public int ThumbnailShowPhotosOption
		{
			get{return thumbnailShowPhotosOption;}
			set{thumbnailShowPhotosOption = value;}
		}

		public bool ShowIndexedFolder
		{
			get{return showindexedfolder;}
			set{showindexedfolder = value;}
		}

		public bool SelectSubfolders
		{
			get{return selectsubfolders;}
			set{selectsubfolders = value;}
		}

		public int ThumbnailTitleStyle
		{
			get{return thumbnailTitleStyle;}
			set{thumbnailTitleStyle = value;}
		}

		public int PhotoInfoPanelSize
		{
			get{return photoInfoPanelSize;}
			set{photoInfoPanelSize = value;}
		}

		public bool ThumbnailGroupFullPath
		{
			get{return thumbnailGroupFullPath;}
			set{thumbnailGroupFullPath = value;}
		}

		public int ThumbnailSize
		{
			get{return thumbnailSize;}
			set{thumbnailSize = value;}
		}

		public int SortGroupIndex
		{
			get{return sortGroupIndex;}
			set{sortGroupIndex = value;}
		}

		public bool EnhancedSorting
		{
			get{return enhancedsorting;}
			set{enhancedsorting = value;}
		}

		public bool HideLabel
		{
			get{return hideLabel;}
			set{hideLabel = value;}
		}

		public int ThumbnailGroupSpacing
		{
			get{return thumbnailGroupSpacing;}
			set{thumbnailGroupSpacing = value;}
		}

		public int ThumbnailImageSpacing
		{
			get{return thumbnailImageSpacing;}
			set{thumbnailImageSpacing = value;}
		}

		public int ThumbnailDropShadowStyle
		{
			get{return thumbnailDropShadowStyle;}
			set{thumbnailDropShadowStyle = value;}
		}

		public bool ThumbnailFrame
		{
			get{return thumbnailFrame;}
			set{thumbnailFrame = value;}
		}

		public bool ThumbnailTitle
		{
			get{return thumbnailTitle;}
			set{thumbnailTitle = value;}
		}

		public bool ThumbnailCaption
		{
			get{return thumbnailCaption;}
			set{thumbnailCaption = value;}
		}

		public bool ThumbnailNumberOfLabel
		{
			get{return thumbnailNumberOfLabel;}
			set{thumbnailNumberOfLabel = value;}
		}

		public bool ThumbnailPreview
		{
			get{return thumbnailPreview;}
			set{thumbnailPreview = value;}
		}

		public bool ThumbnailBullet
		{
			get{return thumbnailBullet;}
			set{thumbnailBullet = value;}
		}

		public bool ThumbnailLabel
		{
			get{return thumbnailLabel;}
			set{thumbnailLabel = value;}
		}

		public int TabIndex
		{
			get{return tabIndex;}
			set{tabIndex = value;}
		}

		/// <summary>
		/// The Size properties for the search and annotation panes read and write the Height-named
		/// fields declared after them. As a result, the saved SearchFolderSize attribute and
		/// searchFolderHeight always hold the same number.
		/// </summary>
		public int SearchFolderSize
		{
			get{return searchFolderHeight;}
			set{searchFolderHeight = value;}
		}

		public int SearchPeopleSize
		{
			get{return searchPeopleHeight;}
			set{searchPeopleHeight = value;}
		}

		public int SearchCategorySize
		{
			get{return searchCategoryHeight;}
			set{searchCategoryHeight = value;}
		}

		public int SearchYearSize
		{
			get{return searchYearHeight;}
			set{searchYearHeight = value;}
		}

		public int SearchMonthSize
		{
			get{return searchMonthHeight;}
			set{searchMonthHeight = value;}
		}

		public int AnnotationPeopleSize
		{
			get{return annotationPeopleHeight;}
			set{annotationPeopleHeight = value;}
		}

		public int AnnotationCategorySize
		{
			get{return annotationCategoryHeight;}
			set{annotationCategoryHeight = value;}
		}

		public bool SearchFolderOpen
		{
			get{return searchFolderOpen;}
			set{searchFolderOpen = value;}
		}

		public bool SearchPeopleOpen
		{
			get{return searchPeopleOpen;}
			set{searchPeopleOpen = value;}
		}

		public bool SearchCategoryOpen
		{
			get{return searchCategoryOpen;}
			set{searchCategoryOpen = value;}
		}

		public bool SearchYearOpen
		{
			get{return searchYearOpen;}
			set{searchYearOpen = value;}
		}

		public bool SearchMonthOpen
		{
			get{return searchMonthOpen;}
			set{searchMonthOpen = value;}
		}

		public bool AnnotationCategoryOpen
		{
			get{return annotationCategoryOpen;}
			set{annotationCategoryOpen = value;}
		}

		public bool AnnotationPeopleOpen
		{
			get{return annotationPeopleOpen;}
			set{annotationPeopleOpen = value;}
		}
		/// <summary>
		/// None of these ints has an initializer, so each is 0 until LoadWindowState, a caller or
		/// other code in the class assigns it.
		/// </summary>
		int searchFolderHeight;
		int searchPeopleHeight;
		int searchCategoryHeight;
		int searchYearHeight;
		int searchMonthHeight;
		int annotationPeopleHeight;
		int annotationCategoryHeight;
		int annotationPeopleFirstNameWidth;
		int annotationPeopleLastNameWidth;
		int annotationPeopleCountWidth;
		int annotationPeopleLastUsedWidth;
		int annotationPeopleHotkeyWidth;
		int annotationPeopleSortBy;
		int annotationPeopleSortOrder;
		int searchPeopleSortBy;
		int searchPeopleSortOrder;
		int searchMonthSortBy;
		int searchMonthSortOrder;
		int searchYearSortBy;
		int searchYearSortOrder;
		int searchFolderWidth;
		int searchFolderCountWidth;
		int searchPeopleFirstNameWidth;
		int searchPeopleLastNameWidth;
		int searchPeopleCountWidth;
		int searchCategoryWidth;
		int searchCategoryCountWidth;
		int searchMonthWidth;
		/// <summary>
		/// Backs SearchMonthCountWidth; LoadWindowState assigns it directly under this name.
		/// </summary>
		int searchMonthCountwidth;
		int searchYearWidth;
		int searchYearCountWidth;

		/// <summary>
		/// Returns a copy of the Point, so a caller must assign a whole new Point to change it.
		/// LoadWindowState avoids this by writing X and Y on the field.
		/// </summary>
		public Point WindowLocation
		{
			get{return this.windowLocation;}
			set{windowLocation = value;}
		}

		/// <summary>
		/// Only this flag is persisted. WindowState below is a separate value that neither
		/// LoadWindowState nor SaveWindowState reads or writes.
		/// </summary>
		public bool Maximized
		{
			get{return this.maximized;}
			set{maximized = value;}
		}

		/// <summary>
		/// Kept in memory only; it has no attribute in the settings file and does not follow
		/// Maximized.
		/// </summary>
		public FormWindowState WindowState
		{
			get{return this.windowState;}
			set{windowState = value;}
		}

		/// <summary>
		/// A Size struct returned by copy, like WindowLocation; LoadWindowState therefore sets
		/// Width and Height on the windowSize field directly.
		/// </summary>
		public Size WindowSize
		{
			get{return this.windowSize;}
			set{windowSize = value;}
		}

		public int CollectionsPanelSize
		{
			get{return this.collectionsPanelSize;}
			set{this.collectionsPanelSize = value;}
		}

		public int ThumbnailsPanelSize
		{
			get{return this.thumbnailsPanelSize;}
			set{this.thumbnailsPanelSize = value;}
		}

		public int PhotoPanelSize
		{
			get{return this.photoPanelSize;}
			set{this.photoPanelSize = value;}
		}
		
		public bool OpenPhoto
		{
			get{return this.openPhoto;}
			set{this.openPhoto = value;}
		}

		public bool OpenThumbnails
		{
			get{return this.openThumbnails;}
			set{this.openThumbnails = value;}
		}

		public bool OpenCollection
		{
			get{return this.openCollection;}
			set{this.openCollection = value;}
		}

		public int ThumbnailSortIndex
		{
			get{return this.thumbnailSortIndex;}
			set{this.thumbnailSortIndex = value;}
		}

		public int ThumbnailGroupIndex
		{
			get{return this.thumbnailGroupIndex;}
			set{this.thumbnailGroupIndex = value;}
		}

		/// <summary>
		/// Not saved or loaded by this class, so it starts as null in each new instance.
		/// </summary>
		public string SelectedFolders
		{
			get{return this.selectedFolders;}
			set{this.selectedFolders = value;}
		}

		/// <summary>
		/// Also in memory only; unlike ThumbnailsZoomMode, it has no attribute on the Thumbnails
		/// element.
		/// </summary>
		public bool ThumbnailsNavigationMode
		{
			get{return this.thumbnailsNavigationMode;}
			set{this.thumbnailsNavigationMode = value;}
		}

		public bool ThumbnailsZoomMode
		{
			get{return this.thumbnailsZoomMode;}
			set{this.thumbnailsZoomMode = value;}
		}
		#endregion

		#region fields

		/// <summary>
		/// windowLocation and windowSize start as the all-zero Point and Size until a load or a
		/// caller sets them.
		/// </summary>
		private Point windowLocation;
		private FormWindowState windowState;
		private Size windowSize;
		private int collectionsPanelSize;
		private int thumbnailsPanelSize; 
		private int photoPanelSize;
		int photoInfoPanelSize;
		private int thumbnailSortIndex;
		private int thumbnailGroupIndex;
		int sortGroupIndex;
		int thumbnailSize;
		/// <summary>
		/// selectedFolders and previousLibraryName start as null. Only previousLibraryName is
		/// persisted, as LibraryName.
		/// </summary>
		private string selectedFolders;
		string previousLibraryName;
		private bool thumbnailsNavigationMode;
		private bool thumbnailsZoomMode;
		int tabIndex;
		private int thumbnailGroupSpacing;
		private int thumbnailImageSpacing;
		private int thumbnailDropShadowStyle;
		/// <summary>
		/// Persisted as TitleStyle on the Thumbnails element and read back with Convert.ToInt32
		/// like the other thumbnail integers.
		/// </summary>
		private int thumbnailTitleStyle;

		#endregion
	}
}
