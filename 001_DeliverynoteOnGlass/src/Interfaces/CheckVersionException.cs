/*
 * Exception type for version-check failures, with constructors for a message, an inner exception,
 * or both.
 */
using System; 
 
namespace DeliverynoteOnGlass.Interfaces 
{ 
    public class CheckVersionException : Exception 
    { 
        public CheckVersionException(string message) : base(message) { } 
        /// <summary>
        /// This form passes an empty message to the base exception and keeps the inner exception.
        /// </summary>
        public CheckVersionException(Exception innerException) : base("", innerException) { } 
 
        public CheckVersionException(string message, Exception innerException) : base(message, innerException) { } 
    } 
}
