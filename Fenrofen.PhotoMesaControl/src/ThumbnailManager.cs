/*
 * Produces, caches and hands out image thumbnails at a fixed set of widths, one width per level,
 * stored through ThumbnailDB. Construction opens the database and starts a background ThumbThread
 * at below-normal priority. GetThumb reads a level from the database; on a miss it builds every
 * level from the full image with CreateThumbs and then reads again. Work that touches the control,
 * its camera or image nodes goes through the Safe accessors. These marshal onto the UI thread with
 * Invoke when a value is needed and with BeginInvoke when it is not.
 */
using System;
using System.Collections;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using System.Windows.Forms;

using UMD.HCIL.Piccolo;

namespace Fenrofen.PhotoMesaControl {

	internal class ThumbnailManager {
		
		protected PMControl pmControl;
		protected ThumbThread thumbThread = null;
		protected ThumbnailDB thumbnailDB = null;

		/// <summary>
		/// Shared by all instances and only ever incremented, so each worker thread gets a distinct
		/// name within the process.
		/// </summary>
		private static int mgrCount = 0;

		#region constructor

		internal ThumbnailManager(PMControl pmControl) {
			this.pmControl = pmControl;

			thumbnailDB = new ThumbnailDB(pmControl);
			// Without this call, every ThumbnailDB query returns its disconnected default.
			thumbnailDB.ConnectDB();

			thumbThread = new ThumbThread(pmControl);
			Thread thread = new Thread(new ThreadStart(thumbThread.Run));
			
			thread.Priority = ThreadPriority.BelowNormal;
			// The worker keeps its own Thread object so StopThumbThread can abort it later.
			thumbThread.TheThread = thread;

			thread.Name = "Thumb Thread " + ++mgrCount;
			thread.Start();
		}

		internal ThumbnailDB ThumbnailDB {
			get {
				return thumbnailDB;
			}
		}
		#endregion
		
		
		#region thumbnail methods

		/// <summary>
		/// Runs on whichever thread calls it. Loading the full image and updating levels are routed
		/// to the UI thread through the Safe accessors.
		/// </summary>
		internal void CreateThumbs(PMImage pmImage) {

			string path = pmImage.Path;

			Image scaledImage = null;
			Image previousImage = null;
			
			int maxLevel;
			// An image with hires loaded gets every level; otherwise the levels stop at the
			// image's PathLevel.
			if (pmImage.PathLevel == Constants.HIRES_LOADED_LEVEL)
				maxLevel = Constants.THUMB_WIDTHS.Length - 1;
			else
				maxLevel =  pmImage.PathLevel;

			// Works from the largest level down, so each smaller thumbnail is scaled from the one
			// just made instead of reloading the full image. Only the first one is rotated, and
			// the rest inherit that orientation.
			for (int i = maxLevel; i >= 0; i--) {

				if (previousImage == null) {
					scaledImage = CreateScaledImage(pmImage, path, i);
					RotateImage(path, scaledImage);
				}
				else
					scaledImage = CreateScaledImage(previousImage, i);
				
				thumbnailDB.AddThumb(path, i, scaledImage);

				previousImage = scaledImage;
			}

			// Read once, so every image below is leveled against the same zoom.
			float viewScale = SafeViewScale();
			
			if (pmImage != null) {
				int level = ComputeLevel(pmImage, viewScale);
				// the level is set from the main thread
				SafeImageLevel(pmImage, level);

				// Queued with BeginInvoke after the level change, so the UI thread applies the new
				// level before it lays out the node again.
				pmControl.ThumbnailManager.SafeInvalidateLayout(pmImage);
			}
			
			// Other PMImage objects that share this path are listed in PathTable, and their levels
			// are refreshed too.
			ArrayList list = pmControl.PathTable[path] as ArrayList;
			if (list != null) {
				foreach (PMImage image in list) {
					int level = ComputeLevel(image, viewScale);
					// the level is set from the main thread
					SafeImageLevel(image, level);
					
					pmControl.ThumbnailManager.SafeInvalidateLayout(image);
				}
			}
		}
		
		/// <summary>
		/// Keeps the smallest level whose width is at least the on-screen width, or the last level
		/// if none is. With widths 64, 128 and 256, an image 100 pixels wide on screen gets level
		/// 1, and one 300 pixels wide gets level 2.
		/// </summary>
		internal int ComputeLevel(PMImage pmImage, float viewScale) {
			int result = Constants.THUMB_WIDTHS.Length - 1;

			float imageWidth = pmImage.Width * viewScale;

			for (int i = Constants.THUMB_WIDTHS.Length - 1; i >= 0; i--) {
				if (imageWidth <= Constants.THUMB_WIDTHS[i])
					result = i;
			}

			return result;
		}

		/// <summary>
		/// Turns the image in place. UNDEFINED and any orientation not listed leave it untouched.
		/// </summary>
		internal void RotateImage(string imagePath, Image image) {
			if (pmControl.ImageUtil != null && image != null) {
				PMOrientation orientation = pmControl.ImageUtil.GetOrientation(imagePath); 
				switch (orientation) {

					case PMOrientation.UNDEFINED: 
						return; 

					case PMOrientation.ROTATE90: 
						image.RotateFlip(RotateFlipType.Rotate90FlipNone); 
						break; 

					case PMOrientation.ROTATE180: 
						image.RotateFlip(RotateFlipType.Rotate180FlipNone); 
						break; 

					case PMOrientation.ROTATE270: 
						image.RotateFlip(RotateFlipType.Rotate270FlipNone); 
						break; 

					case PMOrientation.FLIP_HORIZONTAL: 
						image.RotateFlip(RotateFlipType.RotateNoneFlipX); 
						break; 

					case PMOrientation.FLIP_VERTICAL: 
						image.RotateFlip(RotateFlipType.RotateNoneFlipY); 
						break; 

					case PMOrientation.TRANSPOSE: 
						image.RotateFlip(RotateFlipType.Rotate90FlipX); 
						break; 

					case PMOrientation.TRANSVERSE: 
						image.RotateFlip(RotateFlipType.Rotate270FlipX); 
						break; 
				}
			}
		}
		
		internal void DeleteThumbs(string imagePath) {
		}

		internal void DeleteAllThumbs() {
		}

		internal Image GetThumbByWidth(PMImage pmImage, int width) {
			
			int level = Constants.THUMB_WIDTHS.Length - 1;
			for(int i = Constants.THUMB_WIDTHS.Length - 1; i >= 0; i--) {
				if (width <= Constants.THUMB_WIDTHS[i]) {
					level = i;
				}
			}

			return GetThumb(pmImage, level);
		}

		/// <summary>
		/// Chooses the level the same way as GetThumbByWidth, then rescales the result into a new
		/// image whose longer side equals that level's width.
		/// </summary>
		internal Image GetThumbBySize(PMImage pmImage, int width) {
			
			int level = Constants.THUMB_WIDTHS.Length - 1;
			for(int i = Constants.THUMB_WIDTHS.Length - 1; i >= 0; i--) {
				if (width <= Constants.THUMB_WIDTHS[i]) {
					level = i;
				}
			}

			Image image = GetThumb(pmImage, level);
			Image resizedImage = null;
			if (image != null) {
				resizedImage = CreateScaledImageBySize(image, Constants.THUMB_WIDTHS[level]);
			}
			return resizedImage;
		}

		internal Image GetThumb(PMImage pmImage, int level) {
			Image image;

			if (!pmImage.Valid)
				return null;

			string path = pmImage.Path;
			
			// The requested level is stored only when hires is loaded or when it lies at or below
			// PathLevel. On a miss, all levels are built and the database is read again; if that
			// still fails, the result is null.
			if (pmImage.PathLevel == Constants.HIRES_LOADED_LEVEL || level <= pmImage.PathLevel) {
				image = thumbnailDB.GetThumb(path, level);

				if (image == null) {
					CreateThumbs(pmImage);
					image = thumbnailDB.GetThumb(path, level);
				}
			}
			else {
				// Higher levels are not built for this image, so the PathLevel thumbnail is
				// returned now and OnImageNeeded requests the larger one.
				image = thumbnailDB.GetThumb(path, pmImage.PathLevel);
				if (image == null) {
					CreateThumbs(pmImage);
					image = thumbnailDB.GetThumb(path, pmImage.PathLevel);
				}
				ImageEventArgs args = new ImageEventArgs(pmImage, level);
				pmImage.OnImageNeeded(args);
			}
			return image;
		}
		
		internal Image GetExifImage(string imagePath) {
			Image image = null;
			if (pmControl.ImageUtil != null) {
				image = pmControl.ImageUtil.GetEXIFThumb(imagePath);
			}

			return image;
		}

		internal Image CreateScaledImage(PMImage pmImage, string imagePath, int level) {
			Image scaledImage = null;
			// The full image is disposed once it has been scaled; if the load returns null, the
			// result is null.
			using(Image image = SafeLoadImage(pmImage, imagePath)) {
				if (image != null)
					scaledImage = CreateScaledImage(image, level);
			}

			return scaledImage;
		}

		internal Image CreateScaledImage(Image origImage, int level) {
			return CreateScaledImageBySize(origImage, Constants.THUMB_WIDTHS[level]);
		}

		/// <summary>
		/// The longer side becomes scaledSize, and the other side keeps the aspect ratio through
		/// integer division, with a floor of 1 pixel. For example, 800 by 600 at size 200 becomes
		/// 200 by 150. A square image goes through the else branch.
		/// </summary>
		internal Image CreateScaledImageBySize(Image origImage, int scaledSize) {
			int width = origImage.Width;
			int height = origImage.Height;
			int scaledWidth;
			int scaledHeight;

			// make thumb bu max dim be scaledSize
			if (width > height) {
				scaledWidth = scaledSize;
				scaledHeight = (scaledWidth * height) / width;
			}
			else {
				scaledHeight = scaledSize;
				scaledWidth = (scaledHeight * width) / height;
			}
			scaledWidth = Math.Max(1, scaledWidth);
			scaledHeight = Math.Max(1, scaledHeight);

			Image scaledImage = new Bitmap(scaledWidth, scaledHeight);
			Graphics scaledGraphics = Graphics.FromImage(scaledImage);

			scaledGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			
			// A failed draw is ignored, and the blank bitmap is returned.
			try {
				scaledGraphics.DrawImage(origImage, 0, 0, scaledWidth, scaledHeight);
			}
			catch(Exception) {
			}
			scaledGraphics.Dispose();
			
			return scaledImage;
		}
		
		/// <summary>
		/// Only raises a request flag on the worker; nothing is recomputed here.
		/// </summary>
		internal void UpdateThumbLevels() {
			if (thumbThread != null)
				thumbThread.RequestThumbLevelUpdate = true;
		}

		#endregion thumbnail methods

		#region stopping
		internal void UnloadHiresImages() {
			if (thumbThread != null)
				thumbThread.UnloadHiresImages();
		}
		
		/// <summary>
		/// The request flags are set before Abort. The field is then cleared, so later calls to
		/// this method and the other worker methods do nothing.
		/// </summary>
		internal void StopThumbThread() {
			if (thumbThread != null) {
				thumbThread.RequestCancelUpdates = true;
				thumbThread.RequestStop = true;
				thumbThread.TheThread.Abort();
				thumbThread = null;
			}
		}

		internal void CloseDBConnection() {
			if (thumbnailDB != null) {
				thumbnailDB.CloseDB();
			}
		}
		
		#endregion stopping
		
		#region safe accessors

		// miscellaneous methods that can be called from
		// the main thread safely

		internal Image SafeLoadImage(PMImage image, string imagePath) {
			// Invoke blocks until the UI thread has loaded the image, because the caller needs the
			// result.
			if (pmControl.InvokeRequired) {
				LoadImageInvoker safeLoadImage = new LoadImageInvoker(LoadImageAccessor);
				return (Image)pmControl.Invoke(safeLoadImage, new object[] {image, imagePath});
			}
			else {
				return image.LoadImage(imagePath);
			}
		}

		internal void SafeImageLevel(PMImage image, int level) {
			if (pmControl.InvokeRequired) {
				ImageLevelInvoker safeThumbLevelSetter = new ImageLevelInvoker(ThumbLevelSetter);
				// BeginInvoke returns at once. Setters need no result, so the worker is not held
				// up waiting for the UI thread.
				pmControl.BeginInvoke(safeThumbLevelSetter, new object[] {image, level});
			}
			else {
				image.ThumbLevel = level;
			}
		}

		internal RectangleF SafeImageBounds(PMImage image) {
			if (pmControl.InvokeRequired) {
				ImageBoundsMethodInvoker safeImageBoundsAccessor = new ImageBoundsMethodInvoker(ImageBoundsAccessor);
				return (RectangleF)pmControl.Invoke(safeImageBoundsAccessor, new object[] {image});
			}
			else {
				return image.ImageBounds;
			}
		}

		internal RectangleF SafeViewBounds() {
			if (pmControl.InvokeRequired) {
				CameraBoundsMethodInvoker safeViewBoundsAccessor = new CameraBoundsMethodInvoker(ViewBoundsAccessor);
				// The camera reference is read on the calling thread; only its ViewBounds is read
				// on the UI thread.
				return (RectangleF)pmControl.Invoke(safeViewBoundsAccessor, new object[] {pmControl.Canvas.Camera});
			}
			else {
				return pmControl.Canvas.Camera.ViewBounds;
			}
		}

		internal float SafeViewScale() {
			if (pmControl.InvokeRequired) {
				CameraScaleMethodInvoker safeViewScaleAccessor = new CameraScaleMethodInvoker(ViewScaleAccessor);
				return (float)pmControl.Invoke(safeViewScaleAccessor, new object[] {pmControl.Canvas.Camera});
			}
			else {
				return pmControl.Canvas.Camera.ViewScale;
			}
		}

		internal void SafeInvalidateLayout(PMImage image) {
			if (pmControl.InvokeRequired) {
				ImageMethodInvoker safeInvalidateLayoutAccessor = new ImageMethodInvoker(InvalidateLayoutAccessor);
				pmControl.BeginInvoke(safeInvalidateLayoutAccessor, new object[] {image});
			}
			else {
				image.imageNode.InvalidateLayout();
				image.imageNode.InvalidatePaint();
			}
		}

		internal void SafeRepaint(RectangleF repaintBounds) {
			if (pmControl.InvokeRequired) {
				RepaintInvoker safeRepaintAccessor = new RepaintInvoker(RepaintAccessor);
				pmControl.BeginInvoke(safeRepaintAccessor, new object[] {repaintBounds});
			}
			else {
				pmControl.Canvas.Layer.RepaintFrom(repaintBounds, null);
			}
		}


		/// <summary>
		/// Each delegate below pairs with one accessor, so that Invoke or BeginInvoke can call it
		/// with an object array of arguments.
		/// </summary>
		internal delegate Image LoadImageInvoker(PMImage image, string imagePath);
		internal Image LoadImageAccessor(PMImage image, string imagePath) {
			return image.LoadImage(imagePath); 
		}
		
		internal delegate RectangleF ImageBoundsMethodInvoker(PMImage image);
		internal RectangleF ImageBoundsAccessor(PMImage image) {
			return image.ImageBounds; 
		}

		internal delegate RectangleF CameraBoundsMethodInvoker(PCamera camera);
		internal RectangleF ViewBoundsAccessor(PCamera camera) {
			return camera.ViewBounds; 
		}

		internal delegate float CameraScaleMethodInvoker(PCamera camera);
		internal float ViewScaleAccessor(PCamera camera) {
			return camera.ViewScale; 
		}
		
		internal delegate void ImageLevelInvoker(PMImage image, int level);
		internal void ThumbLevelSetter(PMImage image, int level) {
			image.ThumbLevel = level; 
		}

		internal delegate void ImageMethodInvoker(PMImage image);
		internal void InvalidateLayoutAccessor(PMImage image) {
			image.imageNode.InvalidateLayout();
			image.imageNode.InvalidatePaint();
		}
		
		internal delegate void RepaintInvoker(RectangleF repaintBounds);
		internal void RepaintAccessor(RectangleF repaintBounds) {
			pmControl.Canvas.Layer.RepaintFrom(repaintBounds, null);
		}

		#endregion
	}
}
