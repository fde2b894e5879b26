// Stand-in for the Xamarin.Forms.Maps library (no registry here serves it): only the members the app uses.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
    // Keeps the shapes and the region asked for; the phone stand-in can describe them.
    public class Map : View
    {
        public static readonly BindableProperty IsShowingUserProperty = BindableProperty.Create(
            nameof(IsShowingUser), typeof(bool), typeof(Map), false);

        private MapSpan visibleRegion;

        public IList<MapElement> MapElements { get; } = new ObservableCollection<MapElement>();

        public bool IsShowingUser
        {
            get => (bool)GetValue(IsShowingUserProperty);
            set => SetValue(IsShowingUserProperty, value);
        }

        public MapSpan VisibleRegion
        {
            get => visibleRegion;
            private set
            {
                visibleRegion = value;
                OnPropertyChanged();
            }
        }

        public void MoveToRegion(MapSpan span)
        {
            VisibleRegion = span ?? throw new ArgumentNullException(nameof(span));
        }
    }
}
