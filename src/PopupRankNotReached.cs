public class PopupRankNotReached : PopupBase
{
}
