/*
 * Builds the management page in code: a header with two tabs switches between a pending list and a
 * completed list, and the completed list has its own approved and rejected sub-tabs. Tabs bind to
 * view-model commands and pass the fixed string parameters "0" and "1". DataTriggers on
 * TabSelected and TabCompletedSelected then recolor the labels and show or hide the sections, so
 * the page keeps no selection state of its own. A busy indicator bound to InProgress is stacked
 * over the whole layout. List rows come from small nested loader classes that call back into the
 * page to build each cell.
 */
using System;
using VALSANEX.CheckIn.Behaviors;
using VALSANEX.CheckIn.Classes;
using VALSANEX.CheckIn.Controls;
using VALSANEX.CheckIn.Localization;
using VALSANEX.CheckIn.ViewModels;
using TouchEffect;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ActivityIndicator = VALSANEX.CheckIn.Controls.ActivityIndicator;

namespace VALSANEX.CheckIn.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManagementView : ContentPage
    {
        private ContentPage rootView;

		public ManagementView()
        {
            InitializeComponent();

            // All bindings created during layout hold only paths, so they resolve against this
            // shared Management view model once it is assigned here.
            BindingContext = Locator.Shared.Management;
        }

        /// <summary>
        /// Row 0 holds the auto-sized header, and row 1 holds both list sections on top of each
        /// other, with triggers deciding which one is visible. The indicator is added to the outer
        /// grid after the content, so it draws on top of the content while InProgress is true.
        /// </summary>
        private void InitializeComponent()
        {
            rootView = this;
            Title = Translate("Management");
            Behaviors.Add(new ViewModelLocator());

            var content = new Grid();
            content.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            content.Children.Add(CreateHeader());
            content.Children.Add(CreatePendingSection());
            content.Children.Add(CreateCompletedSection());

            var indicator = new ActivityIndicator();
            indicator.SetBinding(VisualElement.IsVisibleProperty, "InProgress");

            var root = new Grid();
            root.Children.Add(content);
            root.Children.Add(indicator);

            Content = root;
        }

        private Grid CreateHeader()
        {
            var header = new Grid
            {
                Padding = new Thickness(0, 0, 0, 15),
                BackgroundColor = GetColor("WhiteRed"),
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            Grid.SetRow(header, 0);
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // This one-unit column sits between two equal star columns and holds the separator, so
            // the two tabs split the remaining width evenly.
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var pendingLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Text = Translate("Pending")
            };
            // The label turns black only while TabSelected matches "0" and returns to its default
            // color when the value changes.
            pendingLabel.Triggers.Add(CreateTrigger(typeof(Label), "TabSelected", "0", Label.TextColorProperty, GetResource("Black")));
            // A tap runs TabCommand with "0". The completed tab below does the same with "1".
            var pendingTab = CreateTab(pendingLabel, new Thickness(0, 10), "WhiteGray", "TabCommand", "0");
            Grid.SetColumn(pendingTab, 0);
            header.Children.Add(pendingTab);

            // The wrapper uses the tabs' background color, so the 12-high gray bar appears as a
            // short divider centered between the tabs.
            var separator = new ContentView
            {
                BackgroundColor = GetColor("WhiteGray"),
                Content = new BoxView
                {
                    HeightRequest = 12,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = GetColor("Gray")
                }
            };
            Grid.SetColumn(separator, 1);
            header.Children.Add(separator);

            var completedLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Text = Translate("Completed")
            };
            completedLabel.Triggers.Add(CreateTrigger(typeof(Label), "TabSelected", "1", Label.TextColorProperty, GetResource("Black")));
            var completedTab = CreateTab(completedLabel, new Thickness(0, 10), "WhiteGray", "TabCommand", "1");
            Grid.SetColumn(completedTab, 2);
            header.Children.Add(completedTab);

            return header;
        }

        private ContentView CreatePendingSection()
        {
            var section = new ContentView { BackgroundColor = GetColor("WhiteBlue") };
            Grid.SetRow(section, 1);
            // The pending section is visible by default and hides while TabSelected is "1". The
            // completed section starts hidden and shows on "1", so "0" shows pending and "1" swaps
            // the two sections.
            section.Triggers.Add(CreateTrigger(typeof(ContentView), "TabSelected", "1", VisualElement.IsVisibleProperty, false));

            var list = new ListView
            {
                RowHeight = 220,
                SelectionMode = ListViewSelectionMode.None
            };
            Grid.SetRow(list, 1);
            list.SetBinding(ListView.ItemsSourceProperty, "Pending");
            // The DataTemplate calls the loader for each cell it creates. The root field lets the
            // nested class reach the page's cell factory.
            list.ItemTemplate = new DataTemplate(new PendingTemplate { root = this }.LoadDataTemplate);

            section.Content = list;
            return section;
        }

        private Grid CreateCompletedSection()
        {
            var section = new Grid
            {
                IsVisible = false,
                BackgroundColor = GetColor("WhiteBlue")
            };
            Grid.SetRow(section, 1);
            section.Triggers.Add(CreateTrigger(typeof(Grid), "TabSelected", "1", VisualElement.IsVisibleProperty, true));
            section.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            section.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            section.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var tabs = new Grid
            {
                Margin = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            Grid.SetRow(tabs, 0);
            tabs.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            tabs.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            tabs.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            tabs.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // The sub-tabs take columns 0 and 1 and send "0" for approved and "1" for rejected to
            // TabCompletedCommand.
            AddCompletedTab(tabs, 0, Translate("Approved"), "0");
            AddCompletedTab(tabs, 1, Translate("Rejected"), "1");

            section.Children.Add(tabs);

            var list = new ListView
            {
                RowHeight = 220,
                SelectionMode = ListViewSelectionMode.None
            };
            Grid.SetRow(list, 1);
            list.SetBinding(ListView.ItemsSourceProperty, "Completed");
            list.ItemTemplate = new DataTemplate(new CompletedTemplate { root = this }.LoadDataTemplate);
            section.Children.Add(list);

            return section;
        }

        /// <summary>
        /// Each sub-tab fills one column across two rows: the tappable label in row 0 and a 4-high
        /// marker in row 1. The label changes from WhiteGray to White, and the marker turns yellow,
        /// only while TabCompletedSelected equals the tab's parameter.
        /// </summary>
        private static void AddCompletedTab(Grid tabs, int column, string text, string parameter)
        {
            var label = new Label
            {
                Text = text,
                TextColor = GetColor("WhiteGray")
            };
            label.Triggers.Add(CreateTrigger(typeof(Label), "TabCompletedSelected", parameter, Label.TextColorProperty, GetResource("White")));

            var tab = CreateTab(label, new Thickness(25, 10), "LightBlue", "TabCompletedCommand", parameter);
            Grid.SetColumn(tab, column);
            Grid.SetRow(tab, 0);
            tabs.Children.Add(tab);

            // The marker sets no background itself, so it only shows as a colored bar while its
            // trigger applies.
            var marker = new BoxView { HeightRequest = 4 };
            Grid.SetColumn(marker, column);
            Grid.SetRow(marker, 1);
            marker.Triggers.Add(CreateTrigger(typeof(BoxView), "TabCompletedSelected", parameter, VisualElement.BackgroundColorProperty, GetResource("Yellow")));
            tabs.Children.Add(marker);
        }

        /// <summary>
        /// The command is bound by path, so it comes from the view model. The parameter is a fixed
        /// string that tells the command which tab was tapped.
        /// </summary>
        private static TouchableOpacity CreateTab(View content, Thickness padding, string backgroundKey, string commandPath, string parameter)
        {
            var tab = new TouchableOpacity
            {
                Padding = padding,
                BackgroundColor = GetColor(backgroundKey)
            };
            tab.SetBinding(TouchEff.CommandProperty, commandPath);
            tab.SetValue(TouchEff.CommandParameterProperty, parameter);
            tab.Content = content;
            return tab;
        }

        /// <summary>
        /// The setter applies while the bound value at path matches value, and is undone when it
        /// stops matching. Every caller passes the string "0" or "1" as value.
        /// </summary>
        private static DataTrigger CreateTrigger(Type targetType, string path, string value, BindableProperty property, object setterValue)
        {
            var trigger = new DataTrigger(targetType)
            {
                Binding = new Binding(path),
                Value = value
            };
            trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
            return trigger;
        }

        /// <summary>
        /// Loads a pending row: the request cell, with its approve and reject actions.
        /// </summary>
        private class PendingTemplate
        {
            public ManagementView root;

            /// <summary>
            /// Each call builds a new request cell, so every row gets its own cell.
            /// </summary>
            public object LoadDataTemplate() => root.CreateRequestCell();
        }

        /// <summary>
        /// Loads a completed row: the permission cell, which only shows the status.
        /// </summary>
        private class CompletedTemplate
        {
            public ManagementView root;

            /// <summary>
            /// Each call builds a new permission cell for one completed row.
            /// </summary>
            public object LoadDataTemplate() => root.CreatePermissionCell();
        }

        private static string Translate(string text)
        {
            // A static helper runs the localization markup extension directly, with no XAML
            // service provider, and returns its result as a string.
            return (string)new TranslateExtension { Text = text }.ProvideValue(null);
        }

        private static object GetResource(string key)
        {
            // The key is looked up in the application-wide resource dictionary.
            return Application.Current.Resources[key];
        }

        private static Color GetColor(string key)
        {
            // The unboxing cast fails unless the resource stored under key is a Color.
            return (Color)GetResource(key);
        }
    }
}
