using System.Collections.Generic;
using System.ComponentModel;
using Xunit;

namespace WinLive.Mobile.SkyDrive.Common.Tests
{
    /// <summary>
    /// These tests check that RaisePropertyChanged reports the model itself as sender and the
    /// property's name as a string, both for a reference-type and for a value-type property. They
    /// also check that raising with no subscribers, or after the only handler has been removed,
    /// neither throws nor calls anything.
    /// </summary>
    public class LightweightNotifyPropertyChangedBaseTests
    {
        /// <summary>
        /// The auto-properties raise nothing when set, so events come only from the explicit
        /// RaiseTitle and RaiseCount calls.
        /// </summary>
        private class Model : LightweightNotifyPropertyChangedBase
        {
            public string Title { get; set; }
            public int Count { get; set; }

            public void RaiseTitle()
            {
                RaisePropertyChanged(() => Title);
            }

            public void RaiseCount()
            {
                // Count is an int, so this covers getting a name from a lambda over a value-type
                // property.
                RaisePropertyChanged(() => Count);
            }
        }

        [Fact]
        public void RaisesWithSenderAndPropertyName()
        {
            var model = new Model();
            object sender = null;
            var names = new List<string>();
            model.PropertyChanged += (s, e) => sender = s;
            // Two separate handlers are attached, so both must be invoked by a single raise.
            model.PropertyChanged += (s, e) => names.Add(e.PropertyName);

            model.RaiseTitle();

            Assert.Same(model, sender);
            Assert.Equal(new[] { "Title" }, names);
        }

        [Fact]
        public void RaisesValueTypePropertyName()
        {
            var model = new Model();
            string name = null;
            model.PropertyChanged += (s, e) => name = e.PropertyName;

            model.RaiseCount();

            Assert.Equal("Count", name);
        }

        [Fact]
        public void NoSubscribersAndRemovedHandler()
        {
            var model = new Model();
            // Raising with no subscribers must simply do nothing rather than throw.
            model.RaiseTitle();

            var calls = 0;
            PropertyChangedEventHandler handler = (s, e) => calls++;
            model.PropertyChanged += handler;
            // After the handler is removed the event has no subscribers again, so calls must stay
            // at zero.
            model.PropertyChanged -= handler;
            model.RaiseTitle();

            Assert.Equal(0, calls);
        }
    }
}
