namespace LordeVan.Utilities.Paging
{
    /// <summary>
    /// Marks a caller's object that pages its result sets through IPageableExtensions.PageResultSet.
    /// </summary>
    public interface IPageable
    {
    }
}
