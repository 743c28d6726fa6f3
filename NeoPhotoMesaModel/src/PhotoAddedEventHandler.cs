/*
 * Declares the event handler delegate types for the model. Photo and person list events carry
 * PhotoListEventArgs or PersonListEventArgs. The per-photo person and category add/remove events
 * carry PhotoItemChangedEventArgs, whose Item is an untyped object.
 */
namespace NeoPhotoMesaModel
{
	public delegate void PhotoAddedEventHandler(object sender, PhotoListEventArgs e);
	public delegate void PhotoRemovedEventHandler(object sender, PhotoListEventArgs e);
	public delegate void PersonAddedEventHandler(object sender, PersonListEventArgs e);
	public delegate void PersonRemovedEventHandler(object sender, PersonListEventArgs e);
	public delegate void PersonUpdatedEventHandler(object sender, PersonListEventArgs e);
	public delegate void PhotoPersonAddedEventHandler(object sender, PhotoItemChangedEventArgs e);
	public delegate void PhotoPersonRemovedEventHandler(object sender, PhotoItemChangedEventArgs e);
	public delegate void PhotoCategoryAddedEventHandler(object sender, PhotoItemChangedEventArgs e);
	public delegate void PhotoCategoryRemovedEventHandler(object sender, PhotoItemChangedEventArgs e);
}
