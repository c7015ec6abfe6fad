using System.IO;
using DeliveryNoteWebService.Common.Extensions;
using ProtoBuf;

namespace services.obreto.main.serializeProvider
{
    /// <summary>
    ///     Serialisierungs-Anbieter für ProtoBuf.
    /// </summary>
    public class ProtoBufSerializeProvider : DeliveryNoteWebService.Common.Serializers.ISerializeProvider
    {
        /// <summary>
        ///     Deserialisiert ein Objekt.
        /// </summary>
        /// <typeparam name="T">Objekttyp.</typeparam>
        /// <param name="data">Zu deserialisierende Daten.</param>
        /// <returns>Das deserialisierte Objekt oder <see langword="null" /> wenn <paramref name="data" /> = <see langword="null" /> ist.</returns>
        public T DeserializeObject<T>(string data)
        {
            // Only null short-circuits, giving null for reference types; an empty string still
            // goes to decoding.
            if (data == null)
            {
                return default(T);
            }

            // Expects Base64 text of protobuf bytes, the form SerializeObject produces.
            using (var stream = new MemoryStream(data.ConvertFromBase64String()))
            {
                return Serializer.Deserialize<T>(stream);
            }
        }

        /// <summary>
        ///     Serialisiert ein Objekt
        /// </summary>
        /// <param name="value">Zu serialisierendes Objekt.</param>
        /// <returns>Die serialisierten Daten.</returns>
        /// <remarks>
        ///     Wenn <paramref name="value" /> = <see langword="null" /> ist, wird <see langword="null" /> zurückgegeben.
        /// </remarks>
        public string SerializeObject(object value)
        {
            if (value == null)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, value);
                // Bytes are Base64-encoded so the result fits the string-based ISerializeProvider
                // contract.
                return stream.ToArray().ConvertToBase64String();
            }
        }
    }
}
