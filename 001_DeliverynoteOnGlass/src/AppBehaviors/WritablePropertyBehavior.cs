/*
 * Wraps one editable value together with its PropertyBehaviorType, so bindings can read Value,
 * IsVisible and HasValue. Edits made through the Value setter are passed to a callback given at
 * creation. Update changes the value and notifies bindings without calling that callback.
 */
using System;
using System.ComponentModel;
using DeliverynoteOnGlass.AppBehaviors.Enums;

namespace DeliverynoteOnGlass.AppBehaviors
{
    public class WritablePropertyBehavior<T> : INotifyPropertyChanged
    {
        /// <summary>
        /// The callback receives each value set through Value; its return value is ignored.
        /// </summary>
        private Func<T, T> _data;
        private T _value;

        public PropertyBehaviorType BehaviorType { get; set; }

        public T Value
        {
            get
            {
                return _value;
            }
            set
            {
                // An equal value is ignored, so setting the same value again neither calls the
                // callback nor raises PropertyChanged.
                if (Equals(_value, value))
                    return;
                _value = value;
                _data?.Invoke(value);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
            }
        }

        public bool IsVisible
        {
            get
            {
                // Only InVisibleField hides; InVisibleWhenEmpty still reports visible here.
                return (BehaviorType != PropertyBehaviorType.InVisibleField);
            }
        }

        public bool HasValue
        {
            get
            {
                // A field that is not mandatory always counts as filled. For a mandatory field, a
                // zero TimeSpan, an int or double at or below zero, or null counts as missing. For
                // example, a mandatory int of 0 gives false and 3 gives true.
                if (BehaviorType != PropertyBehaviorType.MandatoryField)
                    return true;

                if (Value is TimeSpan?)
                    if (TimeSpan.Parse(Value.ToString()) == TimeSpan.Zero)
                        return false;
                    else
                        return true;

                if (Value is int? || Value is int)
                    if (int.Parse(Value.ToString()) <= 0)
                        return false;
                    else
                        return true;

                if (Value is double? || Value is double)
                    if (double.Parse(Value.ToString()) <= 0)
                        return false;
                    else
                        return true;

                return Value != null;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Unlike the Value setter, this does not invoke the callback.
        /// </summary>
        public void Update(T value)
        {
            if (Equals(_value, value))
                return;

            _value = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
        }

        public static WritablePropertyBehavior<T> CreateNew(T value, PropertyBehaviorType behaviorType, Func<T, T> data)
        {
            return new WritablePropertyBehavior<T> { _data = data, _value = value, BehaviorType = behaviorType };
        }
    }
}
