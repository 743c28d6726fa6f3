/*
 * Publishes the contents of a PMControl as a static web site: an index page with a thumbnail link
 * for each image, grouped under each group's title, a JPEG thumbnail and a full-size JPEG for each
 * image, and one HTML page per image with First, Previous, Next, Last and Thumbnails links. Export
 * only guards against a null control and hands off to GenerateWebPages, which does all the work in
 * one pass. A single running counter numbers the images across all groups, so the n-th image
 * overall becomes targetN.html, thumbnails/targetN.jpg and images/targetN.jpg. An exception stops
 * the export, closes the open writers and shows the message.
 */
namespace NeoPhotoMesaView
{
	using System.Windows.Forms;
	using System.Collections;
	using System.IO;
	using System.Xml;
	using System.Text;
	using Atalasoft.Azdgui;
	using Atalasoft.Imaging;
	using Atalasoft.Imaging.WinControls;
	using Atalasoft.Imaging.Codec;
	using Fenrofen.PhotoMesaControl;
	using SharpLibrary.ColorManagement;

    /// <summary>
    /// Writes an HTML index page of thumbnail links for all groups and
    /// one HTML page per image with navigation links, for web publishing.
    /// </summary>
	public class WebExport
	{
        /// <summary>
        /// Export to the web.
        /// </summary>
		public static void Export(PMControl pmControl) {
			// A null control produces no files and no message.
			if ( pmControl != null ) {				
				GenerateWebPages(pmControl);
			}
		}  

        /// <summary>
        /// Generates the index page and one page per image.
        /// </summary>
        public static void GenerateWebPages(PMControl pmControl) {
			XmlTextWriter xtw = null;
			XmlTextWriter xtw1 = null;
			// This total is computed before any page is written, because each image page needs it
			// to tell whether it is the last image and to link to the last one.
			int totalimages=0;
			try {
				// create directories
				if ( !Directory.Exists(Globals.WebExportDirectory) ) {		
					Directory.CreateDirectory(Globals.WebExportDirectory);
				}

				// These subfolders hold the thumbnail and full-size JPEGs that the relative src
				// attributes on the pages point at.
				if ( !Directory.Exists(Globals.WebExportDirectory + "\\thumbnails") ) {
					Directory.CreateDirectory(Globals.WebExportDirectory + "\\thumbnails");
				}

				if ( !Directory.Exists(Globals.WebExportDirectory + "\\images") ) {
					Directory.CreateDirectory(Globals.WebExportDirectory + "\\images");
				}

				// Count the total number of Images
				foreach ( PMGroup pmGroup in pmControl ) { totalimages += pmGroup.Count; }
					
				string indexname = Globals.WebExportDirectory + "\\index.html";
				xtw = new XmlTextWriter(indexname,Encoding.UTF8);
				xtw.Formatting = Formatting.Indented;
				xtw.Indentation=2;
				xtw.QuoteChar='\"';
				// Passing true makes the writer emit an XML declaration with standalone set to
				// yes, so each page starts with that declaration before the html element.
				xtw.WriteStartDocument(true);

				xtw.WriteStartElement("html");
				xtw.WriteStartElement("head");
				xtw.WriteStartElement("title");
				xtw.WriteString("NeoPhotoMesa Web Export");
				xtw.WriteEndElement();
				xtw.WriteEndElement();

				xtw.WriteStartElement("body");
				xtw.WriteAttributeString("bgcolor","#FFFFFF");
				xtw.WriteAttributeString("text","#000000");
            
				xtw.WriteStartElement("h1");
				xtw.WriteString("NeoPhotoMesa");
				xtw.WriteEndElement();
				
				xtw.WriteString("Click a picture to see a larger view.");
				
				// An element that is ended without content is written by XmlTextWriter as a
				// self-closing tag.
				xtw.WriteStartElement("hr");
				xtw.WriteAttributeString("size","1");
				xtw.WriteEndElement();

				// This is the running image index, and it is not reset per group. Example: groups
				// of 3 and 2 images give target0 to target2 for the first group and target3 to
				// target4 for the second.
				int loop=0;
				foreach ( PMGroup pmGroup in pmControl ) {
					
					// The group title's h3 element is written nested inside a p element.
					xtw.WriteStartElement("p");
					xtw.WriteStartElement("h3");
					xtw.WriteString(pmGroup.Title);
					xtw.WriteEndElement();
					xtw.WriteEndElement();

					foreach ( PMImage pmImage in pmGroup) {
						// A space separates consecutive thumbnail links on the index page.
						xtw.WriteString(" ");
						xtw.WriteStartElement("a");
						xtw.WriteAttributeString("href","target" + loop.ToString() + ".html");							
						xtw.WriteStartElement("img");						
						xtw.WriteAttributeString("align","center");
						xtw.WriteAttributeString("src","thumbnails/target" + loop.ToString() + ".jpg");
						xtw.WriteAttributeString("border","0");
						xtw.WriteEndElement();
						xtw.WriteEndElement();							

						// The thumbnail and the photo are written as JPEG where the links point.
						using (System.Drawing.Image thumb = pmImage.GetThumb(100))
						using (FileStream fs = File.Create(Globals.WebExportDirectory + "\\thumbnails\\target" + loop.ToString() + ".jpg")) {
							// The thumbnail is re-encoded as JPEG whatever its source format, to
							// match the .jpg name in the link.
							thumb.Save(fs, System.Drawing.Imaging.ImageFormat.Jpeg);
						}
						// The full-size image is reloaded from its file path and re-encoded as
						// JPEG, so a PNG source still ends up at a .jpg path.
						using (System.Drawing.Image image = System.Drawing.Image.FromFile(pmImage.Path))
						using (FileStream fs = File.Create(Globals.WebExportDirectory + "\\images\\target" + loop.ToString() + ".jpg")) {
							image.Save(fs, System.Drawing.Imaging.ImageFormat.Jpeg);
						}

						string targetname = Globals.WebExportDirectory + "\\target" + loop.ToString() + ".html";
						// A fresh writer is created for each image page and held in xtw1, so the
						// catch block can close it if writing this page fails.
						xtw1 = new XmlTextWriter(targetname,Encoding.UTF8);
						xtw1.Formatting = Formatting.Indented;
						xtw1.Indentation=2;
						xtw1.QuoteChar='\"';
						xtw1.WriteStartDocument(true);

						xtw1.WriteStartElement("html");
						xtw1.WriteStartElement("head");
						xtw1.WriteStartElement("title");
						xtw1.WriteString("NeoPhotoMesa Web Export");
						xtw1.WriteEndElement();
						xtw1.WriteEndElement();

						xtw1.WriteStartElement("body");
						xtw1.WriteAttributeString("bgcolor","#FFFFFF");
						xtw1.WriteAttributeString("text","#000000");
            
						xtw1.WriteStartElement("h1");
						xtw1.WriteString("NeoPhotoMesa");
						xtw1.WriteEndElement();
						
						// First
						if ( loop == 0 ) {
							xtw1.WriteString("First");
						} else {
							xtw1.WriteStartElement("a");
							xtw1.WriteAttributeString("href","target0.html");
							xtw1.WriteString("First");
							xtw1.WriteEndElement();
						}
						
						xtw1.WriteString(" | ");
						// Previous Picture
						if ( loop == 0 ) {
							xtw1.WriteString("Previous Picture");
						} else {
							xtw1.WriteStartElement("a");
							xtw1.WriteAttributeString("href","target" + (loop-1) + ".html");
							xtw1.WriteString("Previous Picture");
							xtw1.WriteEndElement();
						}
						
						xtw1.WriteString(" | ");
						// Next Picture
						if ( loop == totalimages - 1) {
							xtw1.WriteString("Next Picture");
						} else {
							xtw1.WriteStartElement("a");
							xtw1.WriteAttributeString("href","target" + (loop + 1) + ".html");
							xtw1.WriteString("Next Picture");
							xtw1.WriteEndElement();
						}
						
						xtw1.WriteString(" | ");
						// Last Picture
						if ( loop == totalimages - 1) {
							xtw1.WriteString("Last");
						} else {
							xtw1.WriteStartElement("a");
							xtw1.WriteAttributeString("href","target" + (totalimages-1) + ".html");
							xtw1.WriteString("Last");
							xtw1.WriteEndElement();
						}
						
						xtw1.WriteString(" | ");
						xtw1.WriteStartElement("a");
						xtw1.WriteAttributeString("href","index.html");
						xtw1.WriteString("Thumbnails");
						xtw1.WriteEndElement();

						xtw1.WriteStartElement("hr");
						xtw1.WriteAttributeString("size","1");
						xtw1.WriteEndElement();

						// The large image itself links back to the index page.
						xtw1.WriteStartElement("a");
						xtw1.WriteAttributeString("href","index.html");
						xtw1.WriteStartElement("img");						
						xtw1.WriteAttributeString("src","images/target" + loop.ToString() + ".jpg");
						xtw1.WriteAttributeString("border","0");
						xtw1.WriteEndElement();
						xtw1.WriteEndElement();

						// These two calls close body and then html.
						xtw1.WriteEndElement();
						xtw1.WriteEndElement();
						xtw1.WriteEndDocument();            
						xtw1.Close();
						// The field is cleared so the catch block only closes a page writer that
						// is still open.
						xtw1=null;
						// The counter advances only after the page is finished, so the page, both
						// JPEGs and the index link for one image all share the same number.
						loop++;
					}
					
					// A horizontal rule after each group's thumbnails separates the groups on the
					// index page.
					xtw.WriteStartElement("hr");
					xtw.WriteAttributeString("size","1");
					xtw.WriteEndElement();
				}
            				                  				
				xtw.WriteEndElement();
				xtw.WriteEndElement();
				xtw.WriteEndDocument();            
				xtw.Close();
                xtw = null;

			} catch (System.Exception e) {
				// The writers are closed and the user is told why the export is incomplete.
				if ( xtw1 != null ) {
					xtw1.Close();
				}
				if ( xtw != null ) {
					xtw.Close();
				}
				// Any files written before the failure stay in the export folder.
				MessageBox.Show(e.Message, "Web Export");
			}

		}

	}
}

static class SharedTables{
    static internal System.Collections.Hashtable Folders;
    static internal System.Collections.Hashtable UniqueIds;
    static internal System.Collections.Hashtable Groups;
}
