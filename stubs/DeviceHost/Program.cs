// Stands in for the tablet's screen and touch: prints the shown page as numbered text and reads typed commands.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DeliverynoteOnGlass.Controls;
using Xamarin.Forms;

namespace DeviceHost
{
    public static class Program
    {
        private record Item(Element Element, Action Tap);

        private const string Help = "commands: tap N | hold N SECONDS | type N text | pick N i | sign N | photo PATH | scan PATH | offline | online | back | sleep | resume | quit";

        private static readonly ConcurrentQueue<(HostRequest Request, TaskCompletionSource<(string, string)> Answer)> _requests = new();
        private static readonly SemaphoreSlim _printLock = new SemaphoreSlim(1, 1);
        private static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> _realized = new();
        private static List<Item> _items = new List<Item>();
        private static string _shown;

        public static async Task Main(string[] args)
        {
            string Option(string name) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault();
            var backend = Option("--backend");
            if (Option("--data") is string data)
            {
                Environment.SetEnvironmentVariable("DNOG_APPDATA", Path.GetFullPath(data));
            }
            if (backend != null)
            {
                // The app's setting for the local backend, and the backend it last used.
                Xamarin.Essentials.Preferences.Set("LocalBackend", backend);
                Xamarin.Essentials.Preferences.Set("SavedRoute", backend);
            }
            Host.Answerer = request =>
            {
                var answer = new TaskCompletionSource<(string, string)>(TaskCreationOptions.RunContinuationsAsynchronously);
                _requests.Enqueue((request, answer));
                return answer.Task;
            };
            await Host.StartAsync<DeliverynoteOnGlass.App>();
            _ = Task.Run(async () =>
            {
                while (true)
                {
                    await ShowAsync();
                    // Unlike a screen, which redraws on every change, changes made by timers or
                    // background work show up only at these polls, roughly every 600 ms (this 500
                    // ms wait plus the 100 ms settle in ShowAsync).
                    await Task.Delay(500);
                }
            });
            Console.WriteLine(Help);
            string line;
            while (await ShowAsync() && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                try
                {
                    await HandleAsync(line.Trim());
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + (e.InnerException ?? e).Message);
                }
            }
        }

        #region Commands

        private static async Task HandleAsync(string line)
        {
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            var rest = line.Contains(' ') ? line.Substring(line.IndexOf(' ') + 1).Trim() : "";
            if (_requests.TryPeek(out var pending))
            {
                var buttons = pending.Request.Buttons;
                if (parts.Length > 0 && int.TryParse(parts[0], out var b) && b >= 1 && b <= buttons.Length && _requests.TryDequeue(out _))
                {
                    pending.Answer.SetResult((buttons[b - 1], pending.Request.Text == null || rest == "" ? pending.Request.Text : rest));
                }
                else
                {
                    Console.WriteLine("answer: N [text], N the number of a button");
                }
                return;
            }
            var item = parts.Length > 1 && int.TryParse(parts[1], out var n) && n >= 1 && n <= _items.Count ? _items[n - 1] : null;
            var element = item?.Element;
            switch (parts.FirstOrDefault())
            {
                case "tap" when item?.Tap != null && element is not VisualElement { IsEnabled: false }:
                    await Host.InvokeAsync(item.Tap);
                    break;
                case "hold" when element is IButtonController || element is LongPressLabel:
                    // Finger down, held, finger up: buttons raise Pressed and Released, the label's renderer calls OnPressed and OnReleased.
                    var seconds = double.Parse(parts[2]);
                    // Only Pressed and Released are raised here, never Clicked, whereas a finger
                    // lifted over a real button also clicks it.
                    await Host.InvokeAsync(() => { (element as LongPressLabel)?.OnPressed(); (element as IButtonController)?.SendPressed(); });
                    await Task.Delay(TimeSpan.FromSeconds(seconds));
                    await Host.InvokeAsync(() => { (element as LongPressLabel)?.OnReleased(); (element as IButtonController)?.SendReleased(); });
                    break;
                case "type" when element is InputView || element is TimePicker:
                    // The text is set in one step, so TextChanged fires once with the whole text
                    // and no Focused, Unfocused or Completed event is raised, unlike typing on the
                    // device keyboard, which changes the text key by key.
                    await Host.InvokeAsync(() =>
                    {
                        var text = parts.Length > 2 ? parts[2] : "";
                        if (element is TimePicker time)
                        {
                            time.Time = TimeSpan.Parse(text);
                        }
                        else
                        {
                            ((InputView)element).Text = text;
                        }
                    });
                    break;
                case "pick" when element is Picker picker:
                    await Host.InvokeAsync(() => picker.SelectedIndex = int.Parse(parts[2]));
                    break;
                case "sign" when element?.GetType().Name == "SignaturePadView":
                    await Host.InvokeAsync(() =>
                    {
                        // Whatever the user would draw, three fixed wave-shaped strokes of 20
                        // points each are added, starting at x 20, 120 and 220 and ending at x 96,
                        // 196 and 296.
                        for (int s = 0; s < 3; s++)
                        {
                            var stroke = Enumerable.Range(0, 20).Select(i => new Point(20 + 100 * s + 4 * i, 60 + 30 * Math.Sin(i / 3.0 + s))).ToList();
                            element.GetType().GetMethod("AddStroke").Invoke(element, new object[] { stroke });
                        }
                    });
                    break;
                case "photo" when rest != "":
                    SetStatic("Xamarin.Essentials.MediaPicker, Xamarin.Essentials", "NextPhotoPath", Path.GetFullPath(rest));
                    break;
                case "scan" when rest != "":
                    SetStatic("ZXing.Mobile.MobileBarcodeScanner, ZXing.Net.Mobile", "ImagePath", Path.GetFullPath(rest));
                    break;
                case "offline":
                case "online":
                    Xamarin.Essentials.Connectivity.SetNetworkAccess(parts[0] == "offline" ? Xamarin.Essentials.NetworkAccess.None : null);
                    break;
                case "back":
                    await Host.BackAsync();
                    break;
                case "sleep":
                    await Host.SleepAsync();
                    break;
                case "resume":
                    await Host.ResumeAsync();
                    break;
                default:
                    Console.WriteLine(Help);
                    break;
            }
        }

        private static void SetStatic(string typeName, string member, object value)
        {
            var type = Type.GetType(typeName, true);
            if (type.GetProperty(member) is { } property)
            {
                property.SetValue(null, value);
            }
            else
            {
                type.GetField(member).SetValue(null, value);
            }
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Prints the open dialog or the shown page once the UI thread is idle, if it changed since the last print.
        /// </summary>
        private static async Task<bool> ShowAsync()
        {
            await _printLock.WaitAsync();
            try
            {
                await Task.Delay(100);
                await Host.InvokeAsync(() => { });
                var items = new List<Item>();
                var text = _requests.TryPeek(out var pending) ? Describe(pending.Request) : await Host.InvokeAsync(() => Describe(items));
                if (pending.Request == null)
                {
                    _items = items;
                }
                if (text != _shown)
                {
                    Console.Write(_shown = text);
                }
                return true;
            }
            finally
            {
                _printLock.Release();
            }
        }

        private static string Describe(HostRequest request)
        {
            var text = new StringBuilder($"== {request.Title} ==\n");
            text.Append(string.IsNullOrEmpty(request.Message) ? "" : request.Message + "\n");
            text.Append(request.Text == null ? "" : $"[entry \"{request.Text}\"]\n");
            for (int i = 0; i < request.Buttons.Length; i++)
            {
                text.AppendLine($"{i + 1,3}) {request.Buttons[i]}");
            }
            return text.Append("answer: N [text]\n").ToString();
        }

        private static string Describe(List<Item> items)
        {
            var page = Host.CurrentPage;
            var text = new StringBuilder($"== {page?.Title} ({page?.GetType().Name}) ==\n");
            if (page != null)
            {
                Walk(page, text, items);
            }
            return text.ToString();
        }

        private static void Walk(Element element, StringBuilder text, List<Item> items)
        {
            void Add(string line, Element target, Action tap = null)
            {
                items.Add(new Item(target, tap));
                text.AppendLine($"{items.Count,3} {line}{(target is VisualElement { IsEnabled: false } ? " (disabled)" : "")}");
            }

            if (element is VisualElement { IsVisible: false })
            {
                return;
            }
            var taps = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            if (taps?.Count > 0)
            {
                // A tap fires every TapGestureRecognizer of the view, whatever its
                // NumberOfTapsRequired, whereas on a device a recognizer that asks for two taps
                // does not fire on a single one.
                Add($"tap area: {Summary(element)}", element, () => taps.ForEach(t => t.SendTapped((View)element)));
            }
            switch (element)
            {
                case Label label when !string.IsNullOrEmpty(LabelText(label)):
                    Add($"label \"{LabelText(label)}\"", label);
                    break;
                case Entry entry:
                    Add($"entry \"{entry.Text}\" ({entry.Placeholder})", entry, () => entry.Focus());
                    break;
                case Editor editor:
                    Add($"editor \"{editor.Text}\"", editor, () => editor.Focus());
                    break;
                case Button button:
                    Add($"button \"{button.Text}\"", button, button.SendClicked);
                    break;
                case ImageButton imageButton:
                    Add($"image button {imageButton.AutomationId ?? SourceName(imageButton.Source)}", imageButton, imageButton.SendClicked);
                    break;
                case Picker picker:
                    var choices = string.Join(" | ", picker.Items.Select((s, i) => $"{i}: {s}"));
                    Add($"picker \"{(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "")}\" [{choices}]", picker);
                    break;
                case TimePicker time:
                    Add($"time {time.Time:hh\\:mm}", time);
                    break;
                case Switch toggle:
                    Add($"switch {(toggle.IsToggled ? "on" : "off")}", toggle, () => toggle.IsToggled = !toggle.IsToggled);
                    break;
                case CheckBox box:
                    Add($"checkbox {(box.IsChecked ? "[x]" : "[ ]")}", box, () => box.IsChecked = !box.IsChecked);
                    break;
                case TextCell cell:
                    Add($"label \"{$"{cell.Text} {cell.Detail}".Trim()}\"", cell);
                    break;
                case RefreshView refresh:
                    Add("pull to refresh", refresh, () => refresh.IsRefreshing = true);
                    break;
                case SwipeView swipe:
                    foreach (var swipeItem in new[] { swipe.LeftItems, swipe.RightItems, swipe.TopItems, swipe.BottomItems }.SelectMany(s => s))
                    {
                        if (swipeItem is SwipeItem menuItem)
                        {
                            Add($"swipe \"{menuItem.Text}\"", menuItem, menuItem.OnInvoked);
                        }
                        else if (swipeItem is SwipeItemView itemView)
                        {
                            Add($"swipe {Summary(itemView)}", itemView, itemView.OnInvoked);
                            Walk(itemView, text, items);
                        }
                    }
                    break;
                case ListView list:
                    var groups = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    for (int g = 0; g < (list.IsGroupingEnabled ? groups.Count : 1); g++)
                    {
                        var group = list.IsGroupingEnabled ? groups.GetGroup(g) : groups;
                        if (group.HeaderContent != null)
                        {
                            Walk(group.HeaderContent, text, items);
                        }
                        for (int i = 0; i < group.Count; i++)
                        {
                            var (gi, ii, cell) = (g, i, group[i]);
                            Add($"item: {Summary(cell)}", cell, () => list.NotifyRowTapped(list.IsGroupingEnabled ? gi : 0, ii, cell));
                            Walk(cell, text, items);
                        }
                    }
                    return;
                case ItemsView view:
                    var source = view.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                    WalkExtra(view, (view as StructuredItemsView)?.Header, text, items);
                    if (source.Count == 0 && view.EmptyView is View empty)
                    {
                        Walk(empty, text, items);
                    }
                    else if (source.Count == 0 && view.EmptyView != null)
                    {
                        Add($"label \"{view.EmptyView}\"", view);
                    }
                    foreach (var item in source)
                    {
                        var content = Realize(view, item);
                        if (view is SelectableItemsView { SelectionMode: not SelectionMode.None } selectable)
                        {
                            var selected = selectable.SelectedItem == item || selectable.SelectedItems.Contains(item);
                            Add($"item{(selected ? " (selected)" : "")}: {Summary(content)}", content, () => Select(selectable, item));
                        }
                        Walk(content, text, items);
                    }
                    WalkExtra(view, (view as StructuredItemsView)?.Footer, text, items);
                    return;
            }
            if (element.GetType().Name == "SignaturePadView")
            {
                Add("signature pad", element);
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                Walk(child, text, items);
            }
        }

        /// <summary>
        /// Prints a list's header or footer view, added to the list as its renderer does.
        /// </summary>
        private static void WalkExtra(ItemsView view, object extra, StringBuilder text, List<Item> items)
        {
            if (extra is View content)
            {
                content.Parent ??= view;
                Walk(content, text, items);
            }
        }

        private static void Select(SelectableItemsView view, object item)
        {
            if (view.SelectionMode == SelectionMode.Single)
            {
                view.SelectedItem = item;
            }
            else if (!view.SelectedItems.Remove(item))
            {
                view.SelectedItems.Add(item);
            }
        }

        /// <summary>
        /// Makes the item's view from the template once, as a CollectionView's renderer does for the items it shows.
        /// </summary>
        private static View Realize(ItemsView view, object item)
        {
            // Views are never recycled: each item keeps its view for as long as the ItemsView
            // lives, and every item of the source is built, not only those that would be on screen
            // on a device.
            var views = _realized.GetOrCreateValue(view);
            if (!views.TryGetValue(item, out var content))
            {
                var template = view.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, view) : view.ItemTemplate;
                views[item] = content = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                content.Parent = view;
                content.BindingContext = item;
            }
            return content;
        }

        private static string LabelText(Label label) => label.FormattedText?.ToString() ?? label.Text;

        private static string SourceName(ImageSource source) => source is FileImageSource file ? file.File : source?.GetType().Name;

        private static string Summary(Element element)
        {
            IEnumerable<Element> All(Element e) => new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(All));
            var parts = All(element).Select(e => e is Label l ? LabelText(l) : e is Image i ? SourceName(i.Source) : e is TextCell c ? c.Text : null);
            var summary = string.Join(" ", parts.Where(p => !string.IsNullOrEmpty(p)));
            return summary.Length > 80 ? summary.Substring(0, 77) + "..." : summary;
        }

        #endregion
    }
}
