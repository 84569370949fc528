public class BurnItemsGroupEvent
{
    public int groupScore;
}
