/*
 * Sends each command-line argument both to a view model, which prints every change through its
 * PropertyChanged handler, and to a three-slot circular buffer. It then prints what the buffer
 * kept, along with its count and whether it is full. The tests expect that with arguments a b c d,
 * the buffer ends up holding b, c, d.
 */
using System;
using WinLive.Mobile.SkyDrive.Common;

namespace Example
{
    internal class WordViewModel : LightweightNotifyPropertyChangedBase
    {
        private string _word;

        public string Word
        {
            get
            {
                return _word;
            }
            set
            {
                _word = value;
                // There is no equality check, so assigning the same word twice still raises the
                // event twice.
                RaisePropertyChanged(() => Word);
            }
        }
    }

    internal static class Program
    {
        private static void Main(string[] args)
        {
            var viewModel = new WordViewModel();
            var buffer = new CircularBuffer<string>(3);

            // The handler is attached before the loop so that every assignment is printed, and it
            // casts sender because the event's sender is object.
            viewModel.PropertyChanged += (sender, e) =>
                Console.WriteLine("{0} changed to {1}", e.PropertyName, ((WordViewModel)sender).Word);

            foreach (var word in args)
            {
                viewModel.Word = word;
                buffer.AddItem(word);
            }

            Console.WriteLine("Newest words, oldest first: {0}", string.Join(", ", buffer));
            Console.WriteLine("Count: {0}, full: {1}", buffer.Count, buffer.IsBufferFull);
        }
    }
}
