/*
 * Sets the state fields to their first-start values: no previous library or selected folders, the
 * window centred on the primary screen at its designed size, and fixed panel sizes, thumbnail
 * spacing, list heights and column widths.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NeoPhotoMesaView
{
	public partial class NeoPhotoMesaState
	{
		/// <summary>
		/// The state of a first start, before any saved state is read: no previous library, and
		/// the window, panel, list and thumbnail sizes the forms are designed with.
		/// </summary>
		private void InitializeNeoPhotoMesaState()
		{
			previousLibraryName = "";
			selectedFolders = "";

			windowSize = new Size(1068, 646);
			Rectangle screen = Screen.PrimaryScreen.WorkingArea;
			// Centres the window in the working area and clamps each coordinate at 0, so a window
			// larger than the screen starts at the top-left corner. For example, a 1920x1040 area
			// gives (426, 197), and a 1024x600 area gives (0, 0).
			windowLocation = new Point(Math.Max(0, (screen.Width - windowSize.Width) / 2), Math.Max(0, (screen.Height - windowSize.Height) / 2));
			windowState = FormWindowState.Normal;
			collectionsPanelSize = 360;
			thumbnailsPanelSize = 296;
			photoPanelSize = 314;
			photoInfoPanelSize = 248;

			thumbnailSize = 100;
			thumbnailsZoomMode = true;
			thumbnailGroupSpacing = 10;
			thumbnailImageSpacing = 10;

			searchFolderHeight = 148;
			searchPeopleHeight = 148;
			searchCategoryHeight = 148;
			searchYearHeight = 148;
			searchMonthHeight = 148;
			annotationPeopleHeight = 208;
			annotationCategoryHeight = 257;

			searchFolderWidth = 250;
			searchFolderCountWidth = 80;
			searchCategoryWidth = 200;
			searchCategoryCountWidth = 80;
			searchPeopleFirstNameWidth = 109;
			searchPeopleLastNameWidth = 108;
			searchPeopleCountWidth = 75;
			searchYearWidth = 200;
			searchYearCountWidth = 60;
			searchMonthWidth = 200;
			searchMonthCountwidth = 60;
			annotationPeopleFirstNameWidth = 90;
			annotationPeopleLastNameWidth = 90;
			annotationPeopleCountWidth = 50;
			annotationPeopleLastUsedWidth = 100;
			annotationPeopleHotkeyWidth = 60;
		}
	}
}
