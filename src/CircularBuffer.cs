/*
 * Fixed-capacity ring buffer that keeps the most recent items, overwriting the oldest once full,
 * and enumerates them from oldest to newest. AddItem advances a write cursor under a write lock,
 * while Count, IsBufferFull and single-item lookups take a read lock. The nested enumerator walks
 * logical indices from zero up to Count and maps each one to an array slot through GetItem. Count
 * is re-read on every step and each lookup is locked separately, so no lock is held across the
 * whole enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace WinLive.Mobile.SkyDrive.Common
{
    internal sealed class CircularBuffer<T> : IEnumerable<T>, IEnumerable
    {
        private readonly T[] _items;
        private int _size;
        private int _currentPosition;

        private readonly ReaderWriterLockSlim _lock = new ReaderWriterLockSlim();

        public CircularBuffer(int capacity)
        {
            _items = new T[capacity];

            // Starting at -1 makes the first AddItem write to slot 0.
            _currentPosition = -1;
            _size = 0;
        }

        public void AddItem(T item)
        {
            _lock.EnterWriteLock();

            // With capacity 3, the cursor moves 0, 1, 2, 0, 1; a capacity of zero makes this
            // modulo throw DivideByZeroException.
            _currentPosition = (_currentPosition + 1) % _items.Length;
            _items[_currentPosition] = item;
            // The size grows until it reaches capacity and then stays there, since later writes
            // overwrite slots rather than add new ones.
            _size = _size < _items.Length ? _size + 1 : _size;

            _lock.ExitWriteLock();
        }

        public bool IsBufferFull
        {
            get
            {                
                _lock.EnterReadLock();

                var isFull = _size == _items.Length;

                _lock.ExitReadLock();

                return isFull;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return new Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Capacity
        {
            get
            {
                return _items.Length;
            }
        }

        public int Count
        {
            get
            {
                _lock.EnterReadLock();

                var size = _size;
                
                _lock.ExitReadLock();

                return size;
            }
        }

        private T GetItem(int index)
        {
            _lock.EnterReadLock();

            // Until the buffer is full, the oldest item sits in slot 0; once full, it is the slot
            // just after the cursor. For capacity 3 after adding a, b, c, d, the array is [d, b,
            // c] and the cursor is 0, so the offset is 1: index 0 gives b and index 2 gives slot
            // (1+2)%3=0, which is d.
            int offset = _size < _items.Length ? 0 : (_currentPosition + 1) % _items.Length;

            T item = _items[(offset + index) % _items.Length];

            _lock.ExitReadLock();

            return item;
        }

        private class Enumerator : IEnumerator<T>, IDisposable
        {
            private CircularBuffer<T> _buffer;
            private int _current;
            private bool _disposed;

            public Enumerator(CircularBuffer<T> buffer)
            {
                _buffer = buffer;
                _current = -1;
                _disposed = false;
            }

            public T Current
            {
                get
                {
                    EnsureValidOperation();

                    // Before the first MoveNext, or after the end is reached, there is no current
                    // item and the default value is returned.
                    if (_current >= 0)
                        return _buffer.GetItem(_current);
                    else
                        return default(T);
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return Current;
                }
            }

            public bool MoveNext()
            {
                EnsureValidOperation();

                _current++;

                // Past the end, the index returns to -1, so a further MoveNext starts again from
                // the oldest item.
                if (_current >= _buffer.Count)
                    _current = -1;

                return _current >= 0;
            }

            public void Reset()
            {
                EnsureValidOperation();

                _current = -1;
            }

            public void Dispose()
            {
                _disposed = true;
                GC.SuppressFinalize(this);
            }

            private void EnsureValidOperation()
            {
                // After Dispose, Current, MoveNext and Reset all throw.
                if (_disposed)
                    throw new ObjectDisposedException("CircularBuffer.Enumerator");
            }
        }
    }
}
