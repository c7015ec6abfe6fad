/*
 * Pairs signature bytes with a SignatureRole.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    using DeliveryNoteWebService.Common.Enums;

    public class SignatureDto
    {
        public byte[] Signature { get; set; }

        public SignatureRole Role { get; set; }

        /// <summary>
        /// Prints the role and whether any bytes are present, but never the bytes themselves; a
        /// null or empty array gives False.
        /// </summary>
        public override string ToString()
        {
            return $@"Role={this.Role};{this.Signature != null && this.Signature.Length != 0}";
        }
    }
}
