/*
 * Declares the handler delegate types for folder added and removed events, carrying
 * FolderListEventArgs.
 */
namespace NeoPhotoMesaModel
{
    public delegate void FolderAddedEventHandler(object sender, FolderListEventArgs e);
    public delegate void FolderRemovedEventHandler(object sender, FolderListEventArgs e);
}
