public interface IItemsDataInfo
{
}
