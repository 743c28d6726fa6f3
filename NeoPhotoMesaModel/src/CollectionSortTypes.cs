/*
 * Sort keys for collections, each an ascending/descending pair.
 */
namespace NeoPhotoMesaModel
{
    public enum CollectionSortTypes { StartingDateAsc, StartingDateDsc, EndingDateAsc, EndingDateDsc, TitleAsc, TitleDsc, NumberOfPhotosAsc, NumberOfPhotosDsc };

    
}
