public class PopupAppRator : PopupBase
{
}
