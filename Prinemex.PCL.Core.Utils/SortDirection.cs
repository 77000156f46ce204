/*
 * Lists two sort orders. Descending is the zero value, so it is the default.
 */
namespace Prinemex.PCL.Core.Utils
{
    public enum SortDirection
    {
        Descending,
        Ascending
    }
}
