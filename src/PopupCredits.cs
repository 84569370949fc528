public class PopupCredits : PopupBase
{
}
