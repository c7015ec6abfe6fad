/*
 * Protobuf messages for an action on a delivery note, sharing tags 1, 3 and 4. NoteActionDto
 * carries the note as a JSON string in tag 2, while NoteActionWithoutInnerJsonDto puts the
 * DeliveryNoteRootDto itself in tag 2, so field 2 differs on the wire.
 */
namespace DeliveryNoteWebService.Common.Dtos
{
    using System;
    using DeliveryNoteWebService.Common.Enums;
    using Newtonsoft.Json;
    using ProtoBuf;

    [ProtoContract]
    public class NoteActionWithoutInnerJsonDto 
    {
        private DeliveryNoteRootDto _deliveryNote;

        [ProtoMember(2)]
        public DeliveryNoteRootDto DeliveryNote
        {
            get => _deliveryNote;
            set => _deliveryNote = value;
        }

        [ProtoMember(1)]
        public DeliveryNoteType NoteType { get; set; }

        [ProtoMember(3)]
        public DateTime ModifiedDate { get; set; }

        [ProtoMember(4)]
        public ActionType ActionType { get; set; }
    }
    [ProtoContract]
    public class NoteActionDto
    {
        private DeliveryNoteRootDto _deliveryNote;

        [ProtoIgnore]
        public DeliveryNoteRootDto DeliveryNote
        {
            get => _deliveryNote;
            // Each set serializes the runtime object with Json.NET, so the fields of a derived
            // note are written too. Setting DeliveryNoteAsJson directly, as protobuf
            // deserialization does, leaves DeliveryNote unchanged.
            set
            {
                _deliveryNote = value;
                DeliveryNoteAsJson = JsonConvert.SerializeObject(_deliveryNote);
            }
        }

        [ProtoMember(1)]
        public DeliveryNoteType NoteType { get; set; }

        /// <summary>
        /// Wird nur für die Synchornisation benötigt!
        /// </summary>
        [ProtoMember(2)]
        public string DeliveryNoteAsJson { get; set; }

        [ProtoMember(3)]
        public DateTime ModifiedDate { get; set; }

        [ProtoMember(4)]
        public ActionType ActionType { get; set; }
    }
}
