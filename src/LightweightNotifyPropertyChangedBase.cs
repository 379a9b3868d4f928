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

        /// <summary>
        /// Handlers are swapped in with compare-exchange instead of a lock, so concurrent
        /// subscribers never lose each other's changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler _originalValue;

                PropertyChangedEventHandler _lastValue
                    = _propertyChangedEvent;

                // Delegates are immutable, so Combine builds a new list. If another thread changed
                // the field after it was read, retry with the value it left.
                do
                {
                    _originalValue = _lastValue;

                    _lastValue = Interlocked.CompareExchange<PropertyChangedEventHandler>(
                                     ref _propertyChangedEvent,
                                     (PropertyChangedEventHandler)Delegate.Combine(_originalValue, value),
                                     _originalValue);
                }
                while (_lastValue != _originalValue);
            }

            remove
            {
                PropertyChangedEventHandler _originalValue;

                PropertyChangedEventHandler _lastValue
                    = _propertyChangedEvent;

                do
                {
                    _originalValue = _lastValue;

                    _lastValue = Interlocked.CompareExchange(
                                     ref _propertyChangedEvent,
                                     (PropertyChangedEventHandler)Delegate.Remove(_originalValue, value),
                                     _originalValue);
                }
                while (_lastValue != _originalValue);
            }
        }

        protected void RaisePropertyChanged(Expression<System.Func<object>> propertyExpression)
        {
            _propertyChangedEvent.Raise(this, propertyExpression);
        }
    }
}
