using System;
using Newtonsoft.Json;

namespace VALSANEX.CheckIn.Models.Entities
{
    /// <summary>
    /// Message entity
    /// </summary>
    public class Message
    {
        /// <summary>
        /// Model identifier
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Sender identifier
        /// </summary>
        [JsonProperty("sender_id")]
        public int SenderId { get; set; }

        /// <summary>
        /// Receiver identifier
        /// </summary>
        [JsonProperty("receiver_id")]
        public int ReceiverId { get; set; }

        /// <summary>
        /// Topic
        /// </summary>
        [JsonProperty("topic")]
        public string Topic { get; set; }

        /// <summary>
        /// Content
        /// </summary>
        [JsonProperty("content")]
        public string Content { get; set; }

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
