/*
 * Splits time elapsed since 1970 into whole seconds and a millisecond remainder for log stamps.
 */
using System;

public class TimeTicker
{
    static readonly DateTime START = new DateTime(1970, 1, 1, 0, 0, 0);

    public struct Ticks
    {
        public readonly Int64 millis;
        public readonly Int64 seconds;

        internal Ticks(Int64 ticks)
        {
            // A tick is 100 ns: 12,345,670,000 ticks give 1,234,567 ms, so 1234 s and 567 ms.
            millis = ticks / 10000;
            seconds = millis / 1000;
            millis = millis % 1000;
        }
    }

    public static Ticks Now()
    {
        return new Ticks((DateTime.Now - START).Ticks);
    }
}
