/*
 * Builds, entirely in code, the list cell that shows one permission entry as a two-column grid.
 * The top row pairs the entry's creation time with a user name, the next rows hold the permission
 * period, the reason and a colored status, and a thin separator closes the cell. Most bindings
 * resolve against the cell's own data item, but the user name binds to `rootView`'s binding
 * context instead.
 */
using System;
using VALSANEX.CheckIn.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSANEX.CheckIn.Views
{
    public partial class ManagementView : ContentPage
    {
        /// <summary>
        /// Each call builds a new view tree, so no controls are shared between cells.
        /// </summary>
        private ViewCell CreatePermissionCell()
        {
            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = GetResourceColor("White"),
                RowSpacing = 0
            };
            // The star column takes whatever width the auto column, sized to the user stack,
            // leaves over.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // The first three rows grow to fit their content; the fourth is fixed at 2 units and
            // holds only the separator.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });

            var createdStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(15)
            };
            // No column is set, so the stack stays in the default column 0, the wide star column.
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
            // A bare path binds against the cell's binding context, so each row shows its own
            // item's `CreatedAt` value.
            createdLabel.SetBinding(Label.TextProperty, "CreatedAt");
            createdStack.Children.Add(createdLabel);
            grid.Children.Add(createdStack);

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
            // The explicit source makes this read `UserName` from `rootView`'s binding context, so
            // every cell shows the same name rather than a value from its item.
            userLabel.SetBinding(Label.TextProperty, new Binding("BindingContext.UserName", source: rootView));
            userStack.Children.Add(userLabel);
            grid.Children.Add(userStack);

            var detailsStack = new StackLayout
            {
                Padding = new Thickness(15, 5, 15, 20),
                Spacing = 0
            };
            // Spanning both columns lets the details use the full cell width under the two top
            // stacks.
            Grid.SetColumnSpan(detailsStack, 2);
            Grid.SetRow(detailsStack, 1);
            detailsStack.Children.Add(new Label
            {
                Text = "Permission",
                TextColor = GetResourceColor("Black")
            });

            // The period is one label built from three spans, so an item with `StartAt` A and
            // `EndAt` B reads "A - B" on a single line.
            var periodText = new FormattedString();
            var startSpan = new Span();
            startSpan.SetBinding(Span.TextProperty, "StartAt");
            periodText.Spans.Add(startSpan);
            periodText.Spans.Add(new Span { Text = " - " });
            var endSpan = new Span();
            endSpan.SetBinding(Span.TextProperty, "EndAt");
            periodText.Spans.Add(endSpan);
            detailsStack.Children.Add(new Label { FormattedText = periodText });

            // The fixed prefix and the bound `Reason` span share one label, keeping them on the
            // same line.
            var reasonText = new FormattedString();
            reasonText.Spans.Add(new Span { Text = "Reason: " });
            var reasonSpan = new Span();
            reasonSpan.SetBinding(Span.TextProperty, "Reason");
            reasonText.Spans.Add(reasonSpan);
            detailsStack.Children.Add(new Label { FormattedText = reasonText });
            grid.Children.Add(detailsStack);

            var statusView = new ContentView
            {
                BackgroundColor = GetResourceColor("WhiteRedGray"),
                Padding = new Thickness(25, 0)
            };
            Grid.SetColumnSpan(statusView, 2);
            Grid.SetRow(statusView, 2);
            var statusLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(0, 15)
            };
            // The label shows the `Status` value itself; the triggers below only change its color.
            statusLabel.SetBinding(Label.TextProperty, "Status");

            // The trigger binding has no source, so it reads `Status` from the same item as the
            // label. A status of "1" turns the text GrayAqua, "2" turns it red, and any other
            // value keeps the default text color.
            var approvedTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("Status"),
                Value = "1"
            };
            approvedTrigger.Setters.Add(new Setter
            {
                Property = Label.TextColorProperty,
                Value = GetResourceColor("GrayAqua")
            });
            statusLabel.Triggers.Add(approvedTrigger);

            var rejectedTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("Status"),
                Value = "2"
            };
            rejectedTrigger.Setters.Add(new Setter
            {
                Property = Label.TextColorProperty,
                Value = GetResourceColor("Red")
            });
            statusLabel.Triggers.Add(rejectedTrigger);

            statusView.Content = statusLabel;
            grid.Children.Add(statusView);

            // The box fills the fixed 2-unit fourth row across both columns, drawing a thin line
            // under each entry.
            var separator = new BoxView
            {
                BackgroundColor = GetResourceColor("LightGray")
            };
            Grid.SetColumnSpan(separator, 2);
            Grid.SetRow(separator, 3);
            grid.Children.Add(separator);

            return new ViewCell { View = grid };
        }
    }
}
