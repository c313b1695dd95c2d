// Stand-in for the Android renderer's screen: a plain text screen. It prints what the phone would show - an open
// alert, action sheet or prompt, else the top popup, else the current page (Shell tabs, toolbar, the page's
// elements, list items and their context actions) - with a number on each element a person can tap, type into,
// hold or swipe, and reads "tap N", "type N text", "hold N", "swipe N direction", "end N" (scroll N's list to its
// end), "back" and "quit". A date or time picker that the app focuses asks for its value in a prompt, as the
// phone's picker dialog does. Tests drive it through Render, Tap, Type, Command and Back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Android.App;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class TextScreen
    {
        private readonly object _sync = new object();
        private readonly List<object> _dialogs = new List<object>();
        private List<Entry> _entries = new List<Entry>();
        private bool _listening;
        private bool _quit;
        private string _typed;

        private TextScreen()
        {
        }

        public static TextScreen Current { get; } = new TextScreen();

        /// <summary>Set by a popup library: the popup on top of the page, or null when none is open.</summary>
        public static Func<Page> TopPopup { get; set; }

        /// <summary>Set by effect libraries: for a view their effect makes tappable, the tap; else null.</summary>
        public static List<Func<View, Action>> TapFinders { get; } = new List<Func<View, Action>>();

        /// <summary>Set by effect libraries: for a view their effect gives a long press, the long press; else null.</summary>
        public static List<Func<View, Action>> LongPressFinders { get; } = new List<Func<View, Action>>();

        /// <summary>Set by the app's tab bar: a badge (e.g. an unread count) shown beside a Shell tab's title, or null.</summary>
        public static List<Func<BaseShellItem, string>> TabBadges { get; } = new List<Func<BaseShellItem, string>>();

        /// <summary>The activity showing the application (its back button is the screen's "back").</summary>
        public Activity Activity { get; internal set; }

        /// <summary>
        /// Gives the application's pages (as they come) the "platform" a renderer gives them, so what a page shows
        /// through the platform (alerts, action sheets, prompts) reaches this screen instead of waiting for one.
        /// </summary>
        internal void Show(Application application)
        {
            application.DescendantAdded += (sender, e) => Enable(e.Element);
            Enable(application);
        }

        private static void Enable(Element element)
        {
            if (element is Page page)
            {
                page.IsPlatformEnabled = true;
            }
            if (element is DatePicker || element is TimePicker)
            {
                ((VisualElement)element).FocusChangeRequested -= OpenPicker;
                ((VisualElement)element).FocusChangeRequested += OpenPicker;
            }
            // A copy, which the app may change meanwhile: a child it adds then may be read as null.
            foreach (var child in ((IElementController)element).LogicalChildren.ToList().Where(c => c != null))
            {
                Enable(child);
            }
        }

        internal void Listen()
        {
            if (_listening)
            {
                return;
            }
            _listening = true;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => Open(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => Open(args));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, args) => Open(args));
        }

        private void Open(object dialog)
        {
            lock (_dialogs)
            {
                _dialogs.Add(dialog);
            }
        }

        // As the renderer does: a date or time picker that gets the focus opens its dialog, here a prompt.
        private static void OpenPicker(object sender, VisualElement.FocusRequestArgs args)
        {
            var picker = (View)sender;
            if (args.Focus)
            {
                args.Result = true;
                Focus(picker, true);
                Current.Open(new PickerPrompt(picker));
            }
        }

        private sealed class PickerPrompt : PromptArguments
        {
            public PickerPrompt(View picker)
                : base(picker is DatePicker ? "Date" : "Time", null, "OK", "Cancel", null, -1, Keyboard.Default, Shown(picker))
            {
                Picker = picker;
            }

            public View Picker { get; }
        }

        private static string Shown(View picker) => picker is DatePicker date
            ? date.Date.ToString(date.Format ?? "d", CultureInfo.CurrentCulture)
            : ((TimePicker)picker).Time.ToString();

        private static void Set(View picker, string value)
        {
            if (picker is DatePicker date)
            {
                date.Date = DateTime.TryParseExact(value, date.Format ?? "d", CultureInfo.CurrentCulture, DateTimeStyles.None, out var exact)
                    ? exact
                    : DateTime.Parse(value, CultureInfo.CurrentCulture);
            }
            else
            {
                ((TimePicker)picker).Time = TimeSpan.Parse(value, CultureInfo.InvariantCulture);
            }
        }

        private static void Focus(VisualElement element, bool focused) =>
            ((IVisualElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, focused);

        private void Close(object dialog)
        {
            lock (_dialogs)
            {
                _dialogs.Remove(dialog);
            }
        }

        private sealed class Entry
        {
            public string Text;
            public Action Tap;
            public Action<string> Type;
            public Action Hold;
            public Action<SwipeDirection> Swipe;
            public Action End;
        }

        /// <summary>The screen as text; numbers the elements that Tap and Type then address.</summary>
        public string Render()
        {
            lock (_sync)
            {
                for (var attempt = 0; ; attempt++)
                {
                    try
                    {
                        var entries = new List<Entry>();
                        var text = new StringBuilder();
                        Draw(text, entries);
                        _entries = entries;
                        return text.ToString();
                    }
                    catch (InvalidOperationException) when (attempt < 3)
                    {
                        // The app changed a collection while it was being read; read it again.
                        Thread.Sleep(50);
                    }
                }
            }
        }

        public void Tap(int number)
        {
            var entry = Get(number);
            if (entry.Tap == null)
            {
                throw new InvalidOperationException($"{number} cannot be tapped");
            }
            entry.Tap();
        }

        public void Type(int number, string text)
        {
            var entry = Get(number);
            if (entry.Type == null)
            {
                throw new InvalidOperationException($"{number} takes no text");
            }
            entry.Type(text);
        }

        /// <summary>The number of the first element whose line contains the text (as last rendered).</summary>
        public int Number(string text)
        {
            lock (_sync)
            {
                var index = _entries.FindIndex(e => e.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
                if (index < 0)
                {
                    throw new InvalidOperationException($"No element shows \"{text}\"");
                }
                return index + 1;
            }
        }

        public void Back()
        {
            var dialog = TopDialog();
            if (dialog != null)
            {
                Answer(dialog, null);
                return;
            }
            if (Activity != null)
            {
                Activity.OnBackPressed();
            }
            else
            {
                Application.Current?.MainPage?.SendBackButtonPressed();
            }
        }

        /// <summary>Renders until the screen shows the text; throws with the last screen when it does not in time.</summary>
        public string WaitFor(string text, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (true)
            {
                var screen = Render();
                if (screen.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return screen;
                }
                if (DateTime.UtcNow > end)
                {
                    throw new TimeoutException($"\"{text}\" did not appear on:\n{screen}");
                }
                Thread.Sleep(50);
            }
        }

        public void Quit()
        {
            _quit = true;
        }

        /// <summary>Carries out one command as typed (all but "quit"); an empty one does nothing.</summary>
        public void Command(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            int number = 0;
            var numbered = parts.Length >= 2 && int.TryParse(parts[1], out number);
            SwipeDirection direction;
            if (parts.Length == 0)
            {
                return;
            }
            if (parts[0] == "back")
            {
                Back();
            }
            else if (parts[0] == "tap" && parts.Length == 2 && numbered)
            {
                Tap(number);
            }
            else if (parts[0] == "type" && numbered)
            {
                Type(number, parts.Length == 3 ? parts[2] : string.Empty);
            }
            else if (parts[0] == "hold" && parts.Length == 2 && numbered)
            {
                Gesture(number, e => e.Hold, "held")();
            }
            else if (parts[0] == "swipe" && parts.Length == 3 && numbered && Enum.TryParse(parts[2], true, out direction))
            {
                Gesture(number, e => e.Swipe, "swiped")(direction);
            }
            else if (parts[0] == "end" && parts.Length == 2 && numbered)
            {
                Gesture(number, e => e.End, "scrolled")();
            }
            else
            {
                throw new ArgumentException("Commands: tap N | type N text | hold N | swipe N left|right|up|down | end N | back | quit");
            }
        }

        private T Gesture<T>(int number, Func<Entry, T> gesture, string name) where T : Delegate =>
            gesture(Get(number)) ?? throw new InvalidOperationException($"{number} cannot be {name}");

        /// <summary>Shows the screen and reads commands until "quit" or the end of the input.</summary>
        public void Run(TextReader input, TextWriter output)
        {
            _quit = false;
            while (!_quit)
            {
                output.WriteLine(Settle());
                output.Write("> ");
                output.Flush();
                var line = input.ReadLine();
                if (line == null)
                {
                    break;
                }
                if (line.Trim() == "quit")
                {
                    break;
                }
                try
                {
                    Command(line);
                }
                catch (Exception e)
                {
                    output.WriteLine("! " + (e.InnerException ?? e).Message);
                }
                if (Activity != null && Activity.IsFinishing)
                {
                    output.WriteLine("(the app is closed)");
                    return;
                }
            }
            Activity?.Finish();
        }

        // Waits until the screen stops changing (the app's background work has landed), at most a few seconds.
        private string Settle()
        {
            var screen = Render();
            var end = DateTime.UtcNow.AddSeconds(5);
            while (DateTime.UtcNow < end)
            {
                Thread.Sleep(200);
                var next = Render();
                if (next == screen)
                {
                    break;
                }
                screen = next;
            }
            return screen;
        }

        private Entry Get(int number)
        {
            lock (_sync)
            {
                if (number < 1 || number > _entries.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(number), $"There is no element {number}");
                }
                return _entries[number - 1];
            }
        }

        private object TopDialog()
        {
            lock (_dialogs)
            {
                return _dialogs.LastOrDefault();
            }
        }

        private void Answer(object dialog, string button)
        {
            var picker = (dialog as PickerPrompt)?.Picker;
            if (picker != null && button != null)
            {
                // A value that is no date or time throws, and the dialog stays open.
                Set(picker, button);
            }
            _typed = null;
            Close(dialog);
            switch (dialog)
            {
                case AlertArguments alert:
                    alert.SetResult(button != null && button == alert.Accept);
                    break;
                case ActionSheetArguments sheet:
                    sheet.SetResult(button ?? sheet.Cancel);
                    break;
                case PromptArguments prompt:
                    prompt.SetResult(button);
                    break;
            }
            if (picker != null)
            {
                Focus(picker, false);
            }
        }

        private void Draw(StringBuilder text, List<Entry> entries)
        {
            Entry Add(string line, Action tap = null, Action<string> type = null)
            {
                entries.Add(new Entry { Text = line, Tap = tap, Type = type });
                text.AppendLine($"[{entries.Count}] {line}");
                return entries[entries.Count - 1];
            }

            var dialog = TopDialog();
            switch (dialog)
            {
                case AlertArguments alert:
                    text.AppendLine($"== Alert: {alert.Title} ==");
                    if (!string.IsNullOrEmpty(alert.Message))
                    {
                        text.AppendLine(alert.Message);
                    }
                    if (alert.Accept != null)
                    {
                        Add("Button: " + alert.Accept, () => Answer(alert, alert.Accept));
                    }
                    if (alert.Cancel != null)
                    {
                        Add("Button: " + alert.Cancel, () => Answer(alert, null));
                    }
                    return;
                case ActionSheetArguments sheet:
                    text.AppendLine($"== Choose: {sheet.Title} ==");
                    foreach (var button in (sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null))
                    {
                        Add("Button: " + button, () => Answer(sheet, button));
                    }
                    return;
                case PromptArguments prompt:
                    text.AppendLine($"== Prompt: {prompt.Title} ==");
                    text.AppendLine(prompt.Message);
                    Add($"Entry: {_typed ?? prompt.InitialValue} <{prompt.Placeholder}>", null, value => _typed = value);
                    Add("Button: " + prompt.Accept, () => Answer(prompt, _typed ?? prompt.InitialValue ?? string.Empty));
                    Add("Button: " + prompt.Cancel, () => Answer(prompt, null));
                    return;
            }

            var popup = TopPopup?.Invoke();
            if (popup != null)
            {
                Enable(popup);
                text.AppendLine($"== Popup: {Title(popup)} ==");
                new Walker(text, Add).Page(popup);
                return;
            }

            var main = Application.Current?.MainPage;
            if (main == null)
            {
                text.AppendLine("(nothing on screen)");
                return;
            }

            var page = main.Navigation.ModalStack.LastOrDefault() ?? main;
            var shell = page as Shell;
            if (shell != null)
            {
                // As the Shell renderer does: the shown section's content page is made when it is first shown.
                var content = shell.CurrentItem?.CurrentItem?.CurrentItem;
                if (content != null)
                {
                    Enable(((IShellContentController)content).GetOrCreateContent());
                }
                page = shell.Navigation.ModalStack.LastOrDefault() ?? shell.CurrentPage ?? shell;
            }
            page = Innermost(page);
            Enable(page);
            text.AppendLine($"== {Title(page)} ==");

            if (shell != null && page == shell.CurrentPage)
            {
                ShellChrome(shell, page, Add);
            }
            new Walker(text, Add).Page(page);
        }

        private static string Title(Page page) => string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title;

        private static Page Innermost(Page page)
        {
            switch (page)
            {
                case NavigationPage navigation when navigation.CurrentPage != null:
                    return Innermost(navigation.CurrentPage);
#pragma warning disable 618
                case MasterDetailPage master when master.IsPresented && master.Master != null:
                    return Innermost(master.Master);
                case MasterDetailPage master when master.Detail != null:
                    return Innermost(master.Detail);
#pragma warning restore 618
                case TabbedPage tabbed when tabbed.CurrentPage != null:
                    return Innermost(tabbed.CurrentPage);
                case CarouselPage carousel when carousel.CurrentPage != null:
                    return Innermost(carousel.CurrentPage);
                default:
                    return page;
            }
        }

        private static void ShellChrome(Shell shell, Page page, Func<string, Action, Action<string>, Entry> add)
        {
            var items = shell.Items.Where(i => i.IsVisible && Shell.GetFlyoutItemIsVisible(i)).ToList();
            if (items.Count > 1 && shell.FlyoutBehavior != FlyoutBehavior.Disabled)
            {
                foreach (var item in items)
                {
                    var current = item == shell.CurrentItem ? " *" : string.Empty;
                    add($"Menu: {item.Title}{current}", () => shell.CurrentItem = item, null);
                }
            }
            // As the renderer does: a tab shows when it has visible contents, a top tab when it is visible.
            var sections = (shell.CurrentItem as IShellItemController)?.GetItems().Where(s => s.IsVisible).ToList();
            if (sections != null && sections.Count > 1 && Shell.GetTabBarIsVisible(page))
            {
                foreach (var section in sections)
                {
                    var current = section == shell.CurrentItem.CurrentItem ? " *" : string.Empty;
                    var badge = TabBadges.Select(b => b(section)).FirstOrDefault(b => !string.IsNullOrEmpty(b));
                    add($"Tab: {section.Title}{(badge == null ? string.Empty : $" ({badge})")}{current}", () => shell.CurrentItem.CurrentItem = section, null);
                }
            }
            var shownSection = shell.CurrentItem?.CurrentItem;
            var contents = (shownSection as IShellSectionController)?.GetItems().ToList();
            if (contents != null && contents.Count > 1 && shownSection.Stack.Count <= 1)
            {
                foreach (var content in contents)
                {
                    var current = content == shownSection.CurrentItem ? " *" : string.Empty;
                    add($"Top tab: {content.Title}{current}", () => shownSection.CurrentItem = content, null);
                }
            }
        }

        /// <summary>Walks a page's elements, printing text and numbering what can be tapped or typed into.</summary>
        private sealed class Walker
        {
            private readonly StringBuilder _text;
            private readonly Func<string, Action, Action<string>, Entry> _add;

            public Walker(StringBuilder text, Func<string, Action, Action<string>, Entry> add)
            {
                _text = text;
                _add = add;
            }

            private Entry Add(string line, Action tap = null, Action<string> type = null) => _add(line, tap, type);

            public void Page(Page page)
            {
                foreach (var item in page.ToolbarItems)
                {
                    var menuItem = item;
                    Add("Toolbar: " + (menuItem.Text ?? menuItem.IconImageSource?.ToString()), () => ((IMenuItemController)menuItem).Activate());
                }
                if (page is ContentPage content && content.Content != null)
                {
                    View(content.Content);
                }
                else if (page is TemplatedPage templated)
                {
                    Children(templated);
                }
            }

            private void Children(Element element)
            {
                foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                {
                    if (child is View view)
                    {
                        View(view);
                    }
                }
            }

            private static string Texts(Element element)
            {
                var texts = new List<string>();
                void Collect(Element e)
                {
                    if (e is VisualElement v && !v.IsVisible)
                    {
                        return;
                    }
                    var text = Text(e);
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        texts.Add(text);
                    }
                    foreach (var child in ((IElementController)e).LogicalChildren.ToList())
                    {
                        Collect(child);
                    }
                }
                Collect(element);
                return string.Join(" | ", texts);
            }

            private static string Text(Element element)
            {
                switch (element)
                {
                    case Label label:
                        return label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                    case Button button:
                        return button.Text;
                    case InputView input:
                        return (input as Xamarin.Forms.Entry)?.Text ?? (input as Editor)?.Text;
                    case WebView web:
                        return (web.Source as HtmlWebViewSource)?.Html;
                    default:
                        return null;
                }
            }

            private static Action GestureTap(View view)
            {
                var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                if (view is Label label && label.FormattedText != null)
                {
                    taps.AddRange(label.FormattedText.Spans.SelectMany(s => s.GestureRecognizers.OfType<TapGestureRecognizer>()));
                }
                if (taps.Count > 0)
                {
                    return () => taps.ForEach(t => t.SendTapped(view));
                }
                return TapFinders.Select(f => f(view)).FirstOrDefault(a => a != null);
            }

            // As the renderer does: a finger moved across the view drives its pan and swipe recognizers.
            private static Action<SwipeDirection> Swipe(View view)
            {
                var swipes = view.GestureRecognizers.OfType<SwipeGestureRecognizer>().ToList();
                var pans = view.GestureRecognizers.OfType<PanGestureRecognizer>().ToList();
                if (swipes.Count == 0 && pans.Count == 0)
                {
                    return null;
                }
                return direction =>
                {
                    // A swipe here is one 200-unit move sent in a single step, where the phone
                    // sends a pan in many small updates as the finger moves.
                    const double length = 200;
                    var x = direction == SwipeDirection.Left ? -length : direction == SwipeDirection.Right ? length : 0;
                    var y = direction == SwipeDirection.Up ? -length : direction == SwipeDirection.Down ? length : 0;
                    foreach (var swipe in swipes)
                    {
                        ((ISwipeGestureController)swipe).SendSwipe(view, x, y);
                        ((ISwipeGestureController)swipe).DetectSwipe(view, swipe.Direction);
                    }
                    foreach (var pan in pans)
                    {
                        pan.SendPanStarted(view, 1);
                        pan.SendPan(view, x, y, 1);
                        pan.SendPanCompleted(view, 1);
                    }
                };
            }

            public void View(View view)
            {
                if (!view.IsVisible)
                {
                    return;
                }
                var disabled = view.IsEnabled ? string.Empty : " (disabled)";
                switch (view)
                {
                    case Button button:
                        Add($"Button: {button.Text}{disabled}", () => Enabled(button, button.SendClicked));
                        return;
                    case Xamarin.Forms.Entry entry:
                        var shown = entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text;
                        Add($"Entry: {shown} <{entry.Placeholder}>{disabled}", null, value => entry.Text = value);
                        return;
                    case Editor editor:
                        Add($"Editor: {editor.Text} <{editor.Placeholder}>{disabled}", null, value => editor.Text = value);
                        return;
                    case Picker picker:
                        var options = string.Join(" | ", picker.Items);
                        Add($"Picker {picker.Title}: {picker.SelectedItem ?? (picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : null)} (choose: {options})", null,
                            value =>
                            {
                                picker.SelectedIndex = Choose(picker.Items, value);
                                Closed(picker);
                            });
                        return;
                    case DatePicker date:
                        Add($"Date: {Shown(date)}", null, value => Set(date, value));
                        return;
                    case TimePicker time:
                        Add($"Time: {Shown(time)}", null, value => Set(time, value));
                        return;
                    case Switch toggle:
                        Add($"Switch: {(toggle.IsToggled ? "on" : "off")}{disabled}", () => toggle.IsToggled = !toggle.IsToggled);
                        return;
                    case CheckBox check:
                        Add($"CheckBox: {(check.IsChecked ? "[x]" : "[ ]")}{disabled}", () => check.IsChecked = !check.IsChecked);
                        return;
                    case RadioButton radio:
                        Add($"Radio: {(radio.IsChecked ? "(o)" : "( )")} {radio.Content}{disabled}", () => radio.IsChecked = true);
                        return;
                    case ListView list:
                        List(list);
                        return;
                    case ItemsView items:
                        Items(items);
                        return;
                }

                var tap = GestureTap(view);
                var hold = LongPressFinders.Select(f => f(view)).FirstOrDefault(a => a != null);
                var swipe = Swipe(view);
                var own = Text(view);
                if (tap != null || hold != null || swipe != null)
                {
                    // A view that only takes a hold or a swipe is named without the texts inside it.
                    var shown = tap == null ? null : own ?? Texts(view);
                    var gestures = (hold == null ? string.Empty : " (hold)") + (swipe == null ? string.Empty : " (swipe)");
                    var entry = Add($"{(view is Label && tap != null ? "Link" : view.GetType().Name)}: {(string.IsNullOrEmpty(shown) ? (view as Image)?.Source?.ToString() : shown)}{gestures}", tap);
                    entry.Hold = hold;
                    entry.Swipe = swipe;
                    if (own != null && tap != null)
                    {
                        return;
                    }
                }
                if (tap == null && !string.IsNullOrWhiteSpace(own))
                {
                    _text.AppendLine("    " + own);
                }
                // A picture (not an icon) shows as its source.
                if (tap == null && view is Image image && image.Source != null && !(image.Source is FontImageSource))
                {
                    _text.AppendLine("    Image: " + image.Source);
                }
                Children(view);
            }

            // A picker's list closes after the choice: the picker gets and then loses the focus.
            private static void Closed(VisualElement element)
            {
                Focus(element, true);
                Focus(element, false);
            }

            private static void Enabled(VisualElement element, Action action)
            {
                if (!element.IsEnabled)
                {
                    throw new InvalidOperationException("It is disabled");
                }
                action();
            }

            private static int Choose(IList<string> items, string value)
            {
                var index = items.ToList().FindIndex(i => string.Equals(i, value, StringComparison.OrdinalIgnoreCase));
                if (index < 0 && int.TryParse(value, out var position) && position >= 1 && position <= items.Count)
                {
                    index = position - 1;
                }
                if (index < 0)
                {
                    throw new ArgumentException($"\"{value}\" is not one of the choices");
                }
                return index;
            }

            private static object Create(DataTemplate template, object item, BindableObject container)
            {
                if (template is DataTemplateSelector selector)
                {
                    template = selector.SelectTemplate(item, container);
                }
                return template?.CreateContent();
            }

            private void List(ListView list)
            {
                if (list.Header is View header)
                {
                    View(header);
                }
                var groups = list.IsGroupingEnabled
                    ? (list.ItemsSource ?? new object[0]).Cast<object>().Select(g => (g, (g as IEnumerable)?.Cast<object>().ToList() ?? new List<object>())).ToList()
                    : new List<(object, List<object>)> { (null, (list.ItemsSource ?? new object[0]).Cast<object>().ToList()) };
                var groupIndex = 0;
                Cell last = null;
                foreach (var (group, members) in groups)
                {
                    if (group != null)
                    {
                        _text.AppendLine("  -- " + list.GetDisplayTextFromGroup(group));
                        if (Create(list.GroupHeaderTemplate, group, list) is ViewCell groupHeader && groupHeader.View != null)
                        {
                            groupHeader.BindingContext = group;
                            groupHeader.Parent = list;
                            Inside(groupHeader.View);
                        }
                    }
                    var index = 0;
                    foreach (var item in members)
                    {
                        var cell = Create(list.ItemTemplate, item, list) as Cell ?? list.CreateDefaultCell(item);
                        cell.BindingContext = item;
                        cell.Parent = list;
                        var (g, i) = (groupIndex, index);
                        var line = cell is TextCell textCell ? $"{textCell.Text} {textCell.Detail}".Trim() : Texts((cell as ViewCell)?.View ?? (Element)cell);
                        // Every item's End captures the same variable last, so "end" on any item
                        // reports the list's final cell as appearing, and only that cell; the
                        // phone's list reports each cell as it comes into view.
                        Add("Item: " + line, () =>
                        {
                            if (list.IsGroupingEnabled)
                            {
                                list.NotifyRowTapped(g, i, cell);
                            }
                            else
                            {
                                list.NotifyRowTapped(i, cell);
                            }
                        }).End = () => list.SendCellAppearing(last);
                        // The phone shows a cell's context actions on a long press; here they stand below the item.
                        foreach (var action in cell.HasContextActions ? cell.ContextActions : new List<MenuItem>())
                        {
                            Add("Action: " + action.Text, ((IMenuItemController)action).Activate);
                        }
                        if (cell is ViewCell viewCell && viewCell.View != null)
                        {
                            Inside(viewCell.View);
                        }
                        last = cell;
                        index++;
                    }
                    groupIndex++;
                }
                if (list.Footer is View footer)
                {
                    View(footer);
                }
            }

            private void Items(ItemsView view)
            {
                var items = (view.ItemsSource ?? new object[0]).Cast<object>().ToList();
                if (items.Count == 0)
                {
                    if (view.EmptyView is View empty)
                    {
                        View(empty);
                    }
                    else if (view.EmptyView != null)
                    {
                        _text.AppendLine("    " + view.EmptyView);
                    }
                    return;
                }
                // Scrolling to the end of the items raises the threshold's event while one is set (0 or more).
                Action end = () =>
                {
                    if (view.RemainingItemsThreshold >= 0)
                    {
                        view.SendRemainingItemsThresholdReached();
                    }
                };
                foreach (var item in items)
                {
                    var content = Create(view.ItemTemplate, item, view) as View ?? new Label { Text = item?.ToString() };
                    content.BindingContext = item;
                    content.Parent = view;
                    if (view is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None)
                    {
                        var chosen = selectable.SelectionMode == SelectionMode.Single ? Equals(selectable.SelectedItem, item) : selectable.SelectedItems?.Contains(item) == true;
                        var entry = Add("Item: " + Texts(content) + (chosen ? " *" : string.Empty), () =>
                        {
                            if (selectable.SelectionMode == SelectionMode.Single)
                            {
                                selectable.SelectedItem = item;
                            }
                            else
                            {
                                selectable.SelectedItems.Add(item);
                            }
                        });
                        entry.End = end;
                        Inside(content);
                    }
                    else
                    {
                        new Walker(_text, (line, tap, type) =>
                        {
                            var entry = _add(line, tap, type);
                            entry.End = entry.End ?? end;
                            return entry;
                        }).View(content);
                    }
                }
            }

            // The numbered elements inside a list item (the item's own texts are on its line already).
            private void Inside(View view)
            {
                var inner = new StringBuilder();
                new Walker(inner, _add).View(view);
            }
        }
    }
}
