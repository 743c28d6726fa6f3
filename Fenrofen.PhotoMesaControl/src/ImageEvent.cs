using System;

namespace Fenrofen.PhotoMesaControl
{
	//=======================================================
	//	PMImage Event Handling Delegate and Event Class
	//=======================================================
	#region ImageEvent

	//-----------------------------------------------------
	// delegate ImageEventHandler
	//
	/// <summary>
	/// This is the event handling delegate for image events.
	/// </summary>
	/// 
	//-----------------------------------------------------
	public delegate void ImageEventHandler(object sender, ImageEventArgs e);

	#endregion
}
