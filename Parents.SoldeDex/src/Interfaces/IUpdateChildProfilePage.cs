/*
 * Adds no members to IRefreshablePage; can serve as Refresh<T>'s page type.
 */
namespace Parents.SoldeDex.Interfaces
{
    public interface IUpdateChildProfilePage : IRefreshablePage
    {
    }
}
