using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace WinLive.Mobile.SkyDrive.Common
{
    internal static class PropertyChangedEventHandlerExtensions
    {
        /// <summary>
        /// Invokes the handler with the name of the member that the lambda reads; does nothing when
        /// there are no subscribers.
        /// </summary>
        public static void Raise(this PropertyChangedEventHandler handler, object sender, Expression<Func<object>> propertyExpression)
        {
            if (handler == null)
                return;

            Expression body = propertyExpression.Body;

            // A value-type property is boxed to object, so its member access sits inside a Convert.
            var conversion = body as UnaryExpression;
            if (conversion != null)
                body = conversion.Operand;

            var member = (MemberExpression)body;

            handler(sender, new PropertyChangedEventArgs(member.Member.Name));
        }
    }
}
