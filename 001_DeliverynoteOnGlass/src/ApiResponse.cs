using System;

namespace DeliverynoteOnGlass
{
    /// <summary>
    /// Result of a backend call: the HTTP status and, for an error, the message to show. A status
    /// outside 2xx marks an error; the parameterless form is a success.
    /// </summary>
    public class ApiResponse
    {
        public ApiResponse() : this(200)
        {
        }

        public ApiResponse(int statusCode, string message = null)
        {
            StatusCode = statusCode;
            IsError = statusCode < 200 || statusCode > 299;
            Message = message;
        }

        public int StatusCode { get; set; }

        public bool IsError { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// An error raised on this side before or instead of an answer; the status stays 0.
        /// </summary>
        public static ApiResponse GetClientSideErrorResponse(Exception e) => new ApiResponse(0, e.Message);

        /// <summary>
        /// The backend's answer: its status and the text of its body.
        /// </summary>
        public static ApiResponse GetApiResponse(int statusCode, string content) => new ApiResponse(statusCode, content);
    }
}
