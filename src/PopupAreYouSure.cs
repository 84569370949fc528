public class PopupAreYouSure : PopupBase
{
}
