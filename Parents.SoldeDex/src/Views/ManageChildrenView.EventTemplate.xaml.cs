/*
 * Builds the visual for one event of a status group: a two-row grid with the event cell on top and
 * its siblings listed below it, indented. ScheduleEventTemplate holds the page as root and, on
 * each load, asks it for a new template and instantiates it, so every call gives a separate grid.
 */
using Parents.SoldeDex.Interfaces;
using Parents.SoldeDex.ViewModels;
using Parents.SoldeDex.Views.Entities;
using Parents.SoldeDex.Communication.Models;
using Xamarin.Forms;

namespace Parents.SoldeDex.Views
{
    public partial class ManageChildrenView : ContentPage, IRefreshablePage,IEventsSiblingsRefreshablePage
    {
        /// <summary>
        /// Loads one event of a status group (the template the status group's events take).
        /// </summary>
        private sealed class ScheduleEventTemplate
        {
            /// <summary>
            /// Must be set before LoadDataTemplate runs, because it is used without a null check.
            /// </summary>
            internal ManageChildrenView root;

            internal object LoadDataTemplate()
            {
                // A new DataTemplate is built on every call, and CreateContent runs its factory
                // once to produce one grid.
                return root.CreateEventWithSiblingsTemplate().CreateContent();
            }
        }

        private DataTemplate CreateEventWithSiblingsTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    }
                };

                var eventCell = new ManageEventViewCell();
                Grid.SetRow(eventCell, 0);
                // The command comes from the nearest ancestor whose binding context is a
                // ManageChildrenViewModel, not from the event item, so every row shares one
                // command.
                eventCell.SetBinding(ManageEventViewCell.EditEventCommandProperty,
                    new Binding("EditEventCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ManageChildrenViewModel))));
                eventCell.SetBinding(ManageEventViewCell.RemoveEventCommandProperty,
                    new Binding("RemoveEventCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ManageChildrenViewModel))));
                // Two-way, so side-menu changes made in the cell are written back to the item.
                eventCell.SetBinding(ManageEventViewCell.SideMenuStateProperty, new Binding("SideMenuState", BindingMode.TwoWay));
                eventCell.SetValue(ManageEventViewCell.IsTimeVisibleProperty, false);
                grid.Children.Add(eventCell);

                // The left padding of 50 indents siblings under their event, and the bottom
                // padding of 20 separates groups.
                var siblingsLayout = new StackLayout
                {
                    Padding = new Thickness(50, 0, 0, 20)
                };
                Grid.SetRow(siblingsLayout, 1);
                // Each entry of the item's Siblings is drawn with the sibling day-part template.
                siblingsLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Siblings"));
                BindableLayout.SetItemTemplate(siblingsLayout, CreateSiblingDayPartTemplate());
                grid.Children.Add(siblingsLayout);

                return grid;
            });
        }
    }
}
