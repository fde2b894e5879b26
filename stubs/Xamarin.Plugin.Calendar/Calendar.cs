// Stand-in for the Xamarin.Plugin.Calendar library (no registry here serves it): only the members the app uses.
// Keeps the colours and the selected date as bindable properties; the phone stand-in sets SelectedDate.
using System;
using Xamarin.Forms;

namespace Xamarin.Plugin.Calendar.Controls
{
    public class Calendar : ContentView
    {
        public static readonly BindableProperty DaysTitleColorProperty = BindableProperty.Create(
            nameof(DaysTitleColor), typeof(Color), typeof(Calendar), Color.Default);

        public static readonly BindableProperty MonthLabelColorProperty = BindableProperty.Create(
            nameof(MonthLabelColor), typeof(Color), typeof(Calendar), Color.Default);

        public static readonly BindableProperty SelectedDateColorProperty = BindableProperty.Create(
            nameof(SelectedDateColor), typeof(Color), typeof(Calendar), Color.Default);

        public static readonly BindableProperty SelectedDayBackgroundColorProperty = BindableProperty.Create(
            nameof(SelectedDayBackgroundColor), typeof(Color), typeof(Calendar), Color.Default);

        public static readonly BindableProperty YearLabelColorProperty = BindableProperty.Create(
            nameof(YearLabelColor), typeof(Color), typeof(Calendar), Color.Default);

        public static readonly BindableProperty SwipeUpToHideEnabledProperty = BindableProperty.Create(
            nameof(SwipeUpToHideEnabled), typeof(bool), typeof(Calendar), true);

        public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(
            nameof(SelectedDate), typeof(DateTime?), typeof(Calendar), null, BindingMode.TwoWay);

        public Color DaysTitleColor
        {
            get => (Color)GetValue(DaysTitleColorProperty);
            set => SetValue(DaysTitleColorProperty, value);
        }

        public Color MonthLabelColor
        {
            get => (Color)GetValue(MonthLabelColorProperty);
            set => SetValue(MonthLabelColorProperty, value);
        }

        public Color SelectedDateColor
        {
            get => (Color)GetValue(SelectedDateColorProperty);
            set => SetValue(SelectedDateColorProperty, value);
        }

        public Color SelectedDayBackgroundColor
        {
            get => (Color)GetValue(SelectedDayBackgroundColorProperty);
            set => SetValue(SelectedDayBackgroundColorProperty, value);
        }

        public Color YearLabelColor
        {
            get => (Color)GetValue(YearLabelColorProperty);
            set => SetValue(YearLabelColorProperty, value);
        }

        public bool SwipeUpToHideEnabled
        {
            get => (bool)GetValue(SwipeUpToHideEnabledProperty);
            set => SetValue(SwipeUpToHideEnabledProperty, value);
        }

        public DateTime? SelectedDate
        {
            get => (DateTime?)GetValue(SelectedDateProperty);
            set => SetValue(SelectedDateProperty, value);
        }
    }
}
