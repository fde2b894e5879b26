using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace VALSANEX.CheckIn.Models.Entities
{
    /// <summary>
    /// User entity
    /// </summary>
    public class User
    {
        /// <summary>
        /// User identifier
        /// </summary>
        [JsonProperty("user_uid")]
        public string Id { get; set; }

        /// <summary>
        /// First name
        /// </summary>
        [JsonProperty("user_firstname")]
        public string FirstName { get; set; }

        /// <summary>
        /// Last name
        /// </summary>
        [JsonProperty("user_lastname")]
        public string LastName { get; set; }

        /// <summary>
        /// Full name
        /// </summary>
        [JsonIgnore]
        public string FullName => FirstName + " " + LastName;

        /// <summary>
        /// Account
        /// </summary>
        [JsonProperty("user_account")]
        public string Account { get; set; }

        /// <summary>
        /// Email
        /// </summary>
        [JsonProperty("user_email")]
        public string Email { get; set; }

        /// <summary>
        /// Wrong login attempts
        /// </summary>
        [JsonProperty("wrong_logins")]
        public int AttemptLogins { get; set; }

        /// <summary>
        /// Language
        /// </summary>
        [JsonProperty("user_lang")]
        public string Language { get; set; }

        /// <summary>
        /// Language sanitized
        /// </summary>
        [JsonIgnore]
        public string LanguageSanitized => (Language ?? string.Empty).Split('-').FirstOrDefault();

        /// <summary>
        /// Avatar JS
        /// </summary>
        [JsonProperty("user_avatar")]
        public string AvatarBase64JS { get; set; }

        /// <summary>
        /// Avatar Base 64
        /// </summary>
        [JsonIgnore]
        public string AvatarBase64
        {
            get
            {
                // Null or empty input yields null rather than an empty string, so callers can test
                // for a missing avatar with one null check.
                if (string.IsNullOrEmpty(AvatarBase64JS))
                {
                    return null;
                }

                // Removes a data URI prefix such as "data:image/png;base64," so only the raw
                // base64 payload remains.
                var pattern = @"data:\w*/\w*;base64,";

                return Regex.Replace(AvatarBase64JS, pattern, string.Empty);
            }
        }

        /// <summary>
        /// Phone
        /// </summary>
        [JsonProperty("user_phone")]
        public string Phone { get; set; }

        /// <summary>
        /// Group identifier
        /// </summary>
        [JsonProperty("user_group_uid")]
        public string GroupId { get; set; }

        /// <summary>
        /// Employee identifier
        /// </summary>
        [JsonProperty("employee_uid")]
        public string EmployeeId { get; set; }
    }
}
