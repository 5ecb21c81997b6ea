/*
 * Event data for one update to a bar series. It holds an error code with its native error text,
 * the operation performed, the affected Bars object, and the First and Last bar indices of the
 * range. Every value is fixed by the constructor and exposed read-only. Process hands the object
 * back to the static Bars.OnBar together with its own series, so Bars does the handling.
 */
namespace NinjaTrader.Data
{
    using NinjaTrader.Cbi;
    using System;

    public class BarUpdateEventArgs : EventArgs
    {
        // Fields
        private Bars bars;
        private ErrorCode error;
        private int first;
        private int last;
        private string nativeError;
        private Operation operation;

        // Methods
        public BarUpdateEventArgs(ErrorCode errorCode, string nativeError, Operation operation, Bars bars, int first, int last)
        {
            this.error = errorCode;
            this.first = first;
            this.last = last;
            this.nativeError = nativeError;
            this.operation = operation;
            this.bars = bars;
        }

        /// <summary>
        /// Passes this event and the series it was built with to Bars.OnBar, and Bars is not
        /// checked for null here.
        /// </summary>
        protected internal void Process()
        {
            Bars.OnBar(this.Bars, this);
        }

        // Properties
        public Bars Bars
        {
            get
            {
                return this.bars;
            }
        }

        public ErrorCode Error
        {
            get
            {
                return this.error;
            }
        }

        /// <summary>
        /// First and Last are returned exactly as passed in, and nothing here checks that First is
        /// not greater than Last.
        /// </summary>
        public int First
        {
            get
            {
                return this.first;
            }
        }

        public int Last
        {
            get
            {
                return this.last;
            }
        }

        public string NativeError
        {
            get
            {
                return this.nativeError;
            }
        }

        public Operation Operation
        {
            get
            {
                return this.operation;
            }
        }
    }
}
