using System.Drawing;

namespace Fenrofen.PhotoMesaControl
{
	/// <summary>
	/// Summary description for Constants.
	/// </summary>
	internal class Constants
	{
		// Loading levels.
		internal static int[] THUMB_WIDTHS = { 50, 100, 200, 400 };  // must be sorted in ascending order
		/// <summary>
		/// Full-resolution loads use this width, larger than the biggest thumbnail width of 400.
		/// </summary>
		internal static int HIRES_LOAD_WIDTH = 600;
		internal static int HIRES_VISIBLE_PERCENTAGE = 30;

		// Special levels.
		internal static int HIRES_LOADED_LEVEL = -1;
		/// <summary>
		/// Special levels are negative and distinct from each other, so they never equal a
		/// thumbnail width.
		/// </summary>
		internal static int EXIF_LEVEL = -2;
		internal static int NO_THUMB_LOADED_LEVEL = -3;

		// This factor is a tradeoff between wasting time loading and painting
		// a larger image than the pixels on the screen and allocating
		// more memory for the bigger image.  Expanding the factor is useful
		// probably only in cases where the delay in displaying the high-resolution
		// image is a problem and the bottleneck is memory allocation.  Increasing
		// memory paging is sure to thrash due to higher memory usage.
		internal static float PREVIEW_VISIBLE_FACTOR = 1.4f;
		/// <summary>
		/// Sentinel for "no number shown"; real image numbers are never negative.
		/// </summary>
		internal static int NO_IMAGE_NUMBER_DISPLAYED = -1;

		/// <summary>
		/// A press that moves less than this stays a click rather than starting a drag.
		/// </summary>
		internal static int MIN_DRAG_START_DISTANCE = 5;  // in pixels

		internal static bool USE_IMAGE_FAST = true;  // speed up thumb loading by using undocumented M$ BitmapFlag parameter

		internal static string APPLICATION_DATA_DIRNAME = "Fenrofen Interfaces\\PhotoMesa";
		internal static string THUMB_DIRNAME = "PhotoMesa Thumbs";
		internal static string DATABASE_NAME = "photomesa-thumbs.mdb";

		// Animation.
		internal static int ANIMATION_TIME = 500;  // in milliseconds
		internal static int SCROLL_ANIMATION_TIME = 200;
		internal static int NAV_INDICATOR_ANIMATION_TIME = 300;

		// By default, the amount to scroll the view per tick of the mouse wheel with ctrl depressed.
		internal static float SMALL_SCROLL_PERCENTAGE = 0.2f;  // fraction of viewport bounds

		// By default, the amount to scroll the view per tick of the mouse wheel
		// when using the up or down arrow keys.
		internal static float LARGE_SCROLL_PERCENTAGE = 0.8f;  // fraction of viewport bounds

		// Mouse autopan (when dragging selection rectangle).
		internal static bool SELECTION_AUTO_PAN = true;
		/// <summary>
		/// Autopan speed scales between this minimum and the maximum below.
		/// </summary>
		internal static int SELECTION_AUTO_PAN_MIN_SPEED = 250;
		internal static int SELECTION_AUTO_PAN_MAX_SPEED = 2000;

		/// <summary>
		/// The JPEG quality encoder parameter takes a long, hence the type.
		/// </summary>
		internal static long THUMB_JPEG_QUALITY = 75;  // 0 (best compression) to 100 (low compression)

		internal static int EMPTY_GROUP_SIZE = 4;
		internal static float DEFAULT_IMAGE_ASPECT_RATIO = 1.25f;  // width/height
		internal static int DEFAULT_THUMB_DISPLAY_WIDTH = 100;
		internal static int REPRESENTATIVE_IMAGE_WIDTH = 200;

		// Layout.
		internal static float MIN_TREEMAP_MAGNIFICATION = 1.0f;
		/// <summary>
		/// Column cells are DEFAULT_THUMB_DISPLAY_WIDTH * magnification wide, so at 0.3 a thumbnail
		/// is 100 * 0.3 = 30 pixels wide.
		/// </summary>
		internal static float MIN_COLUMN_MAGNIFICATION = 0.3f;
		internal static float MAGNIFICATION_INCREMENT = 0.1f;
		internal static float FRACTION_REP_IMAGES = 0.1f;

		// Colors. Fonts.
		internal static int GROUP_PEN_WIDTH = 10;
		internal static Color GROUP_COLOR = Color.FromArgb(128, 128, 128);
		internal static Color GROUP_SELECTED_COLOR = Color.FromArgb(208, 118, 6);
		internal static Color GROUP_LABEL_COLOR = Color.LightYellow;
		internal static Color GROUP_LABEL_SELECTED_COLOR = Color.Yellow;
		internal static Color IMAGE_SELECTION_COLOR = Color.FromArgb(238, 149, 38);
		internal static Color IMAGE_FOCUS_COLOR = Color.FromArgb(238, 99, 38);
		internal static Color IMAGE_HILITE_COLOR = Color.Yellow;
		internal static int IMAGE_MARQUEE_WIDTH = 2;
		internal static Color IMAGE_UNLOADED_COLOR = Color.Gray;
		internal static Color IMAGE_BACKGROUND_COLOR = Color.White;
		internal static Color IMAGE_LINE_COLOR = Color.LightGray;
		internal static Color IMAGE_TEXT_COLOR = Color.Black;
		/// <summary>
		/// Fonts are shared static instances used by every image; disposing one breaks all later
		/// drawing with it.
		/// </summary>
		internal static Font IMAGE_FONT = new Font("Arial", 10);
		internal static Font IMAGE_LABEL_FONT = new Font("Arial", 10);

		// Overlay widths.
		internal static int IMAGE_BAR_WIDTH = 50;
		internal static int IMAGE_BAR_HEIGHT = 7;
		internal static int IMAGE_FRAME_THICKNESS = 5;
		internal static int IMAGE_BULLET_SIZE = 7;
		internal static float IMAGE_OVERLAY_ICON_SIZE = 32;
		internal static int IMAGE_DROPSHADOW_WIDTH = 8;
		internal static int IMAGE_LONG_TITLE_WIDTH = 200;
		internal static int IMAGE_HOVER_TIME = 500;  // in milliseconds

		// Images must be at least this size to display texts, bars, or bullets.
		internal static int MIN_IMAGE_WIDTH_FOR_TITLE_OR_CAPTION = 100;
		/// <summary>
		/// Labels need a much larger image than titles or captions: 300 against 100 pixels.
		/// </summary>
		internal static int MIN_IMAGE_WIDTH_FOR_LABEL = 300;
		internal static int MIN_IMAGE_WIDTH_FOR_DROP_SHADOW = 50;
		internal static int MIN_IMAGE_WIDTH_FOR_NUMBER = 75;
		internal static int MIN_IMAGE_WIDTH_FOR_FAVORITE = 50;
		internal static int MIN_IMAGE_WIDTH_FOR_BARS = 50;
		internal static int MIN_IMAGE_WIDTH_FOR_BULLETS = 50;
		internal static int MIN_IMAGE_WIDTH_FOR_OVERLAY_ICON = 40;

		// Navigation indicator.
		internal static int NAV_INDICATOR_VERY_THICK_WIDTH = 12;
		internal static int NAV_INDICATOR_THICK_WIDTH = 6;
		internal static int NAV_INDICATOR_THIN_WIDTH = 2;
		internal static int NAV_INDICATOR_TIMEOUT = 2000;
		internal static int NAV_INDICATOR_FADE_TIME = 600;
		internal static float NAV_INDICATOR_PAN_PERCENTAGE = 0.75f;

		// Fraction of screen gap between current indicator bounds and outer bound in panning direction.
		internal static float NAV_INDICATOR_HIRES_DELTA = 0.25f;
		internal static float NAV_INDICATOR_HIRES_DELTA_INCREMENT = 0.05f;
		internal static float NAV_INDICATOR_HIRES_MIN_DELTA = 0.1f;
		internal static float NAV_INDICATOR_HIRES_MAX_DELTA = 0.45f;
		internal static Color NAV_INDICATOR_COLOR = Color.Red;
		/// <summary>
		/// Same red as NAV_INDICATOR_COLOR but with alpha 0, so fading toward it makes the
		/// indicator fully transparent.
		/// </summary>
		internal static Color NAV_INDICATOR_FADE_COLOR = Color.FromArgb(0, 255, 0, 0);

		// Flickr decorations.
		internal static Color FLICKR_PINK = Color.FromArgb(255, 0, 132); // "#FF0084";
		internal static Color FLICKR_BLUE = Color.FromArgb(0, 99, 220); // "#0063DC";
		internal static int FLICKR_HEIGHT = 20;  // size of the Flickr logo

	}
}
