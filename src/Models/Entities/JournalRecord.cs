using System;
using Newtonsoft.Json;

namespace VALSANEX.CheckIn.Models.Entities
{
    /// <summary>
    /// Journal record entity
    /// </summary>
    public class JournalRecord
    {
        /// <summary>
        /// Model identifier
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Check-in identifier
        /// </summary>
        [JsonProperty("check_in_id")]
        public int CheckInId { get; set; }

        /// <summary>
        /// Check-out identifier
        /// </summary>
        [JsonProperty("check_out_id")]
        public int CheckOutId { get; set; }

        /// <summary>
        /// Limit
        /// </summary>
        [JsonProperty("limit")]
        public decimal Limit { get; set; }

        /// <summary>
        /// Worked
        /// </summary>
        [JsonProperty("worked")]
        public decimal Worked { get; set; }

        /// <summary>
        /// Remained
        /// </summary>
        [JsonProperty("remained")]
        public decimal Remained { get; set; }

        /// <summary>
        /// Extra
        /// </summary>
        [JsonProperty("extra")]
        public decimal Extra { get; set; }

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
