/*
 * Ways to group a search result; SearchPhotoList switches on these.
 */
namespace NeoPhotoMesaModel
{
    public enum GroupTypes { None, Folder, Category, People, Year, Month };

}
