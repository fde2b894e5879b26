using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace VALSANEX.CheckIn.Models.Entities
{
    /// <summary>
    /// Absence entity
    /// </summary>
    public class Absence
    {
        /// <summary>
        /// Model identifier
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Absence type
        /// </summary>
        [JsonProperty("absence_type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public AbsenceType Type { get; set; }

        /// <summary>
        /// Absence starting date and time
        /// </summary>
        [JsonProperty("start_at")]
        public DateTime StartAt { get; set; }

        /// <summary>
        /// Absence ending date and time
        /// </summary>
        [JsonProperty("end_at")]
        public DateTime EndAt { get; set; }

        /// <summary>
        /// Reason
        /// </summary>
        [JsonProperty("reason")]
        public string Reason { get; set; }

        /// <summary>
        /// Status
        /// </summary>
        [JsonProperty("status")]
        [JsonConverter(typeof(StringEnumConverter))]
        public AbsenceStatus Status { get; set; }

        /// <summary>
        /// Comments
        /// </summary>
        [JsonProperty("comments")]
        public string Comments { get; set; }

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
