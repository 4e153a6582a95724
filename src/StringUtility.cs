/*
 * Formats durations for display and turns a rank into its localised ordinal string.
 */
using System;

public static class StringUtility
{
    /// <summary>
    /// "hh:mm:ss", with the days in front ("2d 03:04:05") when there are any; negative spans show as zero.
    /// </summary>
    public static string ConvertTime(TimeSpan time)
    {
        if (time < TimeSpan.Zero)
        {
            time = TimeSpan.Zero;
        }
        // Hours come from the Hours component, which stops at 23, so 26 hours shows as 1d
        // 02:00:00.
        string clock = string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
        return time.Days > 0 ? string.Format("{0}d {1}", time.Days, clock) : clock;
    }

    public static string GetLocalizedRank(int rank)
    {
        string suffix = "ID_RANK_TH";
        // Ranks ending in 11, 12 or 13 keep TH. Otherwise the last digit picks ST, ND or RD; for
        // example, 22 gives ND.
        if (rank % 100 < 11 || rank % 100 > 13)
        {
            switch (rank % 10)
            {
                case 1: suffix = "ID_RANK_ST"; break;
                case 2: suffix = "ID_RANK_ND"; break;
                case 3: suffix = "ID_RANK_RD"; break;
            }
        }
        return string.Format(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString(suffix), rank);
    }
}
