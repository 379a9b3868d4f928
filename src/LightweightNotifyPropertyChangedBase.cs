/*
 * Base class for objects that raise INotifyPropertyChanged, keeping every subscriber in one
 * delegate field that is updated without locks. Adding and removing a handler each retry a
 * compare-exchange until the field is unchanged between the read and the write, so concurrent
 * subscriptions cannot overwrite one another. Derived classes raise the event through
 * RaisePropertyChanged by passing a lambda that names the property.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading;
namespace WinLive.Mobile.SkyDrive.Common
{
    public class LightweightNotifyPropertyChangedBase
        : INotifyPropertyChanged
    {
        private PropertyChangedEventHandler _propertyChangedEvent;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler originalValue;

                PropertyChangedEventHandler lastValue
                    = _propertyChangedEvent;

                do
                {
                    originalValue = lastValue;

                    // If another thread replaced the field after it was read, CompareExchange
                    // leaves it untouched and returns the newer value, which becomes the base for
                    // the next attempt.
                    lastValue = Interlocked.CompareExchange(
                                     ref _propertyChangedEvent,
                                     (PropertyChangedEventHandler)Delegate.Combine(originalValue, value),
                                     originalValue);
                }
                while (lastValue != originalValue);
            }

            remove
            {
                PropertyChangedEventHandler originalValue;

                PropertyChangedEventHandler lastValue
                    = _propertyChangedEvent;

                do
                {
                    originalValue = lastValue;

                    // Removing a handler that was never added leaves the list as it was, and
                    // removing the last handler sets the field to null.
                    lastValue = Interlocked.CompareExchange(
                                     ref _propertyChangedEvent,
                                     (PropertyChangedEventHandler)Delegate.Remove(originalValue, value),
                                     originalValue);
                }
                while (lastValue != originalValue);
            }
        }

        protected void RaisePropertyChanged(Expression<Func<object>> propertyExpression)
        {
            // The field is null when there are no subscribers, and it is passed to the Raise
            // extension as it is.
            _propertyChangedEvent.Raise(this, propertyExpression);
        }
    }
}
