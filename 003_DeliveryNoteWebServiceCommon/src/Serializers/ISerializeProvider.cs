/*
 * Turns objects into strings and strings back into typed objects.
 */
namespace DeliveryNoteWebService.Common.Serializers {
  public interface ISerializeProvider {
    T DeserializeObject<T>(string data);
    string SerializeObject(object value);
  }
}
