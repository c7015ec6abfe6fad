/*
 * Defines claim type identifiers as constants, each formed by appending a path suffix to one
 * shared namespace prefix.
 */
namespace DeliveryNoteWebService.Common
{
    /// <summary>
    /// ClaimTypes
    /// </summary>
    public class FenronixClaimTypes
    {
        /// <summary>
        /// Internal, so other assemblies see only the composed constants.
        /// </summary>
        internal const string ClaimTypeNamespace = "http://fenronix.at/identity/claims";

        /// <summary>
        /// Tenant
        /// </summary>
        public const string Tenant = ClaimTypeNamespace + "/tenant";

        /// <summary>
        /// VehicleNo
        /// </summary>
        public const string VehicleNo = ClaimTypeNamespace + "/VehicleNo";
    }
}
