/*
 * Which photos a search admits, judged by each photo's mark.
 */
namespace NeoPhotoMesaModel
{
    public enum SearchResultTypes{
        ShowUnhiddenPhotos, ShowAllPhotos, ShowRepresentativePhotos, ShowFavoritePhotosOnly}
}
