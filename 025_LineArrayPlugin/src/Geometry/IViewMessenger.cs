namespace Geometry
{
    /// <summary>
    /// Makes the program's views: one by its interface (pohv), or a docked view host with a title
    /// and the key its place in the window layout is saved under (pohw).
    /// </summary>
    public interface IViewMessenger
    {
        object pohv(System.Type viewType);

        IFilterView pohw(string title, string key);
    }
}
