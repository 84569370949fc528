public class PopupPromoPack : PopupBase
{
}
