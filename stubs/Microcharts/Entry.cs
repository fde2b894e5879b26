// Stand-in for the Microcharts library (no registry here serves it): only the members the app uses.
namespace Microcharts
{
    // One value of a chart, with its labels.
    public class Entry
    {
        public Entry(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public string Label { get; set; }

        public string ValueLabel { get; set; }
    }
}
