/*
 * Static extension helpers with no shared state. One reads the "DeliveryNote" property of a JSON
 * object as a typed value, and another maps a one-letter code to a small integer. A JSON round
 * trip converts comment template DTOs into comment items. Two more walk a Xamarin.Forms element
 * tree: down through the "Content" or "Children" properties found by reflection, or up through
 * Parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using System.Net.Http;
using System.Net.Http.Formatting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DeliverynoteOnGlass.Dtos;

namespace DeliverynoteOnGlass.Extensions
{
    public static class HelperExtension
    {
        /// <summary>
        /// Reads the note of a sync entry, as the backend sent it, as T, so the fields of the
        /// note's own type carry over.
        /// </summary>
        public static T GetDto<T>(this JObject noteAction)
        {
            // The key lookup ignores case, so "deliveryNote" or "DELIVERYNOTE" also match.
            JToken note = noteAction.GetValue("DeliveryNote", StringComparison.OrdinalIgnoreCase);
            // A missing key and an explicit JSON null both throw, so callers never get a default T
            // back.
            if (note == null || note.Type == JTokenType.Null) throw new ArgumentNullException("DeliveryNote");
            return note.ToObject<T>();
        }
        public static int GetSignedIndex(string parameter)
        {
            int val = 0;
            // ToLower makes the match case-insensitive. "D" gives 1, "r" gives 2, and any other
            // text leaves 0. A null parameter throws on ToLower.
            if (parameter.ToLower() == "d") val = 1;
            else if (parameter.ToLower() == "r") val = 2;

            return val;
        }
        public static List<DeliveryNoteCommentTemplateItem> ConvertToDeliveryComments(this List<DeliveryNoteWebService.Common.Dtos.CommentTemplateDto> comments)
        {
            // The serialize-then-deserialize round trip copies values between the two types by
            // matching JSON property names. A null list becomes "null" and deserializes to null,
            // which the next lines turn into an empty list.
            var dtos = JsonConvert.SerializeObject(comments);
            var output = JsonConvert.DeserializeObject<List<DeliveryNoteCommentTemplateItem>>(dtos);
            return output ?? new List<DeliveryNoteCommentTemplateItem>();
        }

        public static IEnumerable<T> GetChildren<T>(this Element element) where T : Element
        {
            // The walk is lazy and depth-first. The element itself comes first if it is a T, then
            // its descendants in order.
            if (element is T self)
            {
                yield return self;
            }

            var properties = element.GetType().GetRuntimeProperties();
            var contentProperty = properties.FirstOrDefault(w => w.Name == "Content");
            var childrenProperty = properties.FirstOrDefault(w => w.Name == "Children");
            // Content is checked before Children, so an element with both properties is only
            // followed through Content.
            if (contentProperty != null)
            {
                // The cast throws if Content holds something that is not an Element.
                var content = (Element)contentProperty.GetValue(element);
                var items = content != null ? content.GetChildren<T>() : Enumerable.Empty<T>();
                foreach (var child in items)
                {
                    yield return child;
                }
            }
            else if (childrenProperty != null)
            {
                if (childrenProperty.GetValue(element) is IEnumerable items)
                {
                    // Each child is cast to Element, so a non-Element entry in the collection
                    // throws during enumeration.
                    foreach (Element child in items)
                    {
                        foreach (var item in child.GetChildren<T>())
                        {
                            yield return item;
                        }
                    }
                }
            }
            else
            {
                // Leaf elements end up here, so this line prints once for every leaf visited.
                Console.WriteLine("Element has no Children or Content");
            }
        }

        /// <summary>
        /// Walks up the parents and returns the nearest one that is a T, or null.
        /// </summary>
        public static T GetParent<T>(this Element element) where T : Element
        {
            // The search starts at the parent, so the element itself is never returned even if it
            // is a T. A null element gives null.
            Element parent = element?.Parent;

            while (parent != null && !(parent is T))
            {
                parent = parent.Parent;
            }

            return parent as T;
        }
    }
}
