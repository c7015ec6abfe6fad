using Newtonsoft.Json;

namespace DeliverynoteOnGlass
{
    /// <summary>
    /// Error object that is returned by the API when it notices a user error.
    /// </summary>
    public class ValidationError
    {
        /// <summary>
        /// Empty constructor for serialization.
        /// </summary>
        public ValidationError()
        {
        }

        /// <summary>
        /// Create a new <see cref="ValidationError"/> for the field and message.
        /// </summary>
        /// <param name="field">The field that was wrong.</param>
        /// <param name="message">The validation error message.</param>
        [JsonConstructor]
        public ValidationError(string field, string message)
        {
            // An empty field name is stored as null so it is left out of the JSON, same as no
            // field.
            Field = field != string.Empty ? field : null;
            Message = message;
        }

        /// <summary>
        /// The name of the field with the error.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Field { get; }

        /// <summary>
        /// The validation message.
        /// </summary>
        public string Message { get; }
    }
}
