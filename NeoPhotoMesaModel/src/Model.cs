using System;
using System.Resources;
using System.Collections;
using System.Globalization;

namespace NeoPhotoMesaModel
{
	public class ProgressEventArgs : EventArgs 
	{ 
		private string message;
		private int percent;

		/// <summary>
		/// Message
		/// </summary>
		public string Message
		{
			get
			{
				return message;
			}
			set
			{
				message = value;
			}
		}

		/// <summary>
		/// Percent Done
		/// </summary>
		public int Percent
		{
			get
			{
				return percent;
			}
			set
			{
				percent = value;
			}
		}

		/// <summary>
		/// ProgressEventArgs constructor
		/// </summary>
		public ProgressEventArgs(string msg, int percent)
		{
			Message = msg;
			Percent = percent;
		}
	}

	/// <summary>
	/// Holds the photo libraries in order; the typed Add, Remove, Insert and indexer wrap the
	/// untyped CollectionBase list.
	/// </summary>
	public class Model : System.Collections.CollectionBase
	{
		/// <summary>
		/// software name
		/// </summary>
		public static string SoftwareName = "NeoPhotoMesa";
		/// <summary>
		/// software version
		/// </summary>
		public static string SoftwareVersion = "1.0";
		/// <summary>
		/// Category Colors
		/// </summary>
		public static ColorPallet CategoryColors = new ColorPallet(); 
		/// <summary>
		/// Fixed culture so parsing and formatting do not follow the machine's regional settings.
		/// </summary>
		public static CultureInfo cultureinfo = new CultureInfo("en-US"); 

		/// <summary>
		/// Model constructor
		/// </summary>
		public Model()
		{}

		/// <summary>
		/// Add new library to the model
		/// </summary>
		/// <param name="lib">the library object to be added</param>
		public int Add(Library lib)
		{
			return List.Add(lib);
		}

		/// <summary>
		/// Remove a library from the model
		/// </summary>
		public void Remove(Library lib)
		{
			List.Remove(lib);
		}

		/// <summary>
		/// Insert library into the model
		/// </summary>
		public void Insert(int Index, Library lib)
		{
			List.Insert(Index, lib);
		}

		/// <summary>
		/// Index operator to a library non-read-only
		/// </summary>
		public Library this[int Index]
		{
			// The Get property accesor retrieves the required
			//	object
			get
			{
				// The cast throws if a non-Library object was put in through the untyped list.
				return (Library)List[Index];
			}
			// The Set property acccessor replaces the required
			// object
			set
			{
				List[Index] = value;
			}
		}

		/// <summary>
		/// Find an orientation given a string
		/// </summary>
		public static int FindOrientation(String Orientation)
		{
			// Codes 1 to 8 follow the EXIF orientation tag; a null, unknown or differently cased
			// name falls to 0, same as UNDEFINED.
			switch (Orientation)
			{
				case "NORMAL":
					return 1;
				case "UNDEFINED":
					return 0;
				case "FLIP_HORIZONTAL":
					return 2;
				case "ROTATE180":
					return 3;
				case "FLIP_VERTICAL":
					return 4;
				case "TRANSPOSE":
					return 5;
				case "ROTATE90":
					return 6;
				case "TRANSVERSE":
					return 7;
				case "ROTATE270":
					return 8;
				default:
					return 0;
			}
		}
	}
}
