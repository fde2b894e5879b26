/*
 * Builds the absences page entirely in code: a two-tab strip over a request form and a history
 * list, with a progress overlay on top. Every tab, field, button and the list bind to properties
 * and commands on the page's BindingContext. Tabs send their index string through TabCommand, and
 * DataTriggers on TabSelected swap the panels, so "1" shows history and any other value shows the
 * form.
 */
using VALSANEX.CheckIn.Behaviors;
using VALSANEX.CheckIn.Controls;
using VALSANEX.CheckIn.Localization;
using TouchEffect;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSANEX.CheckIn.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AbsencesView : ContentPage
    {
        private ContentPage rootView;

        public AbsencesView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads the history rows: each one is the cell that CreateAbsenceTemplate builds.
        /// </summary>
        private class AbsenceTemplate
        {
            public AbsencesView root;

            /// <summary>
            /// Each call builds a fresh template and content, so every list row gets its own cell
            /// instance.
            /// </summary>
            public object LoadDataTemplate() => root.CreateAbsenceTemplate().CreateContent();
        }

        private void InitializeComponent()
        {
            rootView = this;
            Title = Translate("Absences");
            Behaviors.Add(new ViewModelLocator());

            var mainGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var contentGrid = new Grid { RowSpacing = 0 };
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Tabs
            var tabsGrid = new Grid
            {
                Padding = new Thickness(0, 0, 0, 15),
                BackgroundColor = GetColor("WhiteRed"),
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            Grid.SetRow(tabsGrid, 0);
            tabsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            tabsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            tabsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            tabsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var requestTab = CreateTab("Request", "0");
            Grid.SetColumn(requestTab, 0);
            tabsGrid.Children.Add(requestTab);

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
            tabsGrid.Children.Add(separator);

            var historicTab = CreateTab("Historic", "1");
            Grid.SetColumn(historicTab, 2);
            tabsGrid.Children.Add(historicTab);

            contentGrid.Children.Add(tabsGrid);

            // Request form
            var requestGrid = new Grid
            {
                IsVisible = true,
                Padding = new Thickness(0, 15),
                BackgroundColor = GetColor("WhiteBlue"),
                RowSpacing = 0
            };
            Grid.SetRow(requestGrid, 1);
            var requestTrigger = new DataTrigger(typeof(Grid))
            {
                Binding = new Binding("TabSelected"),
                Value = "1"
            };
            requestTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            requestGrid.Triggers.Add(requestTrigger);
            requestGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            requestGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            requestGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var fieldsGrid = new Grid
            {
                BackgroundColor = GetColor("White"),
                RowSpacing = 0
            };
            Grid.SetRow(fieldsGrid, 0);
            fieldsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            fieldsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            fieldsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            fieldsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            fieldsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var absenceTypeField = CreateField("AbsenceType", "AbsenceType.Text", "AbsenceTypeCommand", LayoutOptions.Fill);
            Grid.SetRow(absenceTypeField, 0);
            fieldsGrid.Children.Add(absenceTypeField);

            var initAtField = CreateField("InitAt", "InitAt", "InitAtCommand", LayoutOptions.Center);
            Grid.SetRow(initAtField, 1);
            fieldsGrid.Children.Add(initAtField);

            var endAtField = CreateField("EndAt", "EndAt", "EndAtCommand", LayoutOptions.Fill);
            Grid.SetRow(endAtField, 2);
            fieldsGrid.Children.Add(endAtField);

            var reasonEditor = new Editor
            {
                AutoSize = EditorAutoSizeOption.TextChanges,
                Placeholder = Translate("Reason")
            };
            reasonEditor.SetBinding(Editor.TextProperty, "Reason");
            var reasonView = new ContentView
            {
                Padding = new Thickness(15),
                Content = reasonEditor
            };
            Grid.SetRow(reasonView, 3);
            fieldsGrid.Children.Add(reasonView);

            requestGrid.Children.Add(fieldsGrid);

            var sendLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Text = Translate("Send"),
                TextColor = GetColor("White")
            };
            var sendButton = new TouchableOpacity
            {
                Padding = new Thickness(25, 10),
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = GetColor("GrayAqua"),
                Content = sendLabel
            };
            sendButton.SetBinding(TouchEff.CommandProperty, "SubmitCommand");

            var sendView = new ContentView
            {
                Padding = new Thickness(15, 55, 15, 0),
                Content = sendButton
            };
            Grid.SetRow(sendView, 1);
            requestGrid.Children.Add(sendView);

            contentGrid.Children.Add(requestGrid);

            // History
            var historicView = new ContentView
            {
                BackgroundColor = GetColor("WhiteBlue"),
                IsVisible = false
            };
            Grid.SetRow(historicView, 1);
            var historicTrigger = new DataTrigger(typeof(ContentView))
            {
                Binding = new Binding("TabSelected"),
                Value = "1"
            };
            historicTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            historicView.Triggers.Add(historicTrigger);

            var historicList = new ListView
            {
                RowHeight = 220,
                SelectionMode = ListViewSelectionMode.None
            };
            Grid.SetRow(historicList, 1);
            historicList.SetBinding(ListView.ItemsSourceProperty, "Items");

            historicList.ItemTemplate = new DataTemplate(new AbsenceTemplate { root = this }.LoadDataTemplate);

            historicView.Content = historicList;
            contentGrid.Children.Add(historicView);

            mainGrid.Children.Add(contentGrid);

            var activityIndicator = new Controls.ActivityIndicator();
            activityIndicator.SetBinding(VisualElement.IsVisibleProperty, "InProgress");
            mainGrid.Children.Add(activityIndicator);

            Content = mainGrid;
        }

        private TouchableOpacity CreateTab(string textKey, string tabIndex)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Text = Translate(textKey)
            };
            // Only the label whose index equals TabSelected turns black; the other keeps its
            // default color.
            var selectedTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("TabSelected"),
                Value = tabIndex
            };
            selectedTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Application.Current.Resources["Black"] });
            label.Triggers.Add(selectedTrigger);

            var tab = new TouchableOpacity
            {
                Padding = new Thickness(0, 10),
                BackgroundColor = GetColor("WhiteGray"),
                Content = label
            };
            tab.SetBinding(TouchEff.CommandProperty, "TabCommand");
            // The parameter is the same string the trigger compares, so the command receives "0"
            // or "1".
            tab.SetValue(TouchEff.CommandParameterProperty, tabIndex);
            return tab;
        }

        private TouchableOpacity CreateField(string titleKey, string valuePath, string commandPath, LayoutOptions iconVerticalOptions)
        {
            var titleLabel = new Label
            {
                Text = Translate(titleKey),
                TextColor = GetColor("Black")
            };
            var valueLabel = new Label();
            // The path may be nested, as with "AbsenceType.Text", which reads Text from the bound
            // AbsenceType object.
            valueLabel.SetBinding(Label.TextProperty, valuePath);

            var texts = new StackLayout();
            texts.Children.Add(titleLabel);
            texts.Children.Add(valueLabel);

            var icon = new Image
            {
                HeightRequest = 25,
                WidthRequest = 25,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = iconVerticalOptions,
                Source = "icon.png"
            };

            var content = new Grid { Padding = new Thickness(15) };
            content.Children.Add(texts);
            content.Children.Add(icon);

            var field = new TouchableOpacity { Content = content };
            // The whole row, titles and icon included, is the touch target for its command.
            field.SetBinding(TouchEff.CommandProperty, commandPath);
            field.SetValue(TouchEff.PressedBackgroundColorProperty, Color.LightGray);
            return field;
        }

        private static string Translate(string key)
        {
            // No service provider is passed, so the translation depends only on the key.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }
    }
}
