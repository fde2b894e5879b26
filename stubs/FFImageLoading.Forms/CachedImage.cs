// Stand-in for the FFImageLoading.Forms library (no registry here serves it): only the members the app uses.
// Shows the picture as a plain Xamarin.Forms Image; the extra settings are kept, not applied.
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static readonly BindableProperty DownsampleToViewSizeProperty = BindableProperty.Create(
            nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);

        public bool DownsampleToViewSize
        {
            get => (bool)GetValue(DownsampleToViewSizeProperty);
            set => SetValue(DownsampleToViewSizeProperty, value);
        }

        public IList<ITransformation> Transformations { get; set; } = new List<ITransformation>();
    }
}
