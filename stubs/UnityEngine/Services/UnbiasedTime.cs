// Stand-in for the UnbiasedTime device-clock plug-in: the device's clock, DateTime.Now plus an offset that
// the host's `clock` command and tests move forward (the player coming back later).
using System;

public class UnbiasedTime
{
    public static UnbiasedTime Instance { get; } = new UnbiasedTime();

    // How far the device clock runs ahead of the real one.
    public static TimeSpan Offset { get; set; } = TimeSpan.Zero;

    public static void Advance(TimeSpan span)
    {
        Offset += span;
    }

    public DateTime Now() => DateTime.Now + Offset;
}
