/*
 * Exposes one read-only geolocation accuracy value that an implementing type supplies.
 */
using Xamarin.Essentials;

namespace VALSANEX.CheckIn.DependencyServices
{
    public interface IGeolocationAccuracy
    {
        GeolocationAccuracy Accuracy { get; }
    }
}
