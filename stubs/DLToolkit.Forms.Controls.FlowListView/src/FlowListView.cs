// Stand-in for DLToolkit.Forms.Controls.FlowListView (FlowListView): a ListView that shows its items in rows of FlowColumnCount columns.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    /// <summary>
    /// Cuts FlowItemsSource into rows of FlowColumnCount items; each item is shown with
    /// FlowColumnTemplate and its own binding context. A tap on an item runs
    /// FlowItemTappedCommand with it. When the last row appears and FlowLoadingCommand
    /// can run, FlowIsLoadingInfinite is set and the command runs; while FlowIsLoadingInfinite is
    /// true a last row shows FlowLoadingTemplate. Whoever loads sets FlowIsLoadingInfinite back.
    /// </summary>
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowItemsSourceProperty =
            BindableProperty.Create(nameof(FlowItemsSource), typeof(IList), typeof(FlowListView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((FlowListView)bindable).OnFlowItemsSourceChanged((IList)oldValue, (IList)newValue));

        public static readonly BindableProperty FlowColumnCountProperty =
            BindableProperty.Create(nameof(FlowColumnCount), typeof(int), typeof(FlowListView), 1,
                propertyChanged: (bindable, oldValue, newValue) => ((FlowListView)bindable).UpdateRows());

        public static readonly BindableProperty FlowColumnTemplateProperty =
            BindableProperty.Create(nameof(FlowColumnTemplate), typeof(DataTemplate), typeof(FlowListView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((FlowListView)bindable).UpdateRows());

        public static readonly BindableProperty FlowItemTappedCommandProperty =
            BindableProperty.Create(nameof(FlowItemTappedCommand), typeof(ICommand), typeof(FlowListView));

        public static readonly BindableProperty FlowLoadingCommandProperty =
            BindableProperty.Create(nameof(FlowLoadingCommand), typeof(ICommand), typeof(FlowListView));

        public static readonly BindableProperty FlowIsLoadingInfiniteProperty =
            BindableProperty.Create(nameof(FlowIsLoadingInfinite), typeof(bool), typeof(FlowListView), false, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((FlowListView)bindable).UpdateRows());

        public static readonly BindableProperty FlowLoadingTemplateProperty =
            BindableProperty.Create(nameof(FlowLoadingTemplate), typeof(DataTemplate), typeof(FlowListView));

        // The row that stands for "loading more" at the end of the list.
        private static readonly object LoadingRow = new object();

        public FlowListView()
        {
            ItemTemplate = new DataTemplate(() => new FlowRowCell(this));
            ItemAppearing += OnItemAppearing;
        }

        /// <summary>The head's start-up call; the list here is a plain Forms view with nothing to register.</summary>
        public static void Init()
        {
        }

        public IList FlowItemsSource
        {
            get => (IList)GetValue(FlowItemsSourceProperty);
            set => SetValue(FlowItemsSourceProperty, value);
        }

        public int FlowColumnCount
        {
            get => (int)GetValue(FlowColumnCountProperty);
            set => SetValue(FlowColumnCountProperty, value);
        }

        public DataTemplate FlowColumnTemplate
        {
            get => (DataTemplate)GetValue(FlowColumnTemplateProperty);
            set => SetValue(FlowColumnTemplateProperty, value);
        }

        public ICommand FlowItemTappedCommand
        {
            get => (ICommand)GetValue(FlowItemTappedCommandProperty);
            set => SetValue(FlowItemTappedCommandProperty, value);
        }

        public ICommand FlowLoadingCommand
        {
            get => (ICommand)GetValue(FlowLoadingCommandProperty);
            set => SetValue(FlowLoadingCommandProperty, value);
        }

        public bool FlowIsLoadingInfinite
        {
            get => (bool)GetValue(FlowIsLoadingInfiniteProperty);
            set => SetValue(FlowIsLoadingInfiniteProperty, value);
        }

        public DataTemplate FlowLoadingTemplate
        {
            get => (DataTemplate)GetValue(FlowLoadingTemplateProperty);
            set => SetValue(FlowLoadingTemplateProperty, value);
        }

        private void OnFlowItemsSourceChanged(IList oldSource, IList newSource)
        {
            if (oldSource is INotifyCollectionChanged oldObservable)
                oldObservable.CollectionChanged -= OnFlowItemsChanged;
            if (newSource is INotifyCollectionChanged newObservable)
                newObservable.CollectionChanged += OnFlowItemsChanged;
            UpdateRows();
        }

        private void OnFlowItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => UpdateRows();

        private void UpdateRows()
        {
            var rows = new List<object>();
            var items = FlowItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var columns = FlowColumnCount < 1 ? 1 : FlowColumnCount;
            for (var i = 0; i < items.Count; i += columns)
                rows.Add(items.Skip(i).Take(columns).ToList());
            if (FlowIsLoadingInfinite && FlowLoadingTemplate != null)
                rows.Add(LoadingRow);
            ItemsSource = rows;
        }

        private void OnItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var rows = (IList)ItemsSource;
            var command = FlowLoadingCommand;
            // Loading starts here with no enabled flag and no record total to check, unlike the
            // library, which runs FlowLoadingCommand only when FlowIsLoadingInfiniteEnabled is
            // true and fewer items are shown than FlowTotalRecords.
            if (rows == null || e.Item != rows[rows.Count - 1] || FlowIsLoadingInfinite || command == null || !command.CanExecute(null))
                return;

            FlowIsLoadingInfinite = true;
            command.Execute(null);
        }

        internal void OnFlowItemTapped(object item)
        {
            // A tap here only runs FlowItemTappedCommand, unlike the library, which also raises
            // FlowItemTapped and sets FlowLastTappedItem.
            var command = FlowItemTappedCommand;
            if (command != null && command.CanExecute(item))
                command.Execute(item);
        }

        /// <summary>One row: a grid with a column per item, or the loading view.</summary>
        private sealed class FlowRowCell : ViewCell
        {
            private readonly FlowListView _listView;

            public FlowRowCell(FlowListView listView)
            {
                _listView = listView;
            }

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();
                if (BindingContext == LoadingRow)
                {
                    View = CreateView(_listView.FlowLoadingTemplate);
                    return;
                }

                var grid = new Grid { ColumnSpacing = 0 };
                var columns = _listView.FlowColumnCount < 1 ? 1 : _listView.FlowColumnCount;
                for (var i = 0; i < columns; i++)
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var column = 0;
                foreach (var item in (BindingContext as IEnumerable) ?? Enumerable.Empty<object>())
                {
                    var template = _listView.FlowColumnTemplate is DataTemplateSelector selector
                        ? selector.SelectTemplate(item, _listView)
                        : _listView.FlowColumnTemplate;
                    var view = CreateView(template);
                    view.BindingContext = item;
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += (sender, e) => _listView.OnFlowItemTapped(item);
                    view.GestureRecognizers.Add(tap);
                    Grid.SetColumn(view, column++);
                    grid.Children.Add(view);
                }
                View = grid;
            }

            // A template may hold a view or a cell around one.
            private static View CreateView(DataTemplate template)
            {
                var content = template.CreateContent();
                return content as View ?? ((ViewCell)content).View;
            }
        }
    }
}
