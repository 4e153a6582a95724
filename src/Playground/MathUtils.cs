/*
 * Wraps Math calls; Round sends halves to the even neighbour, so 2.5 gives 2 and 3.5 gives 4.
 */
using System;

namespace Playground
{
  public static class MathUtils
  {
    public static double Floor(float value)
    {
      return Math.Floor(value);
    }

    public static double Round(float value)
    {
      return Math.Round(value);
    }

    public static long Min(long a, long b)
    {
      return Math.Min(a, b);
    }

    public static long Max(long a, long b)
    {
      return Math.Max(a, b);
    }
  }
}
