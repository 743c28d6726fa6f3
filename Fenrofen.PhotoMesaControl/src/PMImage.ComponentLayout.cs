using System;
using System.Drawing;

namespace Fenrofen.PhotoMesaControl
{
    public partial class PMImage
    {
        internal partial class PMImageNode
        {
            // the thumbnail level of the bitmap held in image; the thumbnail thread
            // sets thumbLevel, and the next layout loads the bitmap of that level, again
            // when the same level is set after its thumbnails were made anew
            private int loadedLevel = Constants.NO_THUMB_LOADED_LEVEL;
            private bool levelSet;

            // Loads the bitmap of the current thumbnail level if it is not the one held, then
            // lays out the image's components for the given camera scale: the image keeps its
            // aspect ratio, centred in the node's bounds less the frame and the title and
            // caption lines, which sit directly under it.  Sizes meant to stay constant on
            // screen (frame thickness, text height) are divided by the scale, and the render
            // flags follow the image's width on screen.
            internal void CalculateImageComponentLayout(float scale)
            {
                PMControl pmControl = pmImage.pmControl;

                if (levelSet || loadedLevel != thumbLevel)
                {
                    levelSet = false;
                    int level = thumbLevel;
                    bool wasHires = (loadedLevel == Constants.HIRES_LOADED_LEVEL && image != null);
                    Image newImage = null;
                    if (level == Constants.HIRES_LOADED_LEVEL)
                    {
                        // full resolution, turned like its thumbnails
                        newImage = pmImage.LoadImage(pmImage.Path);
                        pmControl.ThumbnailManager.RotateImage(pmImage.Path, newImage);
                    }
                    else if (level == Constants.EXIF_LEVEL)
                        newImage = pmControl.ThumbnailManager.GetExifImage(pmImage.Path);
                    else if (level >= 0)
                        newImage = pmControl.ThumbnailManager.GetThumb(pmImage, level);

                    // as in Dispose, an image at the EXIF level is not disposed
                    if (image != null && loadedLevel != Constants.EXIF_LEVEL)
                        image.Dispose();
                    image = newImage;
                    loadedLevel = level;

                    // tell the control when the image gets or loses its hi-res bitmap
                    bool isHires = (level == Constants.HIRES_LOADED_LEVEL && image != null);
                    if (isHires != wasHires)
                        pmControl.OnHiresImageChanged(new ImageEventArgs(pmImage, level));
                    InvalidatePaint();
                }

                RectangleF bounds = Bounds;
                float screenWidth = bounds.Width * scale;

                frameThickness = Constants.IMAGE_FRAME_THICKNESS / scale;
                renderFrame = pmControl.DecoratorStyle == PMControl.DecoratorStyles.Frame;
                renderDropShadow = pmControl.DropShadowStyle != PMControl.DropShadowStyles.Never &&
                    screenWidth >= Constants.MIN_IMAGE_WIDTH_FOR_DROP_SHADOW;
                bool textFits = screenWidth >= pmControl.MinImageWidthForTitleOrCaption;
                renderTitle = pmImage.titleVisible && textFits &&
                    (pmImage.shortTitle != null || pmImage.longTitle != null);
                renderCaption = pmImage.captionVisible && textFits && pmImage.caption != null;
                renderLabels = pmImage.labelsVisible &&
                    screenWidth >= pmControl.MinImageWidthForLabel;

                // one line of text, in image space
                float textHeight = pmControl.ImageFont.Height / scale;
                float titleHeight = renderTitle ? textHeight : 0;
                float textSpace = titleHeight + (renderCaption ? textHeight : 0);

                // fit the image, at its own aspect ratio (width / height), into the space
                // left; without a bitmap the control's image aspect ratio is used
                float aspect = pmControl.ImageAspectRatio;
                if (image != null && image.Width > 0 && image.Height > 0)
                    aspect = (float) image.Width / image.Height;
                float width = Math.Max(0, bounds.Width - 2 * frameThickness);
                float spaceHeight = Math.Max(0, bounds.Height - 2 * frameThickness - textSpace);
                float height = width / aspect;
                if (height > spaceHeight)
                {
                    height = spaceHeight;
                    width = height * aspect;
                }
                float x = bounds.X + (bounds.Width - width) / 2;
                float y = bounds.Y + (bounds.Height - height - textSpace) / 2;

                imageBounds = new RectangleF(x, y, width, height);
                imageSize = new Size((int) (width * scale), (int) (height * scale));
                titlePos = new PointF(x, y + height);
                captionPos = new PointF(x, y + height + titleHeight);

                // the frame takes in the title and caption, so they are picked with the image
                frameBounds = new RectangleF(x - frameThickness, y - frameThickness,
                    width + 2 * frameThickness, height + textSpace + 2 * frameThickness);
            }
        }
    }
}
