/*
 * Stores two int counters as a mutable pair with plain get/set properties; both start at 0 and
 * accept any int value with no checks.
 */
using System.Runtime.CompilerServices;

namespace Metrics
{
  internal class CounterPair
  {
    private int firstValue;
    private int secondValue;

    public int FirstValue
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => this.firstValue;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set => this.firstValue = value;
    }

    public int SecondValue
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => this.secondValue;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set => this.secondValue = value;
    }
  }
}
