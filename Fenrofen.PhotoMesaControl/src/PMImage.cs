#region Using Directives

using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using PColor = UMD.HCIL.Piccolo.Util.PColor;
using PPaintContext = UMD.HCIL.Piccolo.Util.PPaintContext;
using PBounds = UMD.HCIL.Piccolo.Util.PBounds;
using PPickPath = UMD.HCIL.Piccolo.Util.PPickPath;
using PTransformActivity = UMD.HCIL.Piccolo.Activities.PTransformActivity;
using PActivity = UMD.HCIL.Piccolo.Activities.PActivity;
using PInputEventArgs = UMD.HCIL.Piccolo.Event.PInputEventArgs;
using PCamera = UMD.HCIL.Piccolo.PCamera;
using PNode = UMD.HCIL.Piccolo.PNode;
using PClip = UMD.HCIL.PiccoloX.Nodes.PClip;
using Util = Fenrofen.PhotoMesaControl.Util;

#endregion

namespace Fenrofen.PhotoMesaControl
{
    /// <summary>
    /// Type for representing a single image in a PhotoMesa image browser.
    /// The PMImage class is a lightweight interface into PhotoMesa images.
    /// It provides the set/get methods for setting many of the image's
    /// properties.  The PhotoMesa group hierarchy is built out of PMImage
    /// instances.
    /// </summary>
    public partial class PMImage
    {
        /// <summary>
        /// Label position event argument
        /// </summary>
        public class LabelPositionEventArgs : EventArgs
        {
            internal string label;
            protected float xpos;
            protected float ypos;

            public LabelPositionEventArgs(string label, float xpos, float ypos)
            {
                this.label = label;
                this.xpos = xpos;
                this.ypos = ypos;
            }

            public string Label
            {
                get { return label; }
            }

            public float XPos
            {
                get { return xpos; }
            }

            public float YPos
            {
                get { return ypos; }
            }
        }

        public delegate void LabelPositionEventHandler(object sender,
            LabelPositionEventArgs e);

        // Event when a label is moved
        public event LabelPositionEventHandler LabelPositionChanged;

        // Event when a label is deleted
        public event LabelPositionEventHandler LabelDeleted;

        /// <summary>
        /// Caption position event argument
        /// </summary>
        public class CaptionPositionEventArgs : EventArgs
        {
            // the caption position in whole image coordinates
            protected int xpos;
            protected int ypos;

            // the image width and height in whole image coordinates
            protected int imageWidth;
            protected int imageHeight;

            public CaptionPositionEventArgs(int xpos, int ypos,
                int imageWidth, int imageHeight)
            {
                this.xpos = xpos;
                this.ypos = ypos;
                this.imageWidth = imageWidth;
                this.imageHeight = imageHeight;
            }

            public int XPos
            {
                get { return xpos; }
            }

            public int YPos
            {
                get { return ypos; }
            }

            public int ImageWidth
            {
                get { return imageWidth; }
            }

            public int ImageHeight
            {
                get { return imageHeight; }
            }
        }

        public delegate void CaptionEventHandler(object sender,
            CaptionPositionEventArgs e);

        public event CaptionEventHandler CaptionDoubleClick;

        public delegate void DragImageEventHandler(object sender,
            DragImageEventArgs e);

        public delegate void ImageEventHandler(object sender,
            ImageEventArgs e);

        // mouse and drag-and-drop events forwarded from the scene graph node
        public event EventHandler MouseEnter;
        public event EventHandler MouseLeave;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler Click;
        public event MouseEventHandler DoubleClick;
        public event DragEventHandler DragEnter;
        public event DragImageEventHandler DragDrop;

        // event raised when the image's bitmap is needed
        public event ImageEventHandler ImageNeeded;

        public PMImage(PMControl pmControl)
            : this(pmControl, null)
        {
        }

        public PMImage(PMControl pmControl, string imagePath)
        {
            this.pmControl = pmControl;
            this.imageNode = new PMImageNode(this);
            longTitle = null;
            shortTitle = null;
            longTitleWidth = Constants.IMAGE_LONG_TITLE_WIDTH;
            caption = null;
            previewText = null;
            previewImage = null;
            favorite = false;
            number = Constants.NO_IMAGE_NUMBER_DISPLAYED;
            selected = false;
            focused = false;
            hilited = false;
            bullets = null;
            bars = null;
            valid = true;
            this.imagePath = imagePath;
        }

        public string Path
        {
            get { return imagePath; }
            set
            {
                imagePath = value;
                // Assigning ThumbLevel to itself writes the current value back to the node. A new
                // path does not reset the loaded thumbnail level here.
                ThumbLevel = ThumbLevel;
                imageNode.InvalidatePaint();
            }
        }

        // sets the image path and path level simultaneously
        public void SetPath(string path, int pathLevel)
        {
            Path = path;
            PathLevel = pathLevel;
        }

        // Set/get the context menu associated with this particular image
        public ContextMenu ContextMenu
        {
            get { return contextMenu; }
            set { contextMenu = value; }
        }

        /// <summary>
        /// Remove thumbnails representing this image.  For the next time
        /// this image file is shown, new thumbnails will have to be created
        /// from the original image file.  Note that this does not affect the
        /// original image file itself (e.g., JPEG file).
        /// </summary>
        public void DeleteThumbnails()
        {
            for (int i = 0; i < Constants.THUMB_WIDTHS.Length; i++)
                pmControl.ThumbnailManager.ThumbnailDB.RemoveThumb(Path, i);
        }

        /// <summary>
        /// Create a set of thumbnails for this image.  The thumbnails will
        /// be stored in the pmControl's thumbnail database, and the database
        /// will be persisted at the location specified by the control's
        /// ThumbDBPath property.
        /// </summary>
        public void CreateThumbs()
        {
            pmControl.ThumbnailManager.CreateThumbs(this);
        }

        // Associate an arbitrary object with the image.
        public object Tag 
        {
            get { return imageNode.Tag; }
            set { imageNode.Tag = value; }
        }

        // Add a bullet to the image.
        public void AddBullet(int id, Color brushColor, Color penColor,
            BulletSides side)
        {
            if (bullets == null)
                bullets = new ArrayList();

            bool bulletExists = false;
            foreach (Bullet b in bullets)
            {
                if (b.ID == id)
                {
                    bulletExists = true;
                    b.Brush = new SolidBrush(brushColor);
                    b.Pen = new Pen(penColor);
                    b.BulletSide = side;
                    break;
                }
            }
            if (!bulletExists)
            {
                Bullet bullet = new Bullet(id, brushColor, penColor, side);
                bullets.Add(bullet);
            }

            imageNode.InvalidatePaint();
        }

        // Remove a bullet to the image.
        public void RemoveBullet(int id)
        {
            if (bullets != null)
            {
                // The foreach loop is left with break right after Remove, because changing an
                // ArrayList while enumerating it would throw on the next MoveNext.
                foreach (Bullet b in bullets)
                {
                    if (b.ID == id)
                    {
                        bullets.Remove(b);
                        imageNode.InvalidatePaint();
                        break;
                    }
                }
            }
        }

        // Remove all of the bullets associated with an image
        public void RemoveAllBullets()
        {
            bullets = null;
            imageNode.InvalidatePaint();
        }

        // Set whether or not image bullets are shown
        public bool BulletsVisible
        {
            get { return bulletsVisible; }
            set
            {
                bulletsVisible = value;
                imageNode.InvalidatePaint();
            }
        }

        // Add a bar to the image.
        public void AddBar(int id, Color color, int number)
        {
            if (bars == null)
                bars = new ArrayList();

            bool barExists = false;
            foreach (Bar b in bars)
            {
                if (b.ID == id)
                {
                    barExists = true;
                    b.Brush = new SolidBrush(color);
                    b.Number = Math.Min(100, Math.Max(0, number));
                    imageNode.InvalidatePaint();
                    break;
                }
            }
            if (!barExists)
            {
                Bar bar = new Bar(id, color, number);
                bars.Add(bar);
                imageNode.InvalidatePaint();
            }
        }

        // Remove a bar to the image.
        public void RemoveBar(int id)
        {
            if (bars != null)
            {
                foreach (Bar b in bars)
                {
                    if (b.ID == id)
                    {
                        bars.Remove(b);
                        imageNode.InvalidatePaint();
                        break;
                    }
                }
            }
        }

        // Remove all of the bars associated with an image
        public void RemoveAllBars()
        {
            bars = null;
            imageNode.InvalidatePaint();
        }

        // Set whether or not image bars are shown
        public bool BarsVisible
        {
            get { return barsVisible; }
            set
            {
                barsVisible = value;
                imageNode.InvalidatePaint();
            }
        }

        // Add a label
        public void AddLabel(string text, float x, float y, Color bgnd)
        {
            imageNode.AddLabel(text, x, y, bgnd);
        }

        // Remove a label
        public void RemoveLabel(string text)
        {
            imageNode.RemoveLabel(text);
        }

        // Remove all labels
        public void RemoveAllLabels()
        {
            imageNode.RemoveAllLabels();
        }

        // Set whether or not labels are shown
        public bool LabelsVisible
        {
            get { return labelsVisible; }
            set 
            { 
                labelsVisible = value;
                imageNode.LabelsVisible = labelsVisible;
            }
        }

        // Set/get the number to display in the thumbnail's corner.  Use
        // the constant Constants.NO_IMAGE_NUMBER_DISPLAYED to clear out
        // a previously displayed number
        public int Number
        {
            get { return number; }
            set
            {
                if (number != value)
                {
                    number = value;
                    imageNode.InvalidatePaint();
                }
            }
        }
        
        // Set whether or not the image's number is shown
        public bool NumberVisible
        {
            get { return numberVisible; }
            set
            {
                numberVisible = value;
                imageNode.InvalidatePaint();
            }
        }

        // Set/get whether or not this image is marked as a favorite
        public bool Favorite
        {
            get { return favorite; }
            set
            {
                if (favorite != value)
                {
                    favorite = value;
                    imageNode.InvalidatePaint();
                }
            }
        }

        // Set whether or not favorite icons are shown
        public bool FavoriteVisible
        {
            get { return favoriteVisible; }
            set
            {
                favoriteVisible = value;
                imageNode.InvalidatePaint();
            }
        }

        // Set/get whether or not this image is the PMControl's focused image
        public bool Focused
        {
            get { return focused; }
            set
            {
                if (focused != value)
                {
                    focused = value;
                    // The control's FocusImage is set to this image whether focus is being gained
                    // or lost, so unsetting focus still hands this instance to the control.
                    pmControl.FocusImage = this;
                    // Focusing also selects the image. Selected, in turn, clears focus when
                    // selection is removed, so the two setters call each other. The changed-value
                    // checks stop this from looping forever.
                    if (focused)
                        Selected = true;
                    imageNode.InvalidatePaint();
                }
            }
        }

        // Set/get whether or not this image is marked as selected
        public bool Selected
        {
            get { return selected; }
            set
            {
                if (selected != value)
                {
                    selected = value;

                    if (selected)
                        pmControl.AddSelectedImage(this);
                    else
                    {
                        pmControl.RemoveSelectedImage(this);
                        // Losing selection also drops focus, which keeps the rule that a focused
                        // image is always a selected one.
                        if (focused)
                            Focused = false;
                    }

                    imageNode.InvalidatePaint();
                }
            }
        }

        // Set/get whether or not this image is highlighted by the user
        public bool Hilited
        {
            get
            {
                return hilited;
            }
            set
            {
                if (hilited != value)
                {
                    hilited = value;
                    imageNode.InvalidatePaint();
                }
            }
        }

        // Set/get whether or not this image is the representative image that 
        // depicts the group
        public bool RepresentativeImage
        {
            get { return representativeImage; }
            set { representativeImage = value; }
        }

        // Set/get the grid position of the image
        public Point GridPosition
        {
            get { return gridPosition; }
            set { gridPosition = value; }
        }

        // Set/get the image's long title label
        public string LongTitle
        {
            get { return longTitle; }
            set
            {
                if (longTitle != value)
                {
                    longTitle = value;
                    imageNode.InvalidatePaint();
                    imageNode.InvalidateLayout();
                }
            }
        }

        // Set/get the image's short title label
        public string ShortTitle
        {
            get { return shortTitle; }
            set
            {
                if (shortTitle != value)
                {
                    shortTitle = value;
                    imageNode.InvalidatePaint();
                    imageNode.InvalidateLayout();
                }
            }
        }

        // Set/get the width threshold when switching bewteen short and long
        // titles
        public int LongTitleWidth
        {
            get { return longTitleWidth; }
            set
            {
                longTitleWidth = value;
                imageNode.InvalidatePaint();
            }
        }

        // Set whether or not the image's title is shown
        public bool TitleVisible
        {
            get { return titleVisible; }
            set
            {
                titleVisible = value;
                imageNode.InvalidatePaint();
                imageNode.InvalidateLayout();
            }
        }

        // Set/get the image's caption (auxilliary title label)
        public string Caption
        {
            get { return caption; }
            set
            {
                if (caption != value)
                {
                    caption = value;
                    imageNode.InvalidatePaint();
                    imageNode.InvalidateLayout();
                }
            }
        }

        // Set whether or not the image's caption is shown
        public bool CaptionVisible
        {
            get { return captionVisible; }
            set
            {
                captionVisible = value;
                imageNode.InvalidatePaint();
                imageNode.InvalidateLayout();
            }
        }

        // Set/get the textual content of the image
        public string PreviewText
        {
            get { return previewText; }
            set
            {
                if (previewText != value)
                {
                    previewText = value;
                    imageNode.InvalidatePaint();
                }
            }
        }

        // Set whether or not the image's preview text content is shown
        public bool PreviewTextVisible
        {
            get { return previewTextVisible; }
            set
            {
                previewTextVisible = value;
                imageNode.InvalidatePaint();
            }
        }

        // Set/get the image's preview image
        public Image PreviewImage
        {
            get { return previewImage ; }
            set
            {
                if (previewImage != value)
                {
                    previewImage = value;
                    imageNode.InvalidatePaint();
                }
            }
        }

        // Set whether or not the image's preview image is shown
        public bool PreviewImageVisible
        {
            get { return previewImageVisible; }
            set
            {
                previewImageVisible = value;
                imageNode.InvalidatePaint();
            }
        }

        // the group that contains this image
        public PMGroup ParentGroup
        {
            get 
            { 
                if (imageNode.Parent == null)
                    return null;

                // each image is a child node of its parent group
                return (imageNode.Parent as PMGroup.PMGroupNode).PMGroup;
            }
        }

        // if this image is rendered at full resolution, return TRUE;  Used by
        // the rendering optimization for dragging down images
        public bool HiresDisplayed
        {
            get { return ThumbLevel == Constants.HIRES_LOADED_LEVEL; }
        }
        
        // Get the aspect ratio of this image, as the width of the image divided
        // by the height of the image
        public float AspectRatio
        {
            get
            { 
                // Float division: an image with zero height gives infinity or NaN here, not an
                // exception.
                return ImageBounds.Width / ImageBounds.Height;
            }
        }

        // Remove the image from the scene graph.
        public void Dispose()
        {
            imageNode.Dispose();
        }

        // Retrieves the image at the specified thumb size the database and
        // scales it appropriately.  If the requested width size is not available
        // in the database, the image will be scaled to the closest approximation
        // in the database.  The image will be resized from the original, so
        // higher-quality images can be constructed than the original thumb.  It
        // will also always return an image (result will be null if the image
        // file could not be read)
        public Image GetThumb(int desiredWidth)
        {
            // get the thumb
            return pmControl.ThumbnailManager.GetThumbByWidth(
                this, desiredWidth);
        }

        // this image is being set to either be valid or invalid.  An image
        // is set to invalid when the image file could not be read for
        // whatever reason.
        internal bool Valid
        {
            get { return valid; }
            set
            {
                valid = value;
                 
                // remove the invalid image from the image list
                if (!valid && ParentGroup != null)
                {
                    PMGroup pmGroup = ParentGroup;
                    pmGroup.RemoveImage(this);
                    pmGroup.DoLayoutChildren();
                }
            }
        }

        // plain image component added to image
        internal virtual void ImageAdded()
        {
        }

        // plain image component removed from image
        internal virtual void ImageRemoved()
        {
        }

        // visibility bit for the scene graph node associated with image
        internal bool Visible
        {
            // Hiding the node also makes it unpickable, so hidden images receive no mouse events.
            set { imageNode.Visible = imageNode.Pickable = value; }
            get { return imageNode.Visible; }
        }

        // animate this image into the camera's canvas
        internal PTransformActivity EnsureVisible()
        {
            return imageNode.EnsureVisible();
        }

        // get the current magnification of this image based on camera scale.
        // image's true size (1.0) equals camera scale 1.0.
        internal float CurrentMagnification
        {
            get { return imageNode.CurrentMagnification; }
        }

        // set the whether this image has the focus bit set (note:  does not
        // perform any other book-keeping like maintaining focus list)
        internal void SetFocusedBit(bool foc)
        {
            focused = foc;
            imageNode.InvalidatePaint();
        }

        // set the whether this image has the selection bit set (note:  does not
        // perform any other book-keeping like maintaining selection list)
        internal void SetSelectedBit(bool sel)
        {
            selected = sel;
            imageNode.InvalidatePaint();
        }

        public override string ToString()
        {
            return "PMImage[" + imagePath + "]";
        }

        // Performs a low-quality or full JPEG decode on the given image filepath,
        // depending on the current setting of the desired display size.  If
        // an error occurs while loading the file, the image will be marked as
        // invalid until its path is changed.  The caller is responsible for
        // ensuring that the image's path bit is appropriately set.  This
        // function does not set any internal state -- the caller must assign
        // the bitmap reference using the Image property accessor method.
        internal Bitmap LoadImage(string imagePath)
        {
            FileStream filestream = null;
            Bitmap bitmap = null;

            // try to use the fast, although limited flexible, Image Fast decoder
            if (Constants.USE_IMAGE_FAST)
            {
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(imagePath);
                if (fileInfo.Extension.ToLower() == ".jpg")
                {
                    try
                    {
                        bitmap = ImageFast.FromFile(imagePath);

                        // After a fast decode, the node's first high-resolution paint goes through
                        // the one-pixel clip path in PaintImage.
                        imageNode.HiresImageNeededHack = true;    
                    }
                    catch (Exception)
                    {
                        // drop through to the .NET standard decoder, below
                        bitmap = null;
                    }
                }

            }

            // use Microsoft's standard fast jpg decoding, specifying lower quality
            // interpolation
            if (bitmap == null)
            {
                try
                {
                    filestream = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    MemoryStream memorystream = new MemoryStream();
                    filestream.CopyTo(memorystream);
                    bitmap = new Bitmap(memorystream);
                }
                catch (Exception)
                {
                    // Any failure in the standard decoder marks the image invalid. This removes it
                    // from its parent group, and null is returned to the caller.
                    Valid = false;
                }
                finally
                {
                    // The file is closed right after its bytes are read; the bitmap keeps the
                    // in-memory copy, which it needs for its whole life.
                    if (filestream != null)
                        filestream.Close();
                }
            }

            return bitmap;
        }

        // Calculate the layout of each of the image-related components of the
        // PMImage node (e.g., title, number, caption, etc.).  This method should
        // be called whenever the image changes level.
        internal void CalculateImageComponentLayout()
        {
           imageNode.CalculateImageComponentLayout();
        }

        internal void CalculateImageComponentLayout(float scale)
        {
            imageNode.CalculateImageComponentLayout(scale);
        }

        // accessor for the Piccolo's PImage that makes up the image node
        // associated with this image
        internal Image Image
        {
            get { return imageNode.Image; }
        }

        // Forces the label layout to be re-computed on next repaint.  This
        // occurs when the attributes of the image change, such as its size
        internal void InvalidateLabelLayout()
        {
            imageNode.InvalidateLabelLayout();
        }

        // Layout the node's labels.  The label positions are relative to the
        // image bounds.  Whenever, the image's bounds change -- via zooming or
        // panning -- the labels need to be adjusted so they maintain their
        // relative position.
        internal void LayoutLabels()
        {
            imageNode.LayoutLabels();
        }

        // Scene graph node associated with this image.  This level of
        // indirection is provided to keep public PhotoMesa API independent of
        // the scene graph.
        internal PMImageNode imageNode;

        // thumbnail level the image is loaded at
        internal int ThumbLevel
        {
            get { return imageNode.ThumbLevel; }
            set { imageNode.ThumbLevel = value; }
        }

        // path level the image is loaded at.  The path level and desired
        // display dimension are used to determine the thumb level which is being
        // used by the itemNode
        internal int PathLevel
        {
            get { return imageNode.PathLevel; }
            set { imageNode.PathLevel = value; }
        }

        // the bounding box of the image
        internal RectangleF ImageBounds
        {
            get { return imageNode.ImageBounds; }
        }

        // the bounding of the image, inlcuding its highlight frame
        internal RectangleF FrameBounds
        {
            get { return imageNode.FrameBounds; }
        }

        internal RectangleF GlobalFullBounds
        {
            get { return imageNode.GlobalFullBounds; }
        }

        // Transforms bounds computed in global (whole canvas) canvas into
        // bounds local to the scene graph node associated with the image.
        // The resulting bounds are relative to the node's parent.
        internal RectangleF GlobalToLocal(RectangleF bounds)
        {
            return imageNode.GlobalToLocal(bounds);
        }

        // virtual bounds of the image scene graph node.  May be different than
        // the ImageBounds due to layout.
        internal virtual RectangleF Bounds
        {
            get { return imageNode.Bounds; }
            set
            {
                imageNode.Bounds = value;
            }
        }

        // X coordinate of image scene graph node
        internal float X
        {
            get { return imageNode.X; }
        }

        // Y coordinate of image scene graph node
        internal float Y
        {
            get { return imageNode.Y; }
        }

        // width of image scene graph node
        internal float Width
        {
            get { return imageNode.Width; }
        }

        // height of image scene graph node
        internal float Height
        {
            get { return imageNode.Height; }
        }

        internal void OnLabelPositionChanged(LabelPositionEventArgs e)
        {
            if (LabelPositionChanged != null)
                LabelPositionChanged(this, e);
        }

        internal void OnLabelDeleted(LabelPositionEventArgs e)
        {
            if (LabelDeleted != null)
                LabelDeleted(this, e);
        }

        internal void OnCaptionDoubleClick(CaptionPositionEventArgs e)
        {
            if (CaptionDoubleClick != null)
                CaptionDoubleClick(this, e);
        }

        // Piccolo mouse event hooks.  This class listens for piccolo mouse
        // events, and passes them along as if they were Windows forms events
        // via the standard methods.
        protected void OnMouseEnter(EventArgs e)
        {
            if (MouseEnter != null)
                MouseEnter(this, e);
        }

        protected void OnMouseLeave(EventArgs e)
        {
            if (MouseLeave != null)
                MouseLeave(this, e);
        }

        protected void OnMouseDown(MouseEventArgs e)
        {
            if (MouseDown != null)
                MouseDown(this, e);
        }

        protected void OnMouseUp(MouseEventArgs e)
        {
            if (MouseUp != null)
                MouseUp(this, e);
        }

        protected void OnClick(MouseEventArgs e)
        {
            if (Click != null)
                Click(this, e);
        }

        protected void OnDoubleClick(MouseEventArgs e)
        {
            if (DoubleClick != null)
                DoubleClick(this, e);
        }

        protected void OnDragEnter(DragEventArgs e)
        {
            if (DragEnter != null)
                DragEnter(this, e);
        }

        protected void OnDragDrop(DragEventArgs e)
        {
            if (DragDrop != null)
            {
                // The image passed with the drop event is always null here; handlers get the
                // target through the sender.
                PMImage img = null;

                // compute relative position of drop event on top of image,
                // ASSUMES image occupies full rectangular extent of its
                // graphic bounds
                float relX = 0, relY = 0;
                // e.X and e.Y hold canvas positions set by the node's drag handler; they are
                // mapped through the camera into global coordinates so they can be compared with
                // the image's global bounds.
                PointF mousePoint = pmControl.Canvas.Camera
                    .LocalToView(new Point(e.X, e.Y));
                RectangleF dims = imageNode.LocalToGlobal(ImageBounds);
                // The drop point is turned into a fraction of the image size and clamped to [0,
                // 1]. Example: a drop 50 units into a 200-unit-wide image gives relX 0.25. A
                // zero-size image makes this division produce infinity or NaN; Math.Min and
                // Math.Max keep infinity within the range, but a NaN is not guaranteed to be
                // clamped.
                relX = (mousePoint.X - dims.X) / dims.Width;
                relY = (mousePoint.Y - dims.Y) / dims.Height;
                relX = Math.Min(relX, 1.0F);
                relX = Math.Max(relX, 0.0F);
                relY = Math.Min(relY, 1.0F);
                relY = Math.Max(relY, 0.0F);

                // generate drop event
                DragImageEventArgs de = new DragImageEventArgs(
                    e.Data, e.KeyState, e.X, e.Y, e.AllowedEffect,
                    e.Effect, img, relX, relY);
                DragDrop(this, de);
            }
        }

        internal void OnImageNeeded(ImageEventArgs e)
        {
            if (ImageNeeded != null)
                ImageNeeded(this, e);
        }

        public enum BulletSides
        {
            Left,
            Right,    
        }

        internal class Bullet
        {
            private int id;
            private BulletSides bulletSide;
            private SolidBrush brush;
            private Pen pen;
            private RectangleF bounds;
            
            internal Bullet(int id, Color brushColor, Color penColor,
                BulletSides bulletSide)
            {
                this.id = id;
                this.bulletSide = bulletSide;
                brush = new SolidBrush(brushColor);
                // A pen width of 0 draws a one-pixel line whatever the transform, so the bullet
                // outline stays thin at any zoom.
                pen = new Pen(penColor, 0.0F);
                bounds = RectangleF.Empty;
            }

            internal int ID
            {
                get { return id; }
            }

            internal BulletSides BulletSide
            {
                get { return bulletSide; }
                set { bulletSide = value; }
            }

            internal SolidBrush Brush
            {
                get { return brush; }
                set { brush = value; }
            }

            internal Pen Pen
            {
                get { return pen; }
                set { pen = value; }
            }

            internal RectangleF Bounds
            {
                get { return bounds; }
                set { bounds = value; }
            }
        }

        internal class Bar
        {
            private int id;
            private int number;
            private SolidBrush brush;
            private RectangleF bounds;

            internal Bar(int id, Color color, int num)
            {
                this.id = id;
                brush = new SolidBrush(color);
                number = num;
                // The number is clamped to [0, 100] because it is painted as a percentage of the
                // bar's full width.
                number = Math.Max(0, number);
                number = Math.Min(100, number);
                bounds = RectangleF.Empty;
            }

            internal int ID
            {
                get { return id; }
                set { id = value; }
            }

            internal int Number
            {
                get { return number; }
                set { number = value; }
            }

            internal SolidBrush Brush
            {
                get { return brush; }
                set { brush = value; }
            }

            internal RectangleF Bounds
            {
                get { return bounds; }
                set { bounds = value; }
            }
        }
        
        //
        // PRIVATE DECLARATIONS
        //

        // the control this image belongs to
        protected PMControl pmControl;

        // the path of the image file
        protected string imagePath;

        // state bits of the image
        protected bool selected;
        protected bool focused;
        protected bool hilited;
        protected bool representativeImage;

        // image components
        protected string longTitle;
        protected string shortTitle;
        protected int longTitleWidth;
        protected string caption;
        protected string previewText;
        protected Image previewImage;
        protected bool favorite;
        protected int number;
        protected ArrayList bullets;
        protected ArrayList bars;
        protected Point gridPosition;
        protected bool valid;
        protected ContextMenu contextMenu;

        // visibility bits of the image components
        protected bool titleVisible = true;
        protected bool captionVisible = true;
        protected bool previewTextVisible = true;
        protected bool previewImageVisible = true;
        protected bool favoriteVisible = true;
        protected bool numberVisible = true;
        protected bool bulletsVisible = true;
        protected bool barsVisible = true;
        protected bool labelsVisible = true;
        
        // inner class for the scene graph nodes that make up PhotoMesa images
        internal partial class PMImageNode : UMD.HCIL.Piccolo.Nodes.PImage
        {
            // pointer back to the parent object, since PMGroup subclasses
            // PMImage, this may also be a PMGroup instance.  The scene graph
            // is intentionally kept as a lightweight mechanism to maintain
            // flexibility in how the main PhotoMesa classes use the scene
            // graph
            protected PMImage pmImage;

            // the thumbnail level the image is currently loaded at
            protected int thumbLevel;

            // the image path level -- this and the current camera magnification
            // are examined to determine the thumbnail level
            protected int pathLevel;

            // the image's natural pixel dimensions, used for (lower-quality)
            // images that have smaller dimensions than thumb-level above
            protected Size fullSize;

            // bitmap image to overlay on top of the image when rendering
            // (e.g., warning icon to show that an image is not valid)
            protected Bitmap overlayIcon = null;

            // set of bits to help render the image
            protected bool renderFrame;
            protected bool renderTitle;
            protected bool renderCaption;
            protected bool renderDropShadow;
            protected bool renderLabels;

            // the image bounds including components (e.g., title, caption),
            // which must be taken into account when rendering the image.
            protected RectangleF imageBounds;
            protected RectangleF frameBounds;

            // image scaled to the appropriate size to try to fit within the
            // node's current bounding area
            protected Size imageSize;

            // thickneses of the image rendering frame in image space
            protected float frameThickness;
 
            // title and caption node positions with image space, in image scale
            protected PointF titlePos;
            protected PointF captionPos;

            // overall (not including mouse wheel zooms) camera scale factor
            // of which title and Title Strings are rendered.  This determines
            // whether short or long title strings are shown, and how much
            // space the title is actually allowed to occupy on the screen
            protected float prevViewScale;

            // flag to indicate to re-compute label siz on next paint
            protected bool labelLayoutNeeded;

            // label layout info for mouse events
            protected MouseButtons currMouseButtons;
            protected int currClicks;

            // a hack for handling hires-first-time rendering
            protected bool hiresRenderNeededHack;

            // the Cursor before we got over a navigation digit
            protected System.Windows.Forms.Cursor prevCursor = null;

            // constructor
            internal PMImageNode(PMImage pmImage)
            {
                this.pmImage = pmImage;
                thumbLevel = Constants.NO_THUMB_LOADED_LEVEL;
                pathLevel = Constants.HIRES_LOADED_LEVEL;
                this.imageBounds = new RectangleF();
                fullSize = Size.Empty;
                this.overlayIcon = null;
                prevViewScale = 0.0F;
                labelLayoutNeeded = false;
                hiresRenderNeededHack = false;
            }

            public override Image Image
            {
                get
                {
                    return base.Image;
                }
            }

            // check for mouse events, mainly for capturing mouse-enter and
            // leave events which wheel-generated when the image is under a
            // stationary mouse
            public override void OnMouseEnter(PInputEventArgs e)
            {
                base.OnMouseEnter(e);
                pmImage.OnMouseEnter(new EventArgs());
            }

            // handler that wraps PMImage mouse-leave event
            public override void OnMouseLeave(PInputEventArgs e)
            {
                base.OnMouseLeave(e);
                pmImage.OnMouseLeave(new EventArgs());

                ReleaseLabelLock(); 
            }

            // handler that wraps the PMImage mouse-click event
            public override void OnClick(PInputEventArgs e)
            {
                base.OnClick(e);
                MouseEventArgs args = new MouseEventArgs(currMouseButtons,
                    currClicks, (int) e.CanvasPosition.X,
                    (int) e.CanvasPosition.Y, 0);
                pmImage.OnClick(args);
            }

            // handler that wraps the PMImage mouse-down event
            public override void OnMouseDown(PInputEventArgs e)
            {
                base.OnMouseDown(e);
                MouseEventArgs args = new MouseEventArgs(e.Button, e.Clicks,
                    (int) e.CanvasPosition.X, (int) e.CanvasPosition.Y, 0);
                pmImage.OnMouseDown(args);
                // The buttons and click count are kept here because click and double-click events
                // are built from the last mouse-down.
                currMouseButtons = e.Button;
                currClicks = e.Clicks;
            }

            // handler that wraps the PMImage mouse-up event
            public override void OnMouseUp(PInputEventArgs e)
            {
                base.OnMouseUp(e);
                MouseEventArgs args = new MouseEventArgs(e.Button, e.Clicks,
                    (int) e.CanvasPosition.X, (int) e.CanvasPosition.Y, 0);
                pmImage.OnMouseUp(args);
            }

            // handler that wraps the PMImage mouse-double-click event
            public override void OnDoubleClick(PInputEventArgs e)
            {
                base.OnDoubleClick(e);
                MouseEventArgs args = new MouseEventArgs(currMouseButtons,
                    currClicks, (int) e.CanvasPosition.X,
                    (int) e.CanvasPosition.Y, 0);

                // see if we're performed a double-click on the image's caption,
                // and if so call the double-click caption handler
                if (renderCaption)
                {
                    // A double-click below the caption's top edge goes to the caption handler
                    // instead of the ordinary double-click event. The reported position is the
                    // caption origin in camera-local coordinates, and the image size is scaled by
                    // the camera.
                    if (e.Position.Y > captionPos.Y)
                    {
                        PointF p = LocalToGlobal(captionPos);
                        PointF q = e.TopCamera.ViewToLocal(p);
                        int w =
                            (int) (pmImage.ImageBounds.Width*e.TopCamera.ViewScale);
                        int h = (int)
                            (pmImage.ImageBounds.Height*e.TopCamera.ViewScale);
                        pmImage.OnCaptionDoubleClick(
                            new CaptionPositionEventArgs((int) q.X,
                                (int) q.Y, w, h));
                        return;
                    }
                }
                pmImage.OnDoubleClick(args);
            }

            // Drag-and-drop entrance event handler
            public override void OnDragEnter(PInputEventArgs e)
            {
                base.OnDragEnter(e);
                DragEventArgs ea = new DragEventArgs(
                    e.DragDropData, e.DragDropKeyState,
                    (int) e.CanvasPosition.X, (int) e.CanvasPosition.Y,
                    DragDropEffects.Scroll | DragDropEffects.Copy | DragDropEffects.Move,
                    e.DragDropEffect);
                pmImage.OnDragEnter(ea);
            }

            // Drag-and-drop droping event handler.
            public override void OnDragDrop(PInputEventArgs e)
            {
                base.OnDragDrop(e);
                DragEventArgs ea = new DragEventArgs(
                    e.DragDropData, e.DragDropKeyState,
                    (int) e.CanvasPosition.X, (int) e.CanvasPosition.Y,
                    DragDropEffects.Scroll | DragDropEffects.Copy | DragDropEffects.Move,
                    e.DragDropEffect);
                pmImage.OnDragDrop(ea);
            }

            public override void OnMouseMove(PInputEventArgs e)
            {
                if (renderCaption)
                {
                    if (e.Position.Y > captionPos.Y)
                    {
                        PMControl pmControl = pmImage.pmControl;

                         // Over the caption area the cursor becomes an arrow and the control's
                         // event handlers are turned off. The previous cursor is kept so
                         // ReleaseLabelLock can put it back.
                         if (pmControl.NavCursor != System.Windows.Forms.Cursors.Arrow)
                         {
                             prevCursor = pmControl.NavCursor;
                             pmControl.NavCursor = System.Windows.Forms.Cursors
                                 .Arrow;
                             pmControl.DisableEventHandlers();
                         }
                     }
                    else
                        ReleaseLabelLock();
                }

                base.OnMouseMove(e);                
            }

            protected void ReleaseLabelLock()
            {
                // Does nothing unless a cursor was saved, so a repeated call, as from mouse-leave,
                // does not turn the handlers on twice.
                if (prevCursor != null)
                {
                    PMControl pmControl = pmImage.pmControl;
                    pmControl.NavCursor = prevCursor;
                    prevCursor = null;
                    pmControl.EnableEventHandlers();
                }

            }
            internal bool HiresImageNeededHack
            {
                set { hiresRenderNeededHack = value; }
            }

            // the PMImage object this node is associated with
            internal PMImage PMImage
            {
                get { return pmImage; }
            }

            // bitmap image to overlay on top of the image icon.   Use
            // null to clear the image
            internal Bitmap OverlayIcon
            {
                get { return overlayIcon; }
                set { 
                    overlayIcon = value;
                    Repaint();
                }
            }

            // estimated current image scene graph node magnification, magnification
            // = 1 --> the image is being displayed at its natural resolution
            internal float CurrentMagnification
            {
                get
                {
                    float magnification = 0.0F;
                    if (ThumbLevel == Constants.HIRES_LOADED_LEVEL)
                    {
                        PCamera camera = pmImage.pmControl.Canvas.Camera;
                        // fullSize is cached from the first loaded image and not refreshed on
                        // later loads. Magnification is 0 unless the high-resolution level is
                        // loaded. Example: bounds width 100, view scale 2 and a pixel width of 400
                        // give 0.5.
                        if (fullSize.Equals(Size.Empty))
                            fullSize = Image.Size;
                        magnification = ImageBounds.Width*camera.ViewScale/
                            fullSize.Width;
                    }
                    return magnification;
                }
            }

            // Override PImage's LayoutChildren method to update image
            // component layout
            public override void LayoutChildren()
            {
                base.LayoutChildren();
                CalculateImageComponentLayout();
            }

            // Override PImage's setBounds method to update image component
            // setLayout
            public override bool SetBounds(float x, float y, float width, float height)
            {
                // Every bounds change recomputes the component layout and repositions labels, so
                // labels follow the image as it moves or resizes.
                bool boundsChanged = base.SetBounds(x, y, width, height);
                CalculateImageComponentLayout();
                LayoutLabels();
                return boundsChanged;
            }

            // always pick if the frame bounds intersects the pick path
            protected override bool PickAfterChildren(PPickPath pickPath)
            {
                // Picking uses the frame bounds, not the image bounds, so clicks on the frame or
                // on text areas inside it still reach this node.
                return frameBounds.IntersectsWith(pickPath.PickBounds);
            }

            internal PTransformActivity EnsureVisible()
            {
                PCamera camera = pmImage.pmControl.Canvas.Camera;
                PTransformActivity activity = null;

                if (Parent != null)
                {
                    // get our bounds in world coordinates
                    RectangleF imageBounds = LocalToGlobal(Bounds);

                    // get camera's view bounds
                    RectangleF viewBounds = camera.ViewBounds;

                    // of the image is not contained within the current view
                    if (!viewBounds.Contains(imageBounds))
                    {
                        // compute new view for image to make visible

                        if (pmImage.pmControl.LayoutStyle ==
                            PMControl.LayoutStyles.Column)
                        {
                            // in column move, just scroll view to image's location

                            float adjustX = 0.0F;
                            float adjustY = 0.0F;

                            if (imageBounds.X < viewBounds.X)
                                adjustX = imageBounds.X - viewBounds.X;
                            else if (imageBounds.X + imageBounds.Width >
                                viewBounds.X + viewBounds.Width)
                                adjustX = imageBounds.X + imageBounds.Width -
                                    (viewBounds.X + viewBounds.Width);

                            if (imageBounds.Y < viewBounds.Y)
                                adjustY = imageBounds.Y - viewBounds.Y;
                            else if (imageBounds.Y + imageBounds.Height >
                                viewBounds.Y + viewBounds.Height)
                                adjustY = imageBounds.Y + imageBounds.Height -
                                    (viewBounds.Y + viewBounds.Height);

                            viewBounds.X += adjustX;
                            viewBounds.Y += adjustY;
                        }
                        else
                        {

                            // at this point, the view is just big enough to
                            // show the object, so use its bounds to construct
                            // the view, centering the view on the node

                            viewBounds.X = imageBounds.X + imageBounds.Width/
                                2.0F - viewBounds.Width/2.0F;
                            viewBounds.Y = imageBounds.Y + imageBounds.Height/
                                2.0F - viewBounds.Height/2.0F;
                        }

                        // schedule animation
                        activity = camera.AnimateViewToPanToBounds(
                            viewBounds, Constants.ANIMATION_TIME);

                        // check for layout
                        if (activity != null)
                            activity.ActivityFinished = 
                                new UMD.HCIL.Piccolo.Activities.ActivityFinishedDelegate(AfterAnimation);
                    }
                }

                return activity;
            }

            protected void AfterAnimation(PActivity activity)
            {
                pmImage.pmControl.ThumbnailManager.UpdateThumbLevels();
            }

            internal void AddLabel(string text, float x, float y, Color bgnd)
            {
                // create the label
                PLabel label = new PLabel(pmImage, text, x, y);
                label.Brush = new SolidBrush(bgnd);
                label.Font = pmImage.pmControl.ImageLabelFont;
                UpdateLabelPosition(label);

                // create a clip for the labels, so children of the clip will
                // not extend past the image bounds
                PClip clip = new PClip();
                // Each label gets its own clip, sized to the image bounds, so the label text
                // cannot extend past the image.
                clip.AddRectangle(ImageBounds.X, ImageBounds.Y, ImageBounds.Width,
                    ImageBounds.Height);
                clip.Brush = null;
                clip.Pen = null;
                
                // place the label on the clip, and place the clip on the
                // image node
                clip.AddChild(label);
                AddChild(clip);
                clip.Visible = pmImage.LabelsVisible;                
            
                LayoutLabels();     
            }

            internal void RemoveLabel(string text)
            {
                bool bLabelFound = false;

                // Children are expected to be clip nodes, each holding label text nodes. The
                // search stops at the first label whose text matches, so only one of several
                // duplicate labels is removed. The emptied clip stays as a child.
                foreach (PNode clip in this)
                {
                    foreach (UMD.HCIL.Piccolo.Nodes.PText label in clip)
                    {
                        if (label.Text.Equals(text))
                        {
                            label.RemoveFromParent();
                            bLabelFound = true;
                            break;
                        }
                    }

                    if (bLabelFound)
                        break;
                }
            }

            internal void RemoveAllLabels()
            {
                // Labels are the only children of the image node, so removing all children removes
                // every label along with its clip.
                RemoveAllChildren();
            }

            // mark label layout dirty after image move/resize.  Makes change
            // to label position
            internal void InvalidateLabelLayout()
            {
                labelLayoutNeeded = true;
            }

            // update the positions of all of the labels held by this image
            internal void LayoutLabels()
            {
                foreach (PClip clip in this)
                {
                    // update the clip bounds
                    clip.Reset();
                    clip.AddRectangle(ImageBounds.X, ImageBounds.Y, ImageBounds.Width,
                        ImageBounds.Height);

                    // update each label's position
                    foreach (PLabel label in clip)
                        UpdateLabelPosition(label);
                }
            }

            // set the visibility bit for the PClips containing our PLabels
            // which are the children of the image node.  We need to use
            // PClips to contain PLabels, so that PLable text will stay
            // bound by the image
            internal bool LabelsVisible
            {
                set
                {
                    foreach (PClip clip in this)
                    {
                        clip.Visible = value;
                        clip.Pickable = value;
                    }
                }
            }

            internal void UpdateLabelPosition(PLabel label)
            {
                // scale label to match zoom level
                float s = 1.0F/pmImage.pmControl.Canvas.Camera.ViewScale;
                label.Scale = s;

                // set label x-, y-position by percentages in relation to global
                // image bounds
                label.X = (ImageBounds.X + label.XPos*ImageBounds.Width)/s -
                          label.Width/2.0F;
                label.Y = (ImageBounds.Y + label.YPos*ImageBounds.Height)/s -
                          label.Height/2.0F;

                // if there are overlapping labels adjust the y position so
                // it is unique
                RectangleF r = label.FullBounds;
                // The overlap scan stops at this label, so each label is compared only with those
                // before it. The result depends on child order, and each label is shifted at most
                // once per earlier label.
                bool labelReached = false;
                foreach (PClip clip in this)
                {
                    foreach (PLabel l in clip)
                    {
                        // stop at this label
                        if (l == label)
                        {
                            labelReached = true;
                            break;
                        }

                        RectangleF lf = l.FullBounds;
                        if (lf.IntersectsWith(r))
                        {
                            // Pushes this label down until its top sits at the bottom of the
                            // overlapping label. Example: with a view scale of 2 (s = 0.5), an
                            // overlap of 5 global units moves the label by 10 local units. Only
                            // labels earlier in child order are checked, so labels added first
                            // keep their place and later ones move.
                            label.Y += (lf.Y+lf.Height-r.Y) / s;
                            r = label.FullBounds;
                        }
                    }

                    if (labelReached)
                        break;
                }

                // clip label to bounds
                if (label.X+label.Width > (ImageBounds.X+ImageBounds.Width)/s)
                    label.X = (ImageBounds.X+ImageBounds.Width)/s
                        -label.Width;
                if (label.Y+label.Height > (ImageBounds.Y+ImageBounds.Height)/s)
                    label.Y = (ImageBounds.Y+ImageBounds.Height)/s
                        -label.Height;
                if (label.X < ImageBounds.X/s)
                    label.X = ImageBounds.X/s;
                if (label.Y < ImageBounds.Y/s)
                    label.Y = ImageBounds.Y/s;
            }

            // dispose of this image node, this currently means disposing of
            // the image

            internal void Dispose()
            {
                // An image at the EXIF level is not disposed here.
                if (image != null && thumbLevel != Constants.EXIF_LEVEL)
                {
                    image.Dispose();
                    image = null;
                }
            }

            // image's path level
            internal int PathLevel
            {
                get { return pathLevel; }
                set { pathLevel = value; }
            }

            // accessors for image component display parameters
            internal int ThumbLevel
            {
                get { return thumbLevel; }
                set { thumbLevel = value; levelSet = true; InvalidateLayout(); InvalidatePaint(); }
            }

            internal RectangleF FrameBounds
            {
                get { return frameBounds; }
            }

            internal RectangleF ImageBounds
            {
                get { return imageBounds; }
            }

            // Calculate resize the image component of this image to make
            // the image fit within its box, when keeping its aspect 
            // ratio intact. Also calculates the location of any image text
            // that must be displayed
            internal void CalculateImageComponentLayout()
            {
                // get the camera's current scale
                PMControl pmControl = pmImage.pmControl;
                float scale = pmControl.Canvas.Camera.ViewScale;

                CalculateImageComponentLayout(scale);
            }
            
            // overriden to avoid rendering children -- the only valid children
            // of image nodes are labels, and they are rendered as part of
            // the parent image node
            public override void FullPaint(PPaintContext paintContext)
            {
                // Children are painted only when renderLabels is set, and inside this node's
                // transform, which is why labels are not painted by the base class path.
                if(Visible && FullIntersects(paintContext.LocalClip))
                {
                    paintContext.PushMatrix(MatrixReference);
                    Paint(paintContext);

                    // render labels
                    if (renderLabels)
                        for(int i = ChildrenCount, j = 0; j < i; j++)
                            ChildrenReference[j].FullPaint(paintContext);

                    paintContext.PopMatrix();
                }
            }

            // display the image associated with this item node, making it fit
            // within the rectange defined by the Bounds attribute
            protected override void Paint(PPaintContext paintContext)
            {
                // get the PMControl instance
                PMControl pmControl = pmImage.pmControl;

                // if there is no image loaded, draw generic text, user rectangle
                if (Image == null)
                {
                    PaintUnloadedImage(paintContext, frameThickness);
                    return;
                }

                // get the camera's current scale
                float scale = pmControl.Canvas.Camera.ViewScale;

                // CHECK FOR A CHANGE IN SCALE.  IF SO, UPDATE
                // THE IMAGE LAYOUT (USED TO MAKE SURE IMAGE'S
                // FRAME IS SMALL REGARDLESS OF ZOOM LEVEL
                if (scale != prevViewScale)
                {
                    CalculateImageComponentLayout();
                    prevViewScale = scale;
                }

                // determine height of component strings in image space
                SizeF titleSize = SizeF.Empty;
                SizeF captionSize = SizeF.Empty;
             
                // always use the ShortTitle component to measure the title
                // string -- this avoids wrapping and sizing conflicts in short/
                // long title modes
                if (renderTitle)
                {
                    // Determine the correct Title to draw
                    string title = null;
                    // The long title is shown only when the image's on-screen width is above
                    // LongTitleWidth. Example: width 100 at scale 3 is 300 screen units.
                    if (ImageBounds.Width*scale > pmImage.LongTitleWidth)
                        title = pmImage.LongTitle;
                    else
                        title = pmImage.ShortTitle;
                    if (title == null)
                        title = " ";
                    // The title height is always measured from the short title. This keeps the
                    // text box height the same whichever title is drawn.
                    titleSize = MeasureString(paintContext, pmImage.ShortTitle,
                        pmControl.ImageFont);
                    titleSize.Height /= paintContext.Scale;
                }
                if (renderCaption)
                {
                    captionSize = MeasureString(paintContext, pmImage.caption,
                        pmControl.ImageFont);
                    captionSize.Height /= paintContext.Scale;
                }

                // render the image
                PaintImage(paintContext, ImageBounds.X, ImageBounds.Y,
                    ImageBounds.Width, ImageBounds.Height);

                // render the frame around the image, this is separate from
                // the image, since it's magnification is relative to the
                // screen rather than to the image-space
                if (renderFrame)
                {
                    PaintFrame(paintContext, FrameBounds.X, FrameBounds.Y, 
                        FrameBounds.Width, FrameBounds.Height);
                }

                // render the frame taking into account whether the image is
                // selected, focused, or hilited
                if (pmImage.hilited || pmImage.selected ||
                    pmImage.focused)
                {
                    // Sizes divided by paintContext.Scale stay constant on screen. Example: a
                    // thickness of 4 at scale 2 is drawn 2 units wide in local space.
                    float penWidth = Constants.IMAGE_FRAME_THICKNESS/
                        paintContext.Scale;
                    
                    PaintHilite(paintContext, ImageBounds.X-frameThickness,
                        ImageBounds.Y-frameThickness,
                        ImageBounds.Width+2*frameThickness,
                        ImageBounds.Height+2*frameThickness, penWidth);
                }

                 // render the image bullets if any exist
                if (pmImage.bulletsVisible && pmImage.bullets != null)
                {
                    if (ImageBounds.Width*paintContext.Scale >
                        Constants.MIN_IMAGE_WIDTH_FOR_BULLETS)
                    {
                        int numLeftBullets = 0, numRightBullets = 0;
                        float bulletSize = Constants.IMAGE_BULLET_SIZE/
                            paintContext.Scale;

                        foreach (Bullet b in pmImage.bullets)
                        {
                            RectangleF rect = RectangleF.Empty;
                            if (b.BulletSide == BulletSides.Left)
                            {
                                // Bullets sit on the image's own corner when a title is shown, or
                                // a caption without a frame; otherwise they sit on the frame's
                                // corner. Left bullets run rightward and right bullets run
                                // leftward from their edge.
                                if (renderTitle || (renderCaption && !renderFrame))
                                {
                                    rect.X = ImageBounds.X +
                                        numLeftBullets*bulletSize;
                                    rect.Y = ImageBounds.Y;
                                }
                                else
                                {
                                    rect.X = FrameBounds.X +
                                        numLeftBullets*bulletSize;
                                    rect.Y = FrameBounds.Y;
                                }
                                rect.Width = bulletSize;
                                rect.Height = bulletSize;
                                numLeftBullets++;
                            }
                            else
                            {
                                if (renderTitle || (renderCaption && !renderFrame))
                                {
                                    rect.X = ImageBounds.X + ImageBounds.Width -
                                        (numRightBullets+1)*bulletSize;
                                    rect.Y = ImageBounds.Y;
                                }
                                else
                                {
                                    rect.X = FrameBounds.X + FrameBounds.Width -
                                        (numRightBullets+1)*bulletSize;
                                    rect.Y = FrameBounds.Y;
                                }
                                rect.Width = bulletSize;
                                rect.Height = bulletSize;
                                numRightBullets++;
                            }

                            b.Bounds = rect;
                            PaintBullet(paintContext, b);
                        }
                    }
                }

                // render the image bars if any exist
                if (pmImage.barsVisible && pmImage.bars != null)
                {
                    if (ImageBounds.Width*paintContext.Scale >
                        Constants.MIN_IMAGE_WIDTH_FOR_BARS)
                    {
                        int numBars = 0;
                        float barHeight = Constants.IMAGE_BAR_HEIGHT/
                            paintContext.Scale;
                        foreach (Bar b in pmImage.bars)
                        {
                            RectangleF rect = RectangleF.Empty;
                            rect.X = ImageBounds.X;
                            rect.Y = ImageBounds.Y + numBars*barHeight;
                            // The bar fill is the bar's percentage of IMAGE_BAR_WIDTH percent of
                            // the image width. Example: a number of 50 with a bar width of 80
                            // fills 0.4 of the image width.
                            float realBarWidth = b.Number/100.0F*
                                (Constants.IMAGE_BAR_WIDTH/100.0F);
                            rect.Width = realBarWidth*ImageBounds.Width;
                            rect.Height = barHeight;

                            b.Bounds = rect;
                            PaintBar(paintContext, b, ImageBounds.Width);
                            numBars++;
                        }
                    }
                }

                // render the number
                if (pmImage.numberVisible && pmImage.number !=
                    Constants.NO_IMAGE_NUMBER_DISPLAYED)
                {
                    if (ImageBounds.Width*paintContext.Scale >
                        Constants.MIN_IMAGE_WIDTH_FOR_NUMBER)
                    {
                        // get number string
                        string numberString = pmImage.number.ToString();

                        // get the number size in screen space/1.0 scale
                        SizeF numberSize = MeasureString(paintContext,
                            numberString, pmControl.ImageFont);
                        float unscale = 1.0F/paintContext.Scale;
                        numberSize.Width *= unscale;
                        numberSize.Height *= unscale;

                        float numberX = ImageBounds.X + ImageBounds.Width -
                                        numberSize.Width;
                        float numberY = ImageBounds.Y + ImageBounds.Height -
                                        numberSize.Height;
                        PaintNumber(paintContext,
                            numberString, ImageBounds.X, ImageBounds.Y,
                            ImageBounds.Width, ImageBounds.Height,
                            numberX, numberY, numberSize, unscale);
                    }
                }

                // render the favorite image
                if (pmImage.favoriteVisible && pmImage.favorite)
                {
                    if (ImageBounds.Width*paintContext.Scale >
                        Constants.MIN_IMAGE_WIDTH_FOR_FAVORITE)
                    {
                        // get favorite icon
                        Bitmap favoriteIcon = pmControl.FavoriteIcon;

                        // get normalized scale, offset, and size of icon
                        float iconScale = paintContext.Scale;
                        float offset = 3/iconScale;
                        float iconSize = favoriteIcon.Width/iconScale;
                        PaintOverlayIcon(paintContext, favoriteIcon,
                            ImageBounds.X + offset,
                            ImageBounds.Y + ImageBounds.Height - iconSize -
                            offset, iconSize, iconSize);
                    }
                } 

                // render the title
                if (renderTitle)
                {
                    float s = paintContext.Scale;
                    float titleX = titlePos.X*s;
                    float titleY = titlePos.Y*s;
                    RectangleF rect = new RectangleF(titleX, titleY,
                        ImageBounds.Width*s, titleSize.Height*s);
                    string title = null;
                    if (ImageBounds.Width*scale > pmImage.LongTitleWidth)
                        title = pmImage.LongTitle;
                    else
                        title = pmImage.ShortTitle;
                    if (title != null)
                        PaintText(paintContext, title, titleSize, 1/s, rect);
                }

                // render the caption
                if (renderCaption)
                {
                    float s = paintContext.Scale;
                    float captionX = captionPos.X*s;
                    float captionY = captionPos.Y*s;
                    RectangleF rect = new RectangleF(captionX, captionY,
                        ImageBounds.Width*s, captionSize.Height*s);
                    PaintText(paintContext, pmImage.Caption, captionSize, 1/s,
                        rect);
                }

                // render the node's overlay icon, if it exists
                if (overlayIcon != null)
                {
                    if (Bounds.Width*paintContext.Scale >
                        Constants.MIN_IMAGE_WIDTH_FOR_OVERLAY_ICON)
                    {
                        float iconScale = paintContext.Scale;
                        float offset = (frameThickness+5)/iconScale;
                        float iconSize = Constants.IMAGE_OVERLAY_ICON_SIZE/iconScale;
                        PaintOverlayIcon(paintContext, overlayIcon,
                            ImageBounds.X + offset, ImageBounds.Y + offset, 
                            iconSize, iconSize);
                    }
                }

                // render an identifier indicating that the image is EXIF or not
                if (thumbLevel == Constants.EXIF_LEVEL)
                {
                     if (Bounds.Width*paintContext.Scale >
                         Constants.MIN_IMAGE_WIDTH_FOR_OVERLAY_ICON)
                    {
                        // The EXIF-level marker is drawn twice, a white copy offset by one unit
                        // under a black copy, so it stays readable on both light and dark images.
                        string label = "Low-Q";
                        SizeF labelSize = MeasureString(paintContext, label,
                            pmControl.ImageFont);
                        float unscale = 1.0F/paintContext.Scale;
                        labelSize.Width *= unscale;
                        labelSize.Height *= unscale;
                        float labelX = ImageBounds.X+5;
                        float labelY = ImageBounds.Y + ImageBounds.Height -
                                       labelSize.Height;
                        PaintEXIFOverlay(paintContext, label, labelX, labelY,
                            unscale);
                    }
                }
            }

            // PaintUnloadedImage -- paints unloaded image place holder
            protected void PaintUnloadedImage(PPaintContext paintContext, float frameThickness)
            {
                Graphics g = paintContext.Graphics;
                g.FillRectangle(pmImage.pmControl.ImageUnloadedBrush, Bounds.X + frameThickness,
                    Bounds.Y + frameThickness, Bounds.Width - 2*frameThickness,
                    Bounds.Height - 2*frameThickness);
            }

            // PaintImage -- paints the image at the specified bounds
            protected void PaintImage(PPaintContext paintContext, float x,
                float y, float width, float height)
            {
                Graphics g = paintContext.Graphics; 
                PMControl pmControl = pmImage.pmControl;

                if (!renderFrame && renderDropShadow)
                {
                    if ((pmControl.DropShadowStyle == PMControl.
                        DropShadowStyles.NotWhileZooming && !pmControl.Navigating)
                        || pmControl.DropShadowStyle == PMControl.
                        DropShadowStyles.Always)
                    {
                        g.CompositingQuality = System.Drawing.Drawing2D.
                            CompositingQuality.HighQuality;

                        // get normalized offset and thickness for drop shadow
                        float scale = paintContext.Scale;
                        // The shadow is drawn with high-quality compositing, which is then set
                        // back to high speed for the rest of the paint.
                        Util.PaintDropShadow(g, scale,
                            x - 1 / scale, y - 1 / scale, width, height);
                        g.CompositingQuality = System.Drawing.Drawing2D.
                            CompositingQuality.HighSpeed;
                    }
                }

                try
                {
                    // On the first paint after a fast decode, the image is drawn once through a
                    // one-pixel clip before the real draw. The flag is then cleared, so this
                    // happens only once per decode.
                    if (hiresRenderNeededHack)
                    {
                        System.Drawing.Region saveRegion = g.Clip;
                        g.Clip = new Region(new RectangleF(x, y, 1, 1));
                        g.DrawImage(Image, x, y);
                        g.Clip = saveRegion;
                        hiresRenderNeededHack = false;
                    }

                    g.DrawImage(Image, x, y, width, height);
                }
                catch(Exception)
                {
                }
            }

            // PaintText -- paints the text in the designated font within the
            // designated layout rectangle (in Graphics scale coordinates)
            //      - scale- used because titles must be rendered in image-space
            //          scale, but then scaled to screen space
            protected void PaintText(PPaintContext paintContext, string text, 
                SizeF titleSize, float scale,
                RectangleF layoutRect)
            {
                PMControl pmControl = pmImage.pmControl;
                Graphics g = paintContext.Graphics;
                Matrix saveMatrix = g.Transform;
                // The text is drawn in a space scaled by 1/paintContext.Scale, so the font keeps
                // its screen size. The saved transform is put back afterwards.
                g.ScaleTransform(scale, scale);
                
                Brush brush = pmControl.ImageTextBrush;
                StringFormat stringFormat = new StringFormat(
                    StringFormatFlags.NoWrap);
                g.DrawString(text, pmControl.ImageFont, brush,
                    layoutRect, stringFormat);
                g.Transform = saveMatrix;
            }

            // PaintFrame -- paints the frame around the image;  This
            // frame scales with image, or is essentially a border for
            // the image
            protected void PaintFrame(PPaintContext paintContext, float x, 
                float y, float width, float height)
            {
                Graphics g = paintContext.Graphics;
                g.DrawRectangle(pmImage.pmControl.ImageLinePen, x, y, width, height);
            }
            
            // MeasureString -- returns the size in pixels of the given string
            // in the given Font
            protected SizeF MeasureString(PPaintContext paintContext, string text,
                Font font)
            {
                Graphics g = paintContext.Graphics;
                return g.MeasureString(text, font);
            }

            // PaintHilite -- paints a hilite around the image, to mark it as
            // hilited, selected, or under focus
            protected void PaintHilite(PPaintContext paintContext,
                float x, float y, float width, float height, float penWidth)
            {
                PMControl pmControl = pmImage.pmControl;
                Graphics g = paintContext.Graphics;
                Pen pen;

                float actualPenWidth = penWidth;
                float offset = actualPenWidth/2;

                if (pmImage.hilited)
                    pen = pmControl.ImageHilitePen;
                else if (pmImage.focused)
                    pen = pmControl.ImageFocusPen;
                else
                    pen = pmControl.ImageSelectionPen;

                // set the line width of the pen, which is a style setting
                // that persists between PMControl calls
                pen.Width = actualPenWidth;
                g.DrawRectangle(pen, x+offset, y+offset, width-actualPenWidth,
                    height-actualPenWidth);
            }
            
            // PaintBullet -- paints an image bullet
            protected void PaintBullet(PPaintContext paintContext, Bullet bullet)
            {
                Graphics g = paintContext.Graphics;
                g.FillRectangle(bullet.Brush, bullet.Bounds);
                g.DrawRectangle(bullet.Pen, bullet.Bounds.X, 
                    bullet.Bounds.Y, bullet.Bounds.Width, bullet.Bounds.Height);
            }

            // PaintBar -- paints an image bar
            protected void PaintBar(PPaintContext paintContext, Bar bar,
                float width)
            {
                // fill in the number bar
                Graphics g = paintContext.Graphics;
                g.FillRectangle(bar.Brush, bar.Bounds);

                // draw a bounding rectangle for the entire bar
                float barWidth = Constants.IMAGE_BAR_WIDTH/100.0F*width;
                g.DrawRectangle(pmImage.pmControl.ImageLinePen, bar.Bounds.X, 
                    bar.Bounds.Y, barWidth, bar.Bounds.Height);
            }

            // PaintNumber -- paints the number (generally only used for search
            // results) in the image's corner
            protected void PaintNumber(PPaintContext paintContext,
                string numberString, float x, float y, float width, float height,
                float nx, float ny, SizeF numberSize, float s)
            {
                Graphics g = paintContext.Graphics;

                // draw pretty color background
                g.FillEllipse(Brushes.LightYellow, nx - 4*s, ny - 2*s, 
                    numberSize.Width + 2*s, numberSize.Height);

                Matrix matrix = g.Transform;
                g.ScaleTransform(s, s);
                g.DrawString(numberString, pmImage.pmControl.ImageFont, Brushes.Black,
                    (x+width-numberSize.Width)/s - 2, 
                    (y+height-numberSize.Height)/s - 1);
                g.Transform = matrix;
            }

            // PaintOverlayIcon -- paints an icon overlaid on the top of the
            // image
            protected void PaintOverlayIcon(PPaintContext paintContext,
                Bitmap icon, float x, float y, float width, float height)
            {
                Graphics g = paintContext.Graphics;
                g.DrawImage(icon, x, y, width, height);
            }

            // PaintEXIFOverlay -- paints an overlay letting us know whether this
            // image is an EXIF image or not
            protected void PaintEXIFOverlay(PPaintContext paintContext,
                string label, float x, float y, float s)
            {
                Graphics g = paintContext.Graphics;

                Matrix matrix = g.Transform;
                g.ScaleTransform(s, s);

                g.DrawString(label, pmImage.pmControl.ImageFont, Brushes.White,
                    x/s+1, y/s+1);
                g.DrawString(label, pmImage.pmControl.ImageFont, Brushes.Black,
                    x/s, y/s);

                g.Transform = matrix;
            }
        }
        
        // PLabel -- a node to hold for PMImage Labels   
        internal class PLabel : UMD.HCIL.Piccolo.Nodes.PText
        {           
            // Parent PMImage
            private PMImage pmImage;

            // Relative (to the image) x and y positions in [0.0, 1.0]
            private float x;
            private float y;
            internal PLabel(PMImage pmImage, string text, float xLabel,
                float yLabel) : base(text)
            {
                x = xLabel;
                y = yLabel;
                this.pmImage = pmImage;  
            }

            internal float XPos                         
            { 
                get { return x; }
                set { x = value; }
            }

            internal float YPos                         
            { 
                get { return y; }
                set { y = value; }
            }

            internal PMImage PMImage
            {
                get { return pmImage; }
            }

            protected override void Paint(PPaintContext paintContext)
            {
                // Labels are hidden while the control is navigating.
                if (pmImage.pmControl.Navigating)
                    return;
                base.Paint (paintContext);
            }
        }
    }
}
