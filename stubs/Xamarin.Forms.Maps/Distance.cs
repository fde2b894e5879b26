// Stand-in for the Xamarin.Forms.Maps library (no registry here serves it): only the members the app uses.
namespace Xamarin.Forms.Maps
{
    public struct Distance
    {
        private Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public double Kilometers => Meters / 1000.0;

        public static Distance FromKilometers(double kilometers)
        {
            return new Distance(kilometers * 1000.0);
        }
    }
}
