/*
 * Xamarin.Forms page that loads its XAML layout and remembers its newest instance statically.
 */
using System.Collections.Generic;

using Xamarin.Forms;

namespace VALSANEX.CheckIn.Views
{
    public partial class JournalsView : ContentPage
    {
        static JournalsView Current { get; set; }

        public JournalsView()
        {
            InitializeComponent();

            // Each construction replaces the earlier reference.
            Current = this;
        }

        public static void UpdateChart(IEnumerable<Microcharts.Entry> entries)
        {
        }
    }
}
