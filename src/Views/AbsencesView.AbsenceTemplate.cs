/*
 * Builds the row template for a list of absences, creating every view in code.
 * CreateAbsenceTemplate returns a DataTemplate whose factory lays out a four-row grid for each
 * item. The top row holds the creation date and the requester. The next row holds the period and
 * the reason. Below that is a status band, whose text color comes from DataTrigger objects made by
 * CreateStatusTrigger, and the last row is a thin separator. Colors are looked up through
 * GetColor, which checks the page's own resources before the application's.
 */
using VALSANEX.CheckIn.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace VALSANEX.CheckIn.Views
{
    public partial class AbsencesView : ContentPage
    {
        private DataTemplate CreateAbsenceTemplate()
        {
            // The factory runs once for each created cell, so every row gets its own views,
            // bindings and triggers, and none are shared between rows.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = GetColor("White"),
                    RowSpacing = 0
                };
                // Column 1 sizes itself to the requester stack, and column 0 takes whatever width
                // is left, so the date sits on the left and the name sits against the right edge.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // The last row is a fixed 2 units tall and holds only the separator BoxView.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });

                // Creation date
                var createdStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(15)
                };
                // No column is set, so this stack stays in column 0, the Star column.
                Grid.SetRow(createdStack, 0);
                createdStack.Children.Add(new Image
                {
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 20,
                    WidthRequest = 20,
                    Source = "icon.png"
                });
                var createdLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                };
                createdLabel.SetBinding(Label.TextProperty, "CreatedAt");
                createdStack.Children.Add(createdLabel);
                grid.Children.Add(createdStack);

                // Requester
                var userStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(15)
                };
                Grid.SetColumn(userStack, 1);
                Grid.SetRow(userStack, 0);
                userStack.Children.Add(new Image
                {
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 20,
                    WidthRequest = 20,
                    Source = "icon.png"
                });
                var userLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                };
                // Unlike the other bindings, this one names an explicit source. It reads UserName
                // from rootView's BindingContext rather than from the row's item, so every row
                // shows the same name.
                userLabel.SetBinding(Label.TextProperty, new Binding("BindingContext.UserName", source: rootView));
                userStack.Children.Add(userLabel);
                grid.Children.Add(userStack);

                // Period and reason
                var detailsStack = new StackLayout
                {
                    Padding = new Thickness(15, 5, 15, 20),
                    Spacing = 0
                };
                // Spanning both columns lets the period and the reason use the full row width
                // instead of only the Star column.
                Grid.SetColumnSpan(detailsStack, 2);
                Grid.SetRow(detailsStack, 1);
                detailsStack.Children.Add(new Label
                {
                    Text = "Permission",
                    TextColor = GetColor("Black")
                });

                // The period is a single label built from three spans: the bound StartAt, a
                // literal " - ", then the bound EndAt. This keeps both values on one line with the
                // dash between them.
                var startSpan = new Span();
                startSpan.SetBinding(Span.TextProperty, "StartAt");
                var endSpan = new Span();
                endSpan.SetBinding(Span.TextProperty, "EndAt");
                var periodText = new FormattedString();
                periodText.Spans.Add(startSpan);
                periodText.Spans.Add(new Span { Text = " - " });
                periodText.Spans.Add(endSpan);
                detailsStack.Children.Add(new Label { FormattedText = periodText });

                var reasonSpan = new Span();
                reasonSpan.SetBinding(Span.TextProperty, "Reason");
                var reasonText = new FormattedString();
                reasonText.Spans.Add(new Span { Text = "Reason: " });
                reasonText.Spans.Add(reasonSpan);
                detailsStack.Children.Add(new Label { FormattedText = reasonText });
                grid.Children.Add(detailsStack);

                // Status
                var statusView = new ContentView
                {
                    BackgroundColor = GetColor("WhiteRedGray"),
                    Padding = new Thickness(25, 0)
                };
                Grid.SetColumnSpan(statusView, 2);
                Grid.SetRow(statusView, 2);
                var statusLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(0, 15)
                };
                statusLabel.SetBinding(Label.TextProperty, "Status");
                // A trigger sets the color only while Status matches its value. When none of the
                // three values match, the label keeps its default text color. The values are
                // distinct, so at most one trigger applies at a time.
                statusLabel.Triggers.Add(CreateStatusTrigger("0", "DarkBlue"));
                statusLabel.Triggers.Add(CreateStatusTrigger("1", "GrayAqua"));
                statusLabel.Triggers.Add(CreateStatusTrigger("2", "Red"));
                statusView.Content = statusLabel;
                grid.Children.Add(statusView);

                // Separator
                var separator = new BoxView
                {
                    BackgroundColor = GetColor("LightGray")
                };
                Grid.SetColumnSpan(separator, 2);
                Grid.SetRow(separator, 3);
                grid.Children.Add(separator);

                // Wrapping the grid in a ViewCell makes the template produce cells rather than
                // plain views.
                return new ViewCell { View = grid };
            });
        }

        /// <summary>
        /// Binds to the same Status path as the label and compares it with the given value. The
        /// color is looked up once, when the trigger is built, not each time it fires.
        /// </summary>
        private DataTrigger CreateStatusTrigger(string status, string colorKey)
        {
            var trigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("Status"),
                Value = status
            };
            trigger.Setters.Add(new Setter
            {
                Property = Label.TextColorProperty,
                Value = GetColor(colorKey)
            });
            return trigger;
        }

        private Color GetColor(string key)
        {
            // A page-level key shadows an application key of the same name. Application.Current is
            // only consulted when the page does not supply the key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (Color)value;
            // The value is cast directly to Color, so whatever is stored under the key must be a
            // Color.
            return (Color)Application.Current.Resources[key];
        }

    }
}
