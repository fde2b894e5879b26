// Stand-in for the Xamarin.Forms.Maps library (no registry here serves it): only the members the app uses.
using System.Collections.Generic;

namespace Xamarin.Forms.Maps
{
    public class Polygon : MapElement
    {
        public static readonly BindableProperty StrokeWidthProperty = BindableProperty.Create(
            nameof(StrokeWidth), typeof(float), typeof(Polygon), 1f);

        public static readonly BindableProperty StrokeColorProperty = BindableProperty.Create(
            nameof(StrokeColor), typeof(Color), typeof(Polygon), Color.Default);

        public static readonly BindableProperty FillColorProperty = BindableProperty.Create(
            nameof(FillColor), typeof(Color), typeof(Polygon), Color.Default);

        public float StrokeWidth
        {
            get => (float)GetValue(StrokeWidthProperty);
            set => SetValue(StrokeWidthProperty, value);
        }

        public Color StrokeColor
        {
            get => (Color)GetValue(StrokeColorProperty);
            set => SetValue(StrokeColorProperty, value);
        }

        public Color FillColor
        {
            get => (Color)GetValue(FillColorProperty);
            set => SetValue(FillColorProperty, value);
        }

        public IList<Position> Geopath { get; } = new List<Position>();
    }
}
