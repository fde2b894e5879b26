using System.Collections.Generic;
using Newtonsoft.Json;

namespace VALSANEX.CheckIn.Models.Entities
{
    /// <summary>
    /// Employee entity
    /// </summary>
    public class Employee
    {
        /// <summary>
        /// Code
        /// </summary>
        [JsonProperty("code")]
        public string Code { get; set; }

        /// <summary>
        /// Email
        /// </summary>
        [JsonProperty("work_email")]
        public string Email { get; set; }

        /// <summary>
        /// Job title
        /// </summary>
        [JsonProperty("job_title")]
        public string JobTitle { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Phone
        /// </summary>
        [JsonProperty("personal_phone")]
        public string Phone { get; set; }

        /// <summary>
        /// Status
        /// </summary>
        [JsonProperty("status")]
        public EmployeeStatus? Status { get; set; }

        /// <summary>
        /// Geofences
        /// </summary>
        [JsonProperty("geofences")]
        public IEnumerable<Geofence> Geofences { get; set; } = new List<Geofence>();
    }
}
