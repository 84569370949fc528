public class PopupAlbumGiveaway : PopupBase
{
}
