using System;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Drawing;


namespace Fenrofen.PhotoMesaControl
{
	/// <summary>
	/// Summary description for ThumbThread.
	/// </summary>
	internal class ThumbThread
	{
		/// <summary>
		/// The worker thread is assigned afterwards through TheThread. The request setters read its
		/// state, so they must not be used before that.
		/// </summary>
		internal ThumbThread(PMControl pmControl)
		{
			this.pmControl = pmControl;
			hiresImages = new ArrayList();
		}

		internal Thread TheThread
		{
			get { return thread; }
			set { thread = value; }
		}

		/// <summary>
		/// Returns references to the high resolution images.
		/// </summary>
		internal ArrayList HiresImages
		{
			get 
			{ 
				lock (this) 
				{
					return hiresImages; 
				}
			}
			set 
			{ 
				lock (this) 
				{
					hiresImages = value;
				} 
			} 
		}

		/// <summary>
		/// Drops the level back down of all images that have been previous at the hires level.
		/// </summary>
		internal void UnloadHiresImages()
		{
			// Images whose file no longer exists keep their level, but they are still dropped from
			// the list by the Clear below.
			lock (this)
			{
				foreach (PMImage image in HiresImages)
				{
					if (File.Exists(image.Path)) 
					{
						if (image.ThumbLevel == Constants.HIRES_LOADED_LEVEL) 
						{
							image.ThumbLevel = 0;
						}
					}
				}
				HiresImages.Clear();
			}
		}

		internal bool RequestThumbLevelUpdate
		{
			get 
			{
				lock(this)
				{
					return requestThumbLevelUpdate;
				}
			}
			set 
			{ 
				lock(this) 
				{ 
					requestThumbLevelUpdate = value;
					// Run waits after each pass, so a new request has to wake it or the request
					// would wait until something else wakes the thread.
					if (requestThumbLevelUpdate) 
					{
						Monitor.Pulse(this);
					}
				} 
			}
		}

		internal bool RequestCancelUpdates
		{
			get 
			{
				lock(this)
				{
					return requestCancelUpdates;
				}
			}
			set 
			{ 
				// The flag is only stored while the thread is running. A cancel sent to a
				// waiting thread is dropped, so it cannot abort the next pass before that pass
				// starts.
				lock(this) 
				{ 
					if (thread.ThreadState == ThreadState.Running) 
					{
						requestCancelUpdates = value;
					}
				} 
			}
		}

		internal bool RequestStop
		{
			get 
			{
				lock(this)
				{
					return requestStop;
				}
			}
			set 
			{ 
				lock(this) 
				{ 
					requestStop = value;
					if (requestStop) 
					{
						Monitor.Pulse(this);
					}
				} 
			}
		}

		/// <summary>
		/// Each loop handles the pending request, clears any cancel and then waits, unless a
		/// request came in meanwhile. The RequestThumbLevelUpdate and RequestStop setters wake it.
		/// </summary>
		internal void Run()
		{
			while (!RequestStop) 
			{
				if (RequestThumbLevelUpdate) 
				{
					UpdateThumbLevels();
				}
				if (RequestCancelUpdates) 
				{
					RequestCancelUpdates = false;
				}

				// wait for next call; the flags are checked under the lock the setters take
				lock(this)
				{
					if (!requestThumbLevelUpdate && !requestStop)
						Monitor.Wait(this);
				}
			}
		}

		/// <summary>
		/// Pass order is on-screen images, then off-screen images, then a modification-time check
		/// of every visible image. A new request made during a pass restarts the whole cycle
		/// through the outer do-while.
		/// </summary>
		protected void UpdateThumbLevels()
		{		
			LayoutLayer layoutLayer = pmControl.LayoutLayer;
			ThumbnailDB db          = pmControl.ThumbnailManager.ThumbnailDB;

			do
			{
				// Ignore future changes to the shared thumbnail level
				RequestThumbLevelUpdate = false;

				// Lists used to create and collate the order of image calls
				ArrayList[] imageLists = new ArrayList[] { new ArrayList(), 
															new ArrayList(), 
															new ArrayList(), 
															new ArrayList() };

				bool onscreenImages      = true;  // first on visible images, then off screen ones
				bool checkLastModTime    = false;
				PMImage hiresImage = null; 

				// The three phases (first to last) include get the shared thumbnail level of (1) visible images,
				// (2) non-visible and (3) and check of the images whether they have been modified outside of the application.
				for (int phase = 0; phase < 3; phase++)
				{
					imageLists[0].Clear();
					imageLists[1].Clear();
					imageLists[2].Clear();
					imageLists[3].Clear();

					RectangleF onScreenBounds = pmControl.ThumbnailManager.SafeViewBounds();
					foreach (PMGroup group in layoutLayer)
					{
						foreach (PMImage image in group)
						{
							if (image.Visible) 
							{
								// The on-screen test puts an image in exactly one of the first two
								// phases. In the third phase every image is excluded from normal
								// handling and only checked for changes.
								bool include = true;
								RectangleF imageBounds = pmControl.ThumbnailManager.SafeImageBounds(image);
			
								// Catch images if they are on screen
								if (onscreenImages) 
								{
									if (!onScreenBounds.IntersectsWith(imageBounds)) 
									{
										include = false;
									}
								} 
								else 
								{
									if (onScreenBounds.IntersectsWith(imageBounds)) 
									{
										include = false;
									}
								}

								if (checkLastModTime)
								{
									bool imageFileExists = File.Exists(image.Path);

									// They may be newer anywhere in the list
									if (imageFileExists && db.ThumbExists(image.Path, 0)) 
									{
										DateTime fileLastWriteTime = File.GetLastWriteTime(image.Path);
										DateTime dbFileLastWriteTime = db.GetLastModTime(image.Path, 0);
									
										// Modified image file
										if (fileLastWriteTime.CompareTo(dbFileLastWriteTime) > 0)
										{
											imageLists[3].Add(image);
										}
									}
									include = false;
								}

								if (include) 
								{
									bool hasThumb = pmControl.ThumbnailManager.ThumbnailDB.ThumbExists(image.Path, 0);
									if (hasThumb) 
									{										
										imageLists[0].Add(image);
									}
									else 
									{								
										// EXIF-only images go to list 1 to show the embedded
										// thumbnail at once. They also go to list 3 so that real
										// thumbs are created afterwards in the same phase.
										if (pmControl.ThumbnailManager.GetExifImage(image.Path) != null) 
										{							
											imageLists[1].Add(image);
											imageLists[3].Add(image);
										} 
										else
										{
											imageLists[2].Add(image);
										}
									}
								}
							}
							// Stop if updates were cancelled or a new update was requested
							if (RequestCancelUpdates || RequestThumbLevelUpdate) 
							{
								break;
							}
						}
						// Stop if updates were cancelled or a new update was requested
						if (RequestCancelUpdates || RequestThumbLevelUpdate) 
						{
							break;
						}
					}

					// Uses the imageLists to set the images thumbnail level.
					for (int listNo = 0; listNo < imageLists.Length; listNo++) 
					{
						foreach (PMImage image in imageLists[listNo]) 
						{
							int targetThumbLevel = image.ThumbLevel;

							// -- Hires 
							//
							if (onscreenImages) 
							{
								float viewScale = pmControl.ThumbnailManager.SafeViewScale();
								targetThumbLevel = pmControl.ThumbnailManager.ComputeLevel(image, viewScale);
								float currentSize = image.Width * viewScale;
							
								// Load large image if the image size times scale greater
								// than LOAD hires load size
								if (currentSize > Constants.HIRES_LOAD_WIDTH) 
								{
									// Only on-screen images rendered wider than HIRES_LOAD_WIDTH
									// are considered for full resolution. The last one that passes
									// becomes hiresImage.
									float percentVisible = this.GetPercentVisible(image);
									
									// As long as the image is on the screen
									// just track the largest one
									if (percentVisible > Constants.HIRES_VISIBLE_PERCENTAGE) 
									{
										hiresImage = image;

										// Load up to max number of images
										// only when there is one one image left do you
										// really load the high res image
										if (HiresImages.Count <= 1 || HiresImages[0] == image) 
										{
											targetThumbLevel = Constants.HIRES_LOADED_LEVEL;
										}
									}
								}
							} 
							else 
							{
								// Off-screen images, and images in the change check, are set back
								// to level 0.
								targetThumbLevel = 0;
							}

							// Keep track of image that have been loaded hires level
							// images
							lock(this)
							{
								if (targetThumbLevel == Constants.HIRES_LOADED_LEVEL && 
									image.ThumbLevel != targetThumbLevel) 
								{
									HiresImages.Add(image);
								} 
								// Or clear from the hires images images that do not
								// have the hires level
								else if (image.ThumbLevel == Constants.HIRES_LOADED_LEVEL && 
									image.ThumbLevel != targetThumbLevel) 
								{
									HiresImages.Remove(image);
								}
							}

							// Use the targetThumbLevel to load images
							switch (listNo) 
							{
								// Has thumb listed 
								case 0:
									if (image.ThumbLevel != targetThumbLevel) 
									{
										pmControl.ThumbnailManager.SafeImageLevel(image, targetThumbLevel);
									}
									break;
								// Just has raw exif data
								case 1:
									pmControl.ThumbnailManager.SafeImageLevel(image, Constants.EXIF_LEVEL);
									break;
								// No exif or thumbnail 
								case 2:
									pmControl.ThumbnailManager.CreateThumbs(image);
									pmControl.ThumbnailManager.SafeImageLevel(image, targetThumbLevel);
									break;
								// Check if the image has been modified
								case 3:
									pmControl.ThumbnailManager.CreateThumbs(image);
									pmControl.ThumbnailManager.SafeImageLevel(image, targetThumbLevel);
									break;
							}

							// Stop if updates were cancelled or a new update was requested
							if (RequestCancelUpdates || RequestThumbLevelUpdate) 
							{
								break;
							}
						}
					}

					// If we are only looking at visible images and 
					// a large hires image is visible but no large 
					// or highres images have been loaded then 
					// shedule the hires image to be loaded.
					lock(this)
					{
						if (hiresImage != null && HiresImages.Count == 0) 
						{
							HiresImages.Add(hiresImage);
							pmControl.ThumbnailManager.SafeImageLevel(hiresImage, 
								Constants.HIRES_LOADED_LEVEL);
							hiresImage = null;
						}
					}

					// Collect data for thumbs that need to be created or updated
					switch (phase)
					{
						case 0:							
							onscreenImages = false;
							break;
						case 1:
							checkLastModTime = true;
							break;
					}				
				}

			} while (RequestThumbLevelUpdate);
		}

		/// <summary>
		/// Returns the percentage that the image takes up in the 
		/// current camera view bounds.
		/// </summary>
		protected float GetPercentVisible(PMImage image)
		{
			RectangleF viewBounds = pmControl.Canvas.Camera.ViewBounds;
			RectangleF imageBounds = image.imageNode.ImageBounds;
			RectangleF intersection = imageBounds;
			intersection.Intersect(viewBounds);
			return (100 * (intersection.Width * intersection.Height) / 
				(viewBounds.Width * viewBounds.Height));
		}

		protected struct ImageLevel
		{
			internal ImageLevel(PMImage image, int level) 
			{
				this.image       = image;
				this.level       = level;
			}

			internal PMImage image;
			internal int     level;
		}

		protected PMControl pmControl;
		protected ArrayList hiresImages;
		protected bool requestThumbLevelUpdate = false;
		protected bool requestStop = false;
		protected bool requestCancelUpdates = false;
		protected Thread thread = null;
	}
}
