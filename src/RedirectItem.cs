// Base of the items that redirect falling and links through a cell (holes, pipes).
public abstract class RedirectItem : BaseItem
{
}
