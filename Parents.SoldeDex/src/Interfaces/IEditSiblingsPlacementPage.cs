/*
 * Adds no members; can be the page type T of IRefreshDataService.Refresh.
 */
namespace Parents.SoldeDex.Interfaces
{
    public interface IEditSiblingsPlacementPage : IRefreshablePage
    {
    }
}
