// Stand-in for the phone and its Xamarin.Forms platform: draws the page on top as numbered text
// lines, the way a renderer walks the visual tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TouchEffect;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Calendar = Xamarin.Plugin.Calendar.Controls.Calendar;

namespace Host
{
    internal sealed class ScreenText
    {
        private readonly StringBuilder text = new StringBuilder();

        /// <summary>The numbered elements, in order: element n is Targets[n - 1].</summary>
        public List<Element> Targets { get; } = new List<Element>();

        public string Text => text.ToString().TrimEnd();

        public void Draw(Page page)
        {
            Line(page == null ? "== (no page)" : $"== {page.GetType().Name}: {Clean(page.Title)}");
            Walk(page);
        }

        public void Line(string line)
        {
            text.AppendLine(line);
        }

        private void Numbered(Element element, string line)
        {
            Targets.Add(element);
            Line($"[{Targets.Count}] {line}");
        }

        private void Walk(Element element)
        {
            if (!Shown(element))
            {
                return;
            }

            if (element is View tappable && TouchEff.GetCommand(tappable) != null)
            {
                Numbered(element, "tap: " + string.Join(" ", Texts(element)));
                return;
            }

            switch (element)
            {
                case Label label:
                    var labelText = LabelText(label);
                    if (!string.IsNullOrWhiteSpace(labelText))
                    {
                        Line(labelText);
                    }
                    break;
                case Entry entry:
                    Numbered(entry, Field("entry", entry.Text, entry.Placeholder, entry.IsPassword));
                    break;
                case Editor editor:
                    Numbered(editor, Field("entry", editor.Text, editor.Placeholder, false));
                    break;
                case SearchBar search:
                    Numbered(search, "search: " + (string.IsNullOrEmpty(search.Text) ? $"({search.Placeholder})" : search.Text));
                    break;
                case Picker picker:
                    var options = picker.Items;
                    var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < options.Count ? options[picker.SelectedIndex] : "(none)";
                    Numbered(picker, $"picker: {selected} {{{string.Join("|", options)}}}");
                    break;
                case DatePicker date:
                    Numbered(date, "date: " + Day(date.Date));
                    break;
                case Calendar calendar:
                    Numbered(calendar, "calendar: " + (calendar.SelectedDate.HasValue ? Day(calendar.SelectedDate.Value) : "none"));
                    break;
                case Map map:
                    DrawMap(map);
                    break;
                case Image image:
                    var source = SourceName(image.Source);
                    if (source != null)
                    {
                        Line("image: " + source);
                    }
                    break;
                // Only ViewCell rows are drawn; a TextCell or other cell type gives null and is
                // skipped, though a device shows it.
                case ListView list:
                    // The list's own templated cells: made from its ItemTemplate with the item as BindingContext.
                    DrawRows(list.TemplatedItems.Select(cell => (cell as ViewCell)?.View));
                    break;
                case CollectionView collection:
                    var items = (collection.ItemsSource as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>();
                    DrawRows(items.Select(item => ItemView(collection, item)));
                    break;
                default:
                    foreach (var child in Children(element))
                    {
                        Walk(child);
                    }
                    break;
            }
        }

        private void DrawMap(Map map)
        {
            var centre = map.VisibleRegion == null ? "none" : Point(map.VisibleRegion.Center);
            var polygons = map.MapElements.OfType<Polygon>().ToList();

            Line($"map: centre {centre}; {polygons.Count} polygons");

            foreach (var polygon in polygons)
            {
                Line("polygon: " + string.Join(" ", polygon.Geopath.Select(Point)));
            }
        }

        private void DrawRows(IEnumerable<Element> rows)
        {
            var shown = rows.ToList();

            if (shown.Count == 0)
            {
                Line("(no rows)");
            }

            shown.ForEach(Walk);
        }

        // A CollectionView's item: made from its ItemTemplate, with the item as BindingContext.
        private static View ItemView(CollectionView collection, object item)
        {
            var template = collection.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, collection) : collection.ItemTemplate;
            var view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
            view.BindingContext = item;
            view.Parent = collection;
            return view;
        }

        private static IEnumerable<Element> Children(Element element)
        {
            switch (element)
            {
                case ContentPage page:
                    return new Element[] { page.Content };
                case Grid grid:
                    // Read as on screen: row by row, then column by column (ties keep their order).
                    return ((ILayoutController)grid).Children
                        .OrderBy(child => Grid.GetRow(child))
                        .ThenBy(child => Grid.GetColumn(child));
                case Layout layout:
                    return ((ILayoutController)layout).Children;
                // A Button or other non-layout view draws nothing here, though a real renderer
                // shows a Button's text.
                default:
                    return Array.Empty<Element>();
            }
        }

        /// <summary>The visible element and its visible descendants, in order.</summary>
        private static IEnumerable<Element> Visible(Element element)
        {
            return Shown(element) ? Children(element).SelectMany(Visible).Prepend(element) : Array.Empty<Element>();
        }

        /// <summary>What a tappable shows: its labels' texts, else its pictures.</summary>
        private static IEnumerable<string> Texts(Element element)
        {
            var texts = Visible(element).OfType<Label>().Select(LabelText).Where(text => !string.IsNullOrWhiteSpace(text)).ToList();

            if (texts.Count == 0)
            {
                texts = Visible(element).OfType<Image>().Select(image => "image: " + SourceName(image.Source)).ToList();
            }

            return texts;
        }

        private static bool Shown(Element element)
        {
            return element != null && !(element is VisualElement visual && !visual.IsVisible);
        }

        private static string LabelText(Label label)
        {
            var spans = label.FormattedText?.Spans;

            if (spans != null && spans.Count > 0)
            {
                return Clean(string.Concat(spans.Select(span => span.Text)));
            }

            return Clean(label.Text);
        }

        private static string Field(string kind, string value, string placeholder, bool password)
        {
            if (string.IsNullOrEmpty(value))
            {
                return $"{kind} ({placeholder})";
            }

            return $"{kind}: {(password ? "****" : Clean(value))}";
        }

        private static string SourceName(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return Path.GetFileName(file.File);
                case UriImageSource uri:
                    return uri.Uri == null ? null : Path.GetFileName(uri.Uri.AbsolutePath);
                case null:
                    return null;
                default:
                    return "(" + source.GetType().Name + ")";
            }
        }

        /// <summary>One line per element: line breaks become spaces, icon-font glyphs become \uXXXX.</summary>
        private static string Clean(string value)
        {
            var line = Regex.Replace(value ?? string.Empty, @"\s*[\r\n]+\s*", " ");
            return Regex.Replace(line, "[\uE000-\uF8FF]", glyph => $"\\u{(int)glyph.Value[0]:X4}");
        }

        private static string Day(DateTime date)
        {
            return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        private static string Point(Position position)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:0.#####},{1:0.#####}", position.Latitude, position.Longitude);
        }
    }
}
