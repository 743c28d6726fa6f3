/*
 * Declares the handler delegate types for added, removed and updated category events; each
 * receives a CategoryListEventArgs.
 */
namespace NeoPhotoMesaModel
{
    public delegate void CLIUpdatedEventHandler(object sender, CategoryListEventArgs e);
    public delegate void CategoryAddedEventHandler(object sender, CategoryListEventArgs e);
    public delegate void CategoryRemovedEventHandler(object sender, CategoryListEventArgs e);
    public delegate void CategoryUpdatedEventHandler(object sender, CategoryListEventArgs e);
}
