// Stand-in for the Microcharts library (no registry here serves it): the app names the type, calls nothing on it.
namespace Microcharts
{
    // One value of a chart.
    public class Entry
    {
    }
}
