/*
 * Stores JPEG thumbnails in a Jet database file, keyed by image path and level, and copies a blank
 * database out of the assembly's embedded resources the first time it is used. ConnectDB must run
 * before the query methods; while disconnected they return false, the current time or null. Each
 * query locks the shared connection so that one thread uses it at a time. Every path goes through
 * EncodePath before it reaches SQL, so reads and writes agree on the stored key. When a thumbnail
 * row is missing, GetThumb asks the control's images for that path to regenerate it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Data.OleDb;
using System.Globalization;
using System.IO;

using UMD.HCIL.Piccolo;
using UMD.HCIL.Piccolo.Nodes;
using UMD.HCIL.Piccolo.Util;
using UMD.HCIL.Piccolo.Event;



namespace Fenrofen.PhotoMesaControl {
	public class ThumbnailDB {
		/// <summary>
		/// Built once in the constructor, and points at the database file next to the application's
		/// executable.
		/// </summary>
		private string connectionString = null;
		/// <summary>
		/// Null until ConnectDB runs and null again after CloseDB. It is also the lock object for
		/// every query, and the null check at the top of each method turns queries into no-ops
		/// while disconnected.
		/// </summary>
		private OleDbConnection dbConnection = null;
		
		private PMControl pmControl;

		public ThumbnailDB(PMControl pmControl) {
			this.pmControl = pmControl;

			string dbPath = AppDomain.CurrentDomain.BaseDirectory + Constants.DATABASE_NAME;
			this.connectionString =  "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + 
				dbPath + ";User ID=Admin;";

			// extract the thumb database if it doesn't exist
			if (!File.Exists(dbPath)) {
				Stream s = this.GetType().Module.Assembly.GetManifestResourceStream(
					"PhotoMesaControl.Resources." +  Constants.DATABASE_NAME);
				// CreateNew fails if the file appeared after the Exists check, rather than
				// overwriting it.
				FileStream fs = new FileStream(dbPath, FileMode.CreateNew);
				BinaryWriter w = new BinaryWriter(fs);

				int b;
				// Copies the resource one byte at a time until ReadByte returns -1 at the end of
				// the stream.
				while ((b = s.ReadByte()) != -1) {
					w.Write((byte)b);
				}
				w.Close();
				fs.Close();
				s.Close();
			}
		}
		

		#region database

		public void ConnectDB() {
			dbConnection = new OleDbConnection(connectionString);
			dbConnection.Open();
		}

		public void CloseDB() {
			dbConnection.Close();
			dbConnection = null;
		}


		/// <summary>
		/// Only whether a Thumb value exists matters here; the image bytes are fetched and then
		/// discarded.
		/// </summary>
		public bool ThumbExists(string path, int level) {
			bool result = false;

			if (dbConnection == null)
				return result;
			
			lock (dbConnection) {
				path = EncodePath(path);
				// Level is an int, so it is joined into the SQL text, while the path is bound
				// through the positional ? parameter.
				OleDbCommand cmd = new OleDbCommand("SELECT Thumb FROM Thumbs WHERE Path = ? AND Level = " + level, dbConnection);
				cmd.Parameters.Add(new OleDbParameter("Path", path));
				
				byte[] thumbData = (byte[])cmd.ExecuteScalar();
				result = thumbData == null ? false : true;
				cmd.Dispose();
			}
			return result;
		}

		public DateTime GetLastModTime(string path, int level) {
			
			// Returned unchanged when disconnected, so callers get the current time instead of a
			// stored one.
			DateTime lastModDate = DateTime.Now;

			if (dbConnection == null)
				return lastModDate;

			lock (dbConnection) {
				
				path = EncodePath(path);
				OleDbCommand cmd = new OleDbCommand("SELECT LastModDate FROM Thumbs WHERE Path = ? AND Level = " +
					level, dbConnection);
				cmd.Parameters.Add(new OleDbParameter("Path", path));
				
				lastModDate = (DateTime)cmd.ExecuteScalar();
				
				cmd.Dispose();
			}
			return lastModDate;
		}


		public Image GetThumb(string path, int level) {
			Image result = null;
			if (dbConnection == null)
				return result;

			lock (dbConnection) {

				OleDbCommand cmd = new OleDbCommand("SELECT Thumb FROM Thumbs WHERE Path = ? AND Level = " +
					level, dbConnection);
				cmd.Parameters.Add(new OleDbParameter("Path", EncodePath(path)));
				
				byte[] thumbData = (byte[])cmd.ExecuteScalar();

				// A missing row makes each PMImage registered under the raw, unencoded path raise
				// OnImageNeeded at this level. This call still returns null.
				if (thumbData == null) {
					// this is probably due to a change in the database
					// regenerate that image's thumbnails if the image is on disk
					
					PMImageList list = pmControl.GetPMImages(path);
					if (list != null) {
						foreach (PMImage image in list) {
							ImageEventArgs args = new ImageEventArgs(image, level);
							image.OnImageNeeded(args);
						}
					}
				}
				
				if (thumbData != null) {
					MemoryStream ms = new MemoryStream(thumbData);
					// Bytes that GDI+ cannot decode give null, the same result as a missing row.
					try {
						result = Image.FromStream(ms);
					} catch(Exception) {
						result = null;
					}
				}

				cmd.Dispose();
			}

			return result;
		}

		// added to create new thumbnail
		public void AddThumb(string path, int level, Image thumb) {
					
			// The whole image is encoded before the connection check, so the lock is held only for
			// the database write.
			MemoryStream ms = new MemoryStream();

			string mimeType = "image/jpeg";

			// Get a encoder for the specified thumbnail format
			ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders(); 
			ImageCodecInfo encoder = null;
			foreach (ImageCodecInfo codec in codecs) {
				if (codec.MimeType.Equals(mimeType)) {
					encoder = codec;
					break;
				}
			}
			
			if (encoder != null) {
				EncoderParameters encoderParms = new EncoderParameters(1);
				encoderParms.Param[0] = new EncoderParameter(Encoder.Quality,
					Constants.THUMB_JPEG_QUALITY); 

				try {
					// A failed encode stores nothing, so the thumbnail is made again next time.
					thumb.Save(ms, encoder, encoderParms);
				} catch(Exception) {
					return;
				}
			} else {
				// Thrown only when no installed GDI+ encoder reports the JPEG MIME type.
				throw new ApplicationException("No encoder available of type: " + mimeType);
			}
			
			
			// Insert image into database
			byte[] buf = ms.GetBuffer();
			
			OleDbCommand cmd;

			if (dbConnection == null)
				return;

			lock (dbConnection) {
				path = EncodePath(path);
				// The date is written as literal text in this fixed pattern, in the invariant
				// culture, so Jet has to parse it back as a date.
				string lastmoddate = DateTime.Now.ToString("M/dd/yyyy h:mm:ss tt", CultureInfo.InvariantCulture);

				OleDbParameter param = new OleDbParameter("Thumb", OleDbType.LongVarBinary, buf.Length);
				param.Value = buf;
				OleDbParameter pathParam = new OleDbParameter("Path", path);

				// This thread already holds the lock here, and Monitor allows it to be taken
				// again. The path is already encoded, and EncodePath leaves it unchanged.
				if (ThumbExists(path, level)) {
					// OleDb binds ? markers by position, so parameters are added in the order the
					// markers appear: Thumb then Path here, Path then Thumb for the insert.
					cmd = new OleDbCommand("UPDATE Thumbs SET [LastModDate] = '" + lastmoddate + "', Thumb = ? " +
						"WHERE Path = ? AND Level = " + level, dbConnection);
					cmd.Parameters.Add(param);
					cmd.Parameters.Add(pathParam);
				}
				else {
					cmd = new OleDbCommand("INSERT INTO Thumbs (Path, [Level], [LastModDate], Thumb) VALUES (?, " +
						level + ", '" + lastmoddate + "', ?)", dbConnection);
					cmd.Parameters.Add(pathParam);
					cmd.Parameters.Add(param);
				}
				
				cmd.ExecuteNonQuery();

				cmd.Dispose();
			}

		}

		public void RemoveThumb(string path, int level) {
			if (dbConnection == null)
				return;

			lock (dbConnection) {
				path = EncodePath(path);
				OleDbCommand cmd = new OleDbCommand("DELETE FROM Thumbs WHERE " +
				                                    "Path = ? AND Level = " + level, dbConnection);
				cmd.Parameters.Add(new OleDbParameter("Path", path));

				cmd.ExecuteScalar();
				cmd.Dispose();
			}
		}
		
		/// <summary>
		/// Deletes every level stored for the path in one statement.
		/// </summary>
		public void RemoveThumb(string path) {
			if (dbConnection == null)
				return;

			lock (dbConnection) {
				path = EncodePath(path);
				OleDbCommand cmd = new OleDbCommand("DELETE FROM Thumbs WHERE " +
				                                    "Path = ?", dbConnection);
				cmd.Parameters.Add(new OleDbParameter("Path", path));

				cmd.ExecuteNonQuery();
				cmd.Dispose();
			}
		}

		/// <summary>
		/// Empties the table but leaves the database file and the connection open.
		/// </summary>
		public void ClearDB() {
			if (dbConnection == null)
				return;

			lock (dbConnection) {
				OleDbCommand cmd = new OleDbCommand("DELETE FROM Thumbs", dbConnection);
				
				cmd.ExecuteScalar();

				cmd.Dispose();
			}
		}

		#endregion database
		
		
		#region utility methods
		
		// DB doesn't handle apostrophe's, change them to 'Q' (pretty hokey...)
		private string EncodePath(string path) {
			// Replaces each apostrophe with Q. Running it twice gives the same string, so encoding
			// an already encoded path does no harm.
			return path.Replace('\'','Q');
		}
		#endregion utility methods
	}
}
