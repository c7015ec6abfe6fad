// Stand-in for the unavailable Xamarin.Lambda package: E<T> evaluates an expression string
// against an object, the way the property behaviours use it. System.Linq.Dynamic.Core parses
// the expression, whose identifiers are the object's members (e.g. "DeliveryQuantity > 0").
using System.Linq.Dynamic.Core;

namespace Xamarin.Lambda
{
    public static class LambdaExtension
    {
        public static T E<T>(this object target, string expression)
        {
            var lambda = DynamicExpressionParser.ParseLambda(target.GetType(), typeof(T), expression);
            return (T)lambda.Compile().DynamicInvoke(target);
        }
    }
}
