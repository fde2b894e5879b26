using System.Collections.Generic;
using Newtonsoft.Json;

namespace VALSANEX.CheckIn.Models.Entities
{
    /// <summary>
    /// Geofence entity
    /// </summary>
    public class Geofence
    {
        /// <summary>
        /// Name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Coordinates
        /// </summary>
        [JsonProperty("coordinates")]
        public IEnumerable<GeofenceCoordinate> Coordinates { get; set; } = new List<GeofenceCoordinate>();
    }
}
