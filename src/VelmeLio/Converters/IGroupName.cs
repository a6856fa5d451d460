namespace VelmeLio.Converters
{
    public interface IGroupName
    {
        string GetGroupName(bool isSelect);
    }
}
