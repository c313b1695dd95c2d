/*
 * Adds no members to IRefreshablePage; usable as IRefreshDataService's page type.
 */
namespace Parents.SoldeDex.Interfaces
{
    public interface IHomePage : IRefreshablePage
    {
    }
}
