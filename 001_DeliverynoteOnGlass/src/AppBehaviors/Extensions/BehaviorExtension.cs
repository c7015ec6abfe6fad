/*
 * Turns raw behaviour records into typed behaviour objects and applies them to delivery note data.
 * A raw record is matched to a target type by its name, with tabs removed and case ignored, and
 * its JSON payload is deserialized; when nothing matches, a default instance is returned. A
 * PropertyBehavior drives the mandatory-field check: each item with an expression is evaluated
 * against a DeliveryNoteDetailDto, and a true expression on an empty property adds that item's
 * popup message. An InvisiblePropertyBehaviorCollection decides, per delivery note type, whether a
 * detail line is hidden, hidden when empty, or shown. The evaluation methods log or swallow their
 * errors, so callers get an empty result or null instead of an exception.
 */
using System.Linq.Expressions;
using System.Reflection;
using Newtonsoft.Json;
using DeliveryNoteWebService.Common.Dtos;
using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.Dtos;
using DeliverynoteOnGlass.Extensions;
using DeliverynoteOnGlass.ViewModels;
using DeliverynoteOnGlass.AppBehaviors.Enums;
using DeliverynoteOnGlass.Service;
using DeliverynoteOnGlass.Views.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using DeliverynoteOnGlass.Helpers;
using Reflection = System.Reflection.MemberInfo;
using Xamarin.Lambda;

namespace DeliverynoteOnGlass.AppBehaviors.Extensions
{
    public static class BehaviorExtension
    {
        /// <summary>
        /// An item adds its message only when its property exists on the note, its expression
        /// evaluates to true, and the property's current value counts as empty. For example, a true
        /// expression on a property holding "" adds the message, while the same expression on "abc"
        /// adds nothing. A failure on one item is logged and the loop goes on to the next item.
        /// </summary>
        public static PropertyBehaviorResult GetExpressionPropertyBehaviorResult(this PropertyBehavior propertyBehavior, DeliveryNoteDetailDto deliveryNote)
        {
            PropertyBehaviorResult result = new PropertyBehaviorResult();
            try
            {
                foreach (PropertyBehaviorItem behavior in GetExpressionPropertyBehaviors(propertyBehavior))
                {
                    try
                    {
                        // The property is looked up by reflection on its exact name. A name that
                        // DeliveryNoteDetailDto does not have only produces a warning and is never
                        // reported as missing.
                        PropertyInfo property = deliveryNote.GetType().GetProperty(behavior.PropertyName);
                        if (property == null)
                        {
                            MagicLogger.Instance.LogWarn($"property with name {behavior.PropertyName} not exists in deliveryNoteDetail! Expressen not checked!", "GetExpressionPropertyBehaviorResult").SafeFireAndForget(false);
                            continue;
                        }

                        ExecutionResult<bool> resultValue = behavior.ExecuteExpression<bool>(deliveryNote);

                        // A failed evaluation is treated like false, so a broken expression adds
                        // no message.
                        if (!resultValue.IsExpressionExecuted)
                            continue;

                        if (!resultValue.Result)
                            continue;

                        if (CheckIfEmpty(property.GetValue(deliveryNote)))
                            result.AddResult(behavior.PopUpMessage);
                    }
                    catch (Exception exception)
                    {
                        MagicLogger.Instance.LogWarn($"Error on GetExpressionPropertyBehaviorResult on property {behavior.PropertyName}; {exception}", "GetExpressionPropertyBehaviorResult").SafeFireAndForget(false);
                    }
                }
            }
            catch (Exception e)
            {
                MagicLogger.Instance.LogWarn($"Error on GetExpressionPropertyBehaviorResult; {e}", "GetExpressionPropertyBehaviorResult").SafeFireAndForget(false);
            }
            return result;
        }

        /// <summary>
        /// Emptiness is decided by runtime type. Null, an empty string and a zero-length byte array
        /// are empty. A bool returns its own parsed value, so true counts as empty. Any other type,
        /// such as an int of 0, is never empty.
        /// </summary>
        static bool CheckIfEmpty(object value)
        {
            if (value == null)
                return true;

            var myType = value.GetType();

            if (myType == typeof(string))
                return string.IsNullOrEmpty(value.ToString());

            if (myType == typeof(byte[]))
                return (value as byte[]).Length == 0;

            if (myType == typeof(bool))
                return bool.Parse(value.ToString());

            return false;
        }

        /// <summary>
        /// Evaluates the stored expression string against the note through E and wraps the value.
        /// Any exception is logged and returned inside the result instead of being thrown.
        /// </summary>
        public static ExecutionResult<T> ExecuteExpression<T>(this PropertyBehaviorItem behavior, DeliveryNoteDetailDto note)
        {
            try
            {
                T resultValue = note.E<T>(behavior.ExpressionAsString);
                return ExecutionResult<T>.Create(true, resultValue);
            }
            catch (Exception exception)
            {
                MagicLogger.Instance.LogWarn($"ExecuteExpression; {exception}", "ExecuteExpression").SafeFireAndForget(false);
                return ExecutionResult<T>.CreateException(exception);
            }
        }

        public static List<PropertyBehaviorItem> GetExpressionPropertyBehaviors(this PropertyBehavior behaviours)
        {
            return behaviours.PropertyBehaviors.Where(x => !string.IsNullOrEmpty(x.ExpressionAsString)).ToList();
        }

        public static PropertyBehavior GetPropertyBehavior(this List<RawBehaviorDto> rawBehaviors)
        {
            Type t = typeof(PropertyBehavior);

            // Record names are compared with tab characters removed and case ignored, so a record
            // named Property<tab>Behavior still matches. A null list falls through to the default.
            RawBehaviorDto item = rawBehaviors?.FirstOrDefault(x => GetBeautifiedName(x.Name).Equals(t.Name, StringComparison.OrdinalIgnoreCase));

            if (item != null)
                return JsonConvert.DeserializeObject<PropertyBehavior>(item.PayLoad);

            return new PropertyBehavior();
        }

        public static InvisiblePropertyBehaviorCollection GetInvisiblePropertyBehavior(this List<RawBehaviorDto> rawBehaviors)
        {
            Type t = typeof(InvisiblePropertyBehaviorCollection);

            RawBehaviorDto item = rawBehaviors?.FirstOrDefault(x => GetBeautifiedName(x.Name).Equals(t.Name, StringComparison.OrdinalIgnoreCase));

            if (item != null)
                return JsonConvert.DeserializeObject<InvisiblePropertyBehaviorCollection>(item.PayLoad);

            // With no matching record, the collection's own default is returned rather than an
            // empty instance.
            return InvisiblePropertyBehaviorCollection.CreateDefault();
        }

        public static PropertyBehaviorItem GetPropertyBehaviorItem(this PropertyBehavior propertyBehavior, string propertyName)
        {
            PropertyBehaviorItem resultPropertyBehavior = propertyBehavior.PropertyBehaviors.FirstOrDefault(x => x.PropertyName.Equals(propertyName, StringComparison.OrdinalIgnoreCase));

            // A property with no configured item gets a fresh item marked InputField, so this
            // never returns null.
            return resultPropertyBehavior ?? new PropertyBehaviorItem(propertyName, PropertyBehaviorType.InputField, null, null);
        }

        #region InvisibleProperty

        /// <summary>
        /// Builds a detail line for one property, or returns null to hide it. The delivery note
        /// type is converted to the flag enum by name. The lambda is evaluated to a string, which
        /// stays empty when the lambda returns null or throws. Items are then searched in every
        /// behaviour whose flags include that type, and the first item whose name matches the
        /// lambda's member name (ignoring case) decides. InVisibleField hides the line.
        /// InVisibleWhenEmpty hides it only when the string is empty. Any other type, or no match
        /// at all, shows it. Any other exception, such as a type name the flag enum lacks, also
        /// gives null.
        /// </summary>
        public static DetailInfo GetDetailInfo<T>(this InvisiblePropertyBehaviorCollection propertyBehavior, string translation, Expression<Func<T>> property, DeliveryNoteType deliveryNoteType)
        {
            try
            {
                DeliveryNoteTypeFlag flagType = (DeliveryNoteTypeFlag)Enum.Parse(typeof(DeliveryNoteTypeFlag), deliveryNoteType.ToString());
               
                string value = String.Empty;
                var compiledExpression = property.Compile();

                if(compiledExpression != null)
                {
                    try
                    {
                        var val = compiledExpression();

                        if(val != null)
                        {
                            value = val.ToString();
                        }
                    }
                    catch{}
                }

                foreach (InvisiblePropertyBehaviorItem behaviorItem in propertyBehavior.PropertyBehaviors.Where(x => x.DeliveryNoteTypes.HasFlag(flagType)).SelectMany(x => x.PropertyBehaviorItems).Distinct())
                {
                    string propertyName = GetPropertyName(property);

                    if (behaviorItem.PropertyName.ToLower().Equals(propertyName.ToLower()))
                    {
                        if(behaviorItem.BehaviorType == PropertyBehaviorType.InVisibleField)
                        {
                            return null;
                        }

                        if(behaviorItem.BehaviorType == PropertyBehaviorType.InVisibleWhenEmpty)
                        {
                            if(string.IsNullOrEmpty(value))
                            {
                                return null;
                            }
                            else
                            {
                                return new DetailInfo(translation, value, minimizedValue: true, detailCanBeExpanded: true);
                            }
                        }

                        return new DetailInfo(translation, value, minimizedValue: true, detailCanBeExpanded: true);
                    }
                }

                return new DetailInfo(translation, value, minimizedValue: true, detailCanBeExpanded: true);
            }
            catch{}

            return null;
        }

        /// <summary>
        /// Only the last member name is returned: for () =&gt; note.Detail.Weight the result is
        /// "Weight". A body that is not a member access, such as a method call, throws.
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> propertyLambda)
        {
            var me = propertyLambda.Body as MemberExpression;

            if (me == null)
                throw new System.ArgumentException("You must pass a lambda of the form: '() => Class.Property' or '() => object.Property'");

            return me.Member.Name;
        }
        #endregion

        public static WritablePropertyBehavior<T> GetWritablePropertyBehavior<T>(this PropertyBehaviorItem propertyBehaviorItem, T value, Func<T, T> funcData)
        {
            // The wrapper starts with the given value and the item's behaviour type, and each
            // later edit made through Value is passed to funcData.
            return WritablePropertyBehavior<T>.CreateNew(value, propertyBehaviorItem.BehaviorType, funcData.Invoke);
        }

        /// <summary>
        /// Uses the same name lookup, keyed on typeof(T).Name. Without a match, a new T supplies
        /// its default through CreateDefaultBehavior.
        /// </summary>
        public static T GetBehaviorByType<T>(this List<RawBehaviorDto> rawBehaviors) where T : IAppBehaviour<T>, new()
        {
            Type t = typeof(T);

            RawBehaviorDto item = rawBehaviors?.FirstOrDefault(x => GetBeautifiedName(x.Name).Equals(t.Name, StringComparison.OrdinalIgnoreCase));

            if (item != null)
                return JsonConvert.DeserializeObject<T>(item.PayLoad);

            T result = new T();

            if (result != null)
                result = result.CreateDefaultBehavior();

            return result;
        }

        private static string GetBeautifiedName(string name)
        {
            // Only tab characters are removed; spaces and other whitespace stay.
            return name.Replace('\t'.ToString(), "");
        }
    }
}
