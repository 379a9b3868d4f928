using System;
using System.Linq;
using Xunit;

namespace WinLive.Mobile.SkyDrive.Common.Tests
{
    /// <summary>
    /// These tests pin down the buffer's observable behaviour. It keeps only the newest items up to
    /// its capacity. Enumeration runs from oldest to newest. Count stops growing at capacity. The
    /// enumerator supports Reset and refuses to move after Dispose.
    /// </summary>
    public class CircularBufferTests
    {
        [Fact]
        public void KeepsNewestItemsOldestFirst()
        {
            var buffer = new CircularBuffer<string>(3);
            foreach (var item in new[] { "a", "b", "c", "d", "e" })
                buffer.AddItem(item);

            // Five items go into three slots, so "a" and "b" are overwritten, and enumeration
            // starts at the oldest survivor, "c".
            Assert.Equal(new[] { "c", "d", "e" }, buffer.ToArray());
            Assert.Equal(3, buffer.Count);
            Assert.Equal(3, buffer.Capacity);
            Assert.True(buffer.IsBufferFull);
        }

        [Fact]
        public void BeforeFullStartsAtFirstSlot()
        {
            var buffer = new CircularBuffer<string>(3);
            buffer.AddItem("a");
            buffer.AddItem("b");

            // While the buffer is not yet full, enumeration begins at the first slot and yields
            // only the items added so far.
            Assert.Equal(new[] { "a", "b" }, buffer.ToArray());
            Assert.Equal(2, buffer.Count);
            Assert.False(buffer.IsBufferFull);
        }

        [Fact]
        public void EnumeratorCurrentResetAndDispose()
        {
            var buffer = new CircularBuffer<string>(2);
            buffer.AddItem("a");
            var enumerator = buffer.GetEnumerator();

            // Before the first MoveNext, Current is expected to be the default value, which is
            // null for string.
            Assert.Null(enumerator.Current);
            Assert.True(enumerator.MoveNext());
            Assert.Equal("a", enumerator.Current);
            Assert.False(enumerator.MoveNext());
            // Reset must rewind the enumerator so that the single item is yielded again.
            enumerator.Reset();
            Assert.True(enumerator.MoveNext());
            Assert.Equal("a", enumerator.Current);

            enumerator.Dispose();
            // Once the enumerator is disposed, moving it must throw instead of returning false.
            Assert.Throws<ObjectDisposedException>(() => enumerator.MoveNext());
        }
    }
}
