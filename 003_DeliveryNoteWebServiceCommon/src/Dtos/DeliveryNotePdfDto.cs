/*
 * A protobuf contract for a delivery note PDF; its members carry tags 1 to 10, and the two offset
 * dates are not serialized.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using ProtoBuf;

namespace DeliveryNoteWebService.Common.Dtos
{
    [ProtoContract]
    public class DeliveryNotePdfDto
    {
        [ProtoMember(1)]
        public long Id { get; set; }

        [ProtoMember(2)]
        public string CustomerSystemId { get; set; }

        [ProtoMember(3)]
        public string CompanyNo { get; set; }

        [ProtoMember(4)]
        public string DeliverynoteNo { get; set; }

        [ProtoMember(5)]
        public DateTime DeliveryDateTime { get; set; }

        [ProtoMember(6)]
        public string PlantNo { get; set; }

        [ProtoMember(7)]
        public string Filename { get; set; }

        [ProtoMember(8)]
        public string PDFData { get; set; }

        /// <summary>
        /// Hashes CustomerSystemId, DeliverynoteNo, PlantNo, Filename and only the day of month of
        /// DeliveryDateTime through MD5, then reads the first four digest bytes as an int in
        /// machine byte order. Id, CompanyNo, PDFData and the stored dates are ignored, so two
        /// records that differ only in those fields, or that are delivered on the 5th of different
        /// months, give equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            var hashableString = $"{CustomerSystemId}-{DeliverynoteNo}-{PlantNo}-{Filename}-{DeliveryDateTime.Day}";
            // BitConverter.ToInt32 will throw an exception if byte array has less than 4 bytes!
            return BitConverter.ToInt32(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(hashableString)), 0);
        }

        [ProtoMember(9)]
        public DateTime? CreatedDate { get; set; }
        [ProtoMember(10)]
        public DateTime? ModifiedDate { get; set; }
        [ProtoIgnore]
        public DateTimeOffset? CreatedDateOffset { get; set; }
        [ProtoIgnore]
        public DateTimeOffset? ModifiedDateOffset { get; set; }
    }
}
