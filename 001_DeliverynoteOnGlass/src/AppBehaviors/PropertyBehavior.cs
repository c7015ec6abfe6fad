using DeliveryNoteWebService.Common.Enums;
using DeliverynoteOnGlass.AppBehaviors;
using DeliverynoteOnGlass.AppBehaviors.Enums;
using Serilog;
using System.Collections.Generic;

namespace DeliverynoteOnGlass.AppBehaviors
{
    /// <summary>
    /// This class provides a list of PropertyBehaviorItem
    /// </summary>
    public class PropertyBehavior
    {
        public PropertyBehavior()
        {
            PropertyBehaviors = new List<PropertyBehaviorItem>();
        }

        public List<PropertyBehaviorItem> PropertyBehaviors { get; set; }
    }

    /// <summary>
    ///In this object we can set an expression that reads the result of an execution
    /// By passing the ExpressionAsString property, The application can perform a behaviorType
    /// after an execution has completed
    /// </summary>
    public class PropertyBehaviorItem : IAppBehaviour<PropertyBehaviorItem>
    {
        private bool _IsDefaultBehaviour;

        public PropertyBehaviorItem()
        {

        }

        /// <summary>
        /// Expression and popup text default to null here. CreateDefaultBehavior uses empty strings
        /// instead.
        /// </summary>
        public PropertyBehaviorItem(string propertyName, PropertyBehaviorType propertyBehaviorType, string expressionAsString = null, string popUpMessage = null)
        {
            PropertyName = propertyName;
            BehaviorType = propertyBehaviorType;
            ExpressionAsString = expressionAsString;
            PopUpMessage = popUpMessage;
        }

        public string PropertyName { get; set; }

        public PropertyBehaviorType BehaviorType { get; set; }

        public string ExpressionAsString { get; set; }

        public string PopUpMessage { get; set; }

        public bool IsDefaultBehavior() => _IsDefaultBehaviour;

        /// <summary>
        /// Returns a new instance whose PropertyName stays null, so the default names no field.
        /// </summary>
        public PropertyBehaviorItem CreateDefaultBehavior()
        {
            return new PropertyBehaviorItem
            {
                _IsDefaultBehaviour = true,
                BehaviorType = PropertyBehaviorType.InputField,
                ExpressionAsString = string.Empty,
                PopUpMessage = string.Empty

            };
        }
    }
}
