using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Fenrofen.PhotoMesaControl;
using NeoPhotoMesaModel;
using NeoPhotoMesaView;

namespace NeoPhotoMesa.Tests
{
	/// <summary>
	/// Runs the program as its Main does, in the test's process, on a temporary documents folder.
	/// Once the main window is up, the test's body runs on the UI thread; a timer answers what the
	/// program asks meanwhile: message boxes are recorded and answered, other dialogs go to Answer.
	/// Afterwards the window is closed and taken off the model's static lists.
	/// </summary>
	public class ProgramHarness : IDisposable
	{
		public readonly string Documents = Path.Combine(Path.GetTempPath(), "pm-program-" + Guid.NewGuid().ToString("N"));
		/// <summary>The text of every message box the program showed, in order.</summary>
		public readonly ArrayList Messages = new ArrayList();
		/// <summary>Exceptions that reached the program's message loop.</summary>
		public readonly ArrayList Errors = new ArrayList();
		/// <summary>The button a message box is answered with, from its text; null clicks the first.</summary>
		public Func<string, string> MessageAnswer;
		/// <summary>Answers any other dialog the program opens; returns true once it has.</summary>
		public Func<Form, bool> Answer;
		/// <summary>The folder the first start's folder browser is given.</summary>
		public string FolderToAdd;

		public ProgramHarness()
		{
			Directory.CreateDirectory(Documents);
			// Globals puts the default library and the window state file in the documents folder
			// (MyDocuments, which Mono takes from $HOME when the process starts); here they go to a
			// temporary one, named the same way.
			Globals.LibraryName = Documents + "\\PhotoMesaLibrary.photomesadb";
			Globals.TempLibraryName = Documents + "\\PhotoMesaLibraryBackup.photomesadb";
			Globals.WindowStateFileName = Documents + "\\PhotoMesa.state";
			Globals.NewLibraryName = Documents + "\\NewPhotoMesaLibrary";
		}

		public void Dispose()
		{
			try { Directory.Delete(Documents, true); } catch (IOException) { }
		}

		public FrmPhotoMesa Main { get { return Globals.MainWindow; } }

		/// <summary>A private field of the main window.</summary>
		public object this[string field] { get { return Field(Main, field); } }

		public PMControl Thumbnails { get { return (PMControl)this["pmControlThumbnails"]; } }

		public static object Field(object o, string name)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (f != null)
					return f.GetValue(o);
			}
			throw new MissingFieldException(o.GetType().Name, name);
		}

		/// <summary>Calls a private method of the main window, as its menu or control would.</summary>
		public object Call(string method, params object[] args)
		{
			return Main.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(Main, args);
		}

		/// <summary>Lets the program handle its messages and timers for a while.</summary>
		public static void Pump(int milliseconds)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		/// <summary>Writes count JPEG photos of different colours and sizes into folder.</summary>
		public static string[] WritePhotos(string folder, int count)
		{
			Directory.CreateDirectory(folder);
			string[] paths = new string[count];
			for (int i = 0; i < count; i++)
			{
				paths[i] = Path.Combine(folder, "photo" + i + ".jpg");
				using (Bitmap b = new Bitmap(160 + 40 * i, 120))
				{
					using (Graphics g = Graphics.FromImage(b))
						g.Clear(Color.FromArgb((60 * i) % 256, 100, 200));
					b.Save(paths[i], ImageFormat.Jpeg);
				}
				// A photo written in the second its thumbnails are made would look changed to the
				// thumbnail thread, which keeps dates in whole seconds.
				File.SetLastWriteTime(paths[i], DateTime.Now.AddHours(-1));
			}
			return paths;
		}

		/// <summary>Takes every handler of target off the events of source.</summary>
		static void Unsubscribe(object source, object target)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Control); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					Delegate d = f.GetValue(source) as Delegate;
					if (d == null)
						continue;
					foreach (Delegate h in d.GetInvocationList())
						if (h.Target == target)
							d = Delegate.Remove(d, h);
					f.SetValue(source, d);
				}
			}
		}

		void AnswerDialogs()
		{
			foreach (Form f in new ArrayList(Application.OpenForms))
			{
				if (!f.Visible)
					continue;
				if (f.GetType().Name == "MessageBoxForm")
				{
					string text = (string)Field(f, "msgbox_text");
					Messages.Add(text);
					string button = MessageAnswer == null ? null : MessageAnswer(text);
					foreach (Control c in f.Controls)
						if (c is Button && (button == null || c.Text.Replace("&", "") == button))
						{
							((Button)c).PerformClick();
							break;
						}
				}
				else if (Answer != null && Answer(f))
				{
				}
				else if (f.Text == "Browse For Folder" && FolderToAdd != null)
				{
					((FolderBrowserDialog)this["folderBrowserDialog1"]).SelectedPath = FolderToAdd;
					foreach (Control c in f.Controls)
						if (c.Text == "OK")
							((Button)c).PerformClick();
				}
			}
		}

		/// <summary>
		/// Starts the program with args as Main does, runs body once the main window is up, then
		/// closes the window. Rethrows what body threw; fails on exceptions in the message loop.
		/// </summary>
		public void Run(Action body, params string[] args)
		{
			Exception failure = null;
			bool ran = false;
			int shown = 0, ticks = 0;
			System.Windows.Forms.Timer dialogs = new System.Windows.Forms.Timer();
			dialogs.Interval = 100;
			dialogs.Tick += delegate { AnswerDialogs(); };
			System.Windows.Forms.Timer start = new System.Windows.Forms.Timer();
			start.Interval = 250;
			start.Tick += delegate
			{
				FrmPhotoMesa main = Main;
				if (!(main != null && main.Visible && Globals.SplashWindow == null && ++shown > 4) && ++ticks < 200)
					return;
				start.Stop();
				if (main != null)
				{
					// The model's lists and category tree are static and shared by every main window
					// (the program makes one per process): the closed window and its library are taken
					// off them, and the tree out of the window before it is disposed, so the next start
					// in this test process begins clean.
					main.FormClosed += delegate
					{
						object library = Field(main, "library");
						foreach (object list in new object[] { Library.photoList, Library.personList, Library.categoryTree })
						{
							Unsubscribe(list, main);
							Unsubscribe(list, library);
						}
						if (Library.categoryTree.Parent != null)
							Library.categoryTree.Parent.Controls.Remove(Library.categoryTree);
						// The window's handlers of the tree's own events (AfterCheck...) go too.
						EventHandlerList events = (EventHandlerList)typeof(Component).GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Library.categoryTree, null);
						for (object e = Field(events, "_head"); e != null; e = Field(e, "_next"))
						{
							Delegate d = (Delegate)Field(e, "_handler");
							if (d != null)
								foreach (Delegate h in d.GetInvocationList())
									if (h.Target == main)
										events.RemoveHandler(Field(e, "_key"), h);
						}
					};
				}
				try
				{
					if (main == null || !main.Visible)
						throw new InvalidOperationException("the main window did not come up");
					ran = true;
					if (body != null)
						body();
				}
				catch (Exception e)
				{
					failure = e is TargetInvocationException ? e.InnerException : e;
				}
				if (main != null && !main.IsDisposed)
					main.Close();
			};
			ThreadExceptionEventHandler onError = delegate(object sender, ThreadExceptionEventArgs e) { Errors.Add(e.Exception); };
			Application.ThreadException += onError;
			dialogs.Start();
			start.Start();
			try
			{
				typeof(FrmPhotoMesa).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
			}
			finally
			{
				Application.ThreadException -= onError;
				dialogs.Dispose();
				start.Dispose();
				Globals.MainWindow = null;
			}
			if (!ran)
				throw new InvalidOperationException("the program ended before its main window came up");
			if (failure != null)
				throw new Exception("test body failed: " + failure.Message, failure);
			if (Errors.Count > 0)
				throw new Exception("the program's message loop caught: " + Errors[0], (Exception)Errors[0]);
		}
	}
}
