using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace VALSANEX.CheckIn.Models.Entities
{
    /// <summary>
    /// Shift type entity
    /// </summary>
    public class ShiftType
    {
        /// <summary>
        /// Model identifier
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Period
        /// </summary>
        [JsonProperty("period")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ShiftTypePeriod Period { get; set; }

        /// <summary>
        /// Starting date and time
        /// </summary>
        [JsonProperty("start_at")]
        public DateTime StartAt { get; set; }

        /// <summary>
        /// Ending date and time
        /// </summary>
        [JsonProperty("end_at")]
        public DateTime EndAt { get; set; }

        /// <summary>
        /// Date and Time of creation
        /// </summary>
        [JsonProperty("created_at")]
        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// Date and Time of update
        /// </summary>
        [JsonProperty("updated_at")]
        public DateTime UpdatedAt { get; set; }
    }
}
