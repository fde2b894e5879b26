using Newtonsoft.Json;

namespace VALSANEX.CheckIn.Models.Entities
{
    /// <summary>
    /// Geofence coordinate entity
    /// </summary>
    public class GeofenceCoordinate
    {
        /// <summary>
        /// Latitude
        /// </summary>
        [JsonProperty("lat")]
        public double Latitude { get; set; }

        /// <summary>
        /// Longitude
        /// </summary>
        [JsonProperty("lng")]
        public double Longitude { get; set; }
    }
}
