/*
 * Builds, in code, the row template for the page's list of requests. Each row shows the request's
 * date, period, reason and status, which are bound to the list item. The user name and the Approve
 * and Reject commands are bound to rootView's BindingContext instead. The action buttons pass the
 * row's item to those commands. Colours come from resource keys looked up first on the page and
 * then on the application.
 */
using VALSANEX.CheckIn.Controls;
using VALSANEX.CheckIn.Localization;
using TouchEffect;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSANEX.CheckIn.Views
{
    [XamlFilePath("Views/ManagementView.xaml")]
    public partial class ManagementView : ContentPage
    {
        /// <summary>
        /// Lays out a two-column, four-row grid. Row 0 holds the date on the left and the user on
        /// the right. Row 1 holds the details, row 2 the status and actions, and row 3 a 2-unit
        /// separator. The three lower rows span both columns.
        /// </summary>
        private ViewCell CreateRequestCell()
        {
            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = GetResourceColor("White"),
                RowSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(2) }
                }
            };

            // Request date
            var createdAtLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            // This path has no source, so it resolves against the cell's BindingContext, which is
            // the list item.
            createdAtLabel.SetBinding(Label.TextProperty, "CreatedAt");

            var dateLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(15),
                Children = { CreateIcon(), createdAtLabel }
            };
            // The column is not set, so the date stays in column 0, the star-width column, and the
            // user block sits to its right in the Auto column.
            Grid.SetRow(dateLayout, 0);
            grid.Children.Add(dateLayout);

            // Requester
            var userLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            // The source is rootView rather than the item, so every row shows the same page-level
            // user name, not a value from the request.
            userLabel.SetBinding(Label.TextProperty, new Binding("BindingContext.UserName", source: rootView));

            var userLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(15),
                Children = { CreateIcon(), userLabel }
            };
            Grid.SetColumn(userLayout, 1);
            Grid.SetRow(userLayout, 0);
            grid.Children.Add(userLayout);

            // Details
            var permissionLabel = new Label
            {
                Text = "Permission",
                TextColor = GetResourceColor("Black")
            };

            // Spans carry their own bindings, so the start, the literal " - " and the end render
            // as one label that updates per item.
            var startSpan = new Span();
            startSpan.SetBinding(Span.TextProperty, "StartAt");
            var endSpan = new Span();
            endSpan.SetBinding(Span.TextProperty, "EndAt");
            var periodLabel = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans = { startSpan, new Span { Text = " - " }, endSpan }
                }
            };

            var reasonSpan = new Span();
            reasonSpan.SetBinding(Span.TextProperty, "Reason");
            var reasonLabel = new Label
            {
                FormattedText = new FormattedString
                {
                    Spans = { new Span { Text = "Reason: " }, reasonSpan }
                }
            };

            // The padding is 15 left and right, 5 on top and 20 below. Spacing 0 stacks the three
            // labels with no gap.
            var detailsLayout = new StackLayout
            {
                Padding = new Thickness(15, 5, 15, 20),
                Spacing = 0,
                Children = { permissionLabel, periodLabel, reasonLabel }
            };
            Grid.SetColumnSpan(detailsLayout, 2);
            Grid.SetRow(detailsLayout, 1);
            grid.Children.Add(detailsLayout);

            // Status and actions
            var actionsGrid = new Grid
            {
                Padding = new Thickness(25, 0),
                BackgroundColor = GetResourceColor("WhiteRedGray"),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            // The span and row are set before the grid is added below. That order is fine, because
            // attached properties are read when the parent lays out its children.
            Grid.SetColumnSpan(actionsGrid, 2);
            Grid.SetRow(actionsGrid, 2);

            var statusLabel = new Label
            {
                Margin = new Thickness(0, 15),
                TextColor = GetResourceColor("DarkBlue")
            };
            statusLabel.SetBinding(Label.TextProperty, "Status");
            // No column is set here, so the status lands in column 0. Its star width pushes both
            // buttons to the right edge.
            actionsGrid.Children.Add(new ContentView { Content = statusLabel });

            // The column indexes 1 and 2 match the two Auto columns of the actions grid.
            actionsGrid.Children.Add(CreateActionButton(1, "BindingContext.ApproveCommand", "Approve", "GrayAqua"));
            actionsGrid.Children.Add(CreateActionButton(2, "BindingContext.RejectCommand", "Reject", "Red"));

            grid.Children.Add(actionsGrid);

            // Separator
            var separator = new BoxView
            {
                BackgroundColor = GetResourceColor("LightGray")
            };
            Grid.SetColumnSpan(separator, 2);
            Grid.SetRow(separator, 3);
            grid.Children.Add(separator);

            // A new grid and new views are built on each call, so no cell shares controls with
            // another.
            return new ViewCell { View = grid };
        }

        private static Image CreateIcon()
        {
            return new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                WidthRequest = 20,
                Source = "icon.png"
            };
        }

        /// <summary>
        /// Makes a tappable label placed in the given column of the actions grid. Its text is the
        /// translation of the key and its colour is the resource under the key.
        /// </summary>
        private TouchableOpacity CreateActionButton(int column, string commandPath, string textKey, string colorKey)
        {
            var label = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                Text = (string)new TranslateExtension { Text = textKey }.ProvideValue(null),
                TextColor = GetResourceColor(colorKey)
            };

            var button = new TouchableOpacity
            {
                Padding = new Thickness(10, 0),
                Content = label
            };
            Grid.SetColumn(button, column);
            // The command path starts at rootView, so it reaches the page's BindingContext rather
            // than the list item, which holds no such command.
            button.SetBinding(TouchEff.CommandProperty, new Binding(commandPath, source: rootView));
            // The path "." binds the whole BindingContext of the cell, so the command receives the
            // request item of the tapped row.
            button.SetBinding(TouchEff.CommandParameterProperty, ".");
            button.SetValue(TouchEff.PressedBackgroundColorProperty, Color.LightGray);
            return button;
        }

        private Color GetResourceColor(string key)
        {
            // The page's own dictionary is checked first, so a page-level entry overrides an
            // application-level one with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Color)value;
            }

            // This is the fallback. The value is cast to Color, so an entry of another type throws
            // an InvalidCastException.
            return (Color)Application.Current.Resources[key];
        }
    }
}
