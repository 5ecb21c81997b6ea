using System;

namespace Helpers
{
  public class StockViewEventArgs : System.EventArgs
  {
    /// <summary>
    /// Carries the index of the chosen symbol to view event handlers.
    /// </summary>
    public StockViewEventArgs(int index)
    {
      this.m_Index = index;
    }

    private int m_Index;
    public int SymbolIndex { get { return m_Index; } }		// Gets the index of the symbol our user is using
  }
}
