using System;
using Newtonsoft.Json;

namespace VALSANEX.CheckIn.Models.Entities
{
    /// <summary>
    /// Shift entity
    /// </summary>
    public class Shift
    {
        /// <summary>
        /// Model identifier
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Shift type identifier
        /// </summary>
        [JsonProperty("shift_type_id")]
        public int ShiftTypeId { get; set; }

        /// <summary>
        /// User identifier
        /// </summary>
        [JsonProperty("user_id")]
        public int UserId { get; set; }

        /// <summary>
        /// Active
        /// </summary>
        [JsonProperty("active")]
        public bool Active { get; set; }

        /// <summary>
        /// Shift start date and time
        /// </summary>
        [JsonProperty("start_at")]
        public DateTime StartAt { get; set; }

        /// <summary>
        /// Shift end date and time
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
