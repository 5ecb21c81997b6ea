using System;
using System.Collections;
using System.Xml.Serialization;

namespace NinjaTrader.Cbi
{
    /// <summary>
    /// Event arguments object for collection events.
    /// </summary>
    public class CollectionEventArgs : System.EventArgs
    {
        private int				index;
        private object			value;

        /// <summary>
        /// Initialize the class.
        /// </summary>
        public CollectionEventArgs(int index, object value)
        {
            this.index = index;
            this.value = value;
        }

        /// <summary>
        /// The index of the item that was changed.
        /// </summary>
        public int Index { get { return index; } }

        /// <summary>
        /// The item that was added/removed.
        /// </summary>
        public object Value	{ get { return value; } }
    }

    /// <summary>
    /// Collection class that provides event handlers to monitor 
    /// changes in the collection contents.
    /// </summary>
    public class NTCollection : CollectionBase, ICloneable
    {
        /// <summary>
        /// Notifies of collection clear.
        /// </summary>
        public event CollectionEventHandler ClearComplete;
        /// <summary>
        /// Notifies of collection insert.
        /// </summary>
        public event CollectionEventHandler InsertComplete;
        /// <summary>
        /// Notifies of collection remove.
        /// </summary>
        public event CollectionEventHandler RemoveComplete;
		
		/// <summary>
		/// Cloning is not supported.
		/// </summary>
		/// <returns>Always null.</returns>
		public object Clone()
		{
			// Callers must handle a null clone.
			return null;
		}		

        /// <summary>
        /// Monitors insertions into the collection.
        /// </summary>
        protected override void OnInsertComplete(int index, object item)
        {
            // FireEvents is always true, so the only condition that matters is whether a handler
            // is attached.
            if ((FireEvents) && (InsertComplete != null))
				InsertComplete(this, new CollectionEventArgs(index, item));
        }

        /// <summary>
        /// Monitors collection changes when removing items from the collection.
        /// </summary>
        protected override void OnRemoveComplete(int index, object item)
        {
            if ((FireEvents) && (RemoveComplete != null))
                RemoveComplete(this, new CollectionEventArgs(index, item));
        }

        /// <summary>
        /// Whether collection events are fired. Always true; setting it has no effect.
        /// </summary>
        public bool FireEvents
        {		
			get { return true; }
            set { ; }
        }

        /// <summary>
        /// Does nothing; the order of the items is left unchanged.
        /// </summary>
        public void Sort(IComparer comparer)	
        {
        }
		
		
    }
}
