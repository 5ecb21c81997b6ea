/*
 * A typed wrapper over the List held by NTCollection. It adds, removes, finds, copies and indexes
 * ChartObject items. Each member forwards to List, and the indexer casts stored items back to
 * ChartObject.
 */
namespace NinjaTrader.Gui.Chart
{
    using NinjaTrader.Cbi;
	
    public class ChartObjectCollection : NTCollection
    {
        public void Add(ChartObject chartObject)
        {
            List.Add(chartObject);
        }
		
        public bool Contains(ChartObject value)
        {
            return List.Contains(value);
        }

        public void CopyTo(ChartObject[] array, int index)
        {
            List.CopyTo(array, index);
        }

        public int IndexOf(ChartObject value)
        {
            return List.IndexOf(value);
        }
				
        public void Remove(ChartObject chartObject)
        {
            List.Remove(chartObject);
        }
			
        public ChartObject this[int index]
        {
            get
            {
                // The cast throws InvalidCastException if the inner list holds anything that is
                // not a ChartObject.
                return (ChartObject) List[index];
            }

            set
            {
                List[index] = value;
            }
        }
    }
}
