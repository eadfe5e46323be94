namespace Base
{
    /// <summary>
    /// Small helpers with no state.
    /// </summary>
    public static class BaseQuick
    {
        /// <summary>
        /// Writes a time as two-digit parts joined by colons, largest first, with the seconds
        /// always shown and the milliseconds after a dot. A part left out is counted in the next
        /// smaller one shown: 125.4 with minutes only gives "02:05", without minutes "125".
        /// </summary>
        public static string SecondsToTimeString(float seconds, bool days, bool hours, bool minutes, bool milliseconds)
        {
            long ms = (long)System.Math.Floor(System.Math.Max(0f, seconds) * 1000.0);
            long rest = ms / 1000;
            string text = "";
            if (days)
            {
                text += (rest / 86400).ToString("00") + ":";
                rest %= 86400;
            }
            if (hours)
            {
                text += (rest / 3600).ToString("00") + ":";
                rest %= 3600;
            }
            if (minutes)
            {
                text += (rest / 60).ToString("00") + ":";
                rest %= 60;
            }
            text += rest.ToString("00");
            if (milliseconds)
            {
                text += "." + (ms % 1000).ToString("000");
            }
            return text;
        }
    }
}
