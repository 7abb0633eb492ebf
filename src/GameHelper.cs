/*
 * Formats seconds as a zero-padded minutes:seconds clock and integers with comma thousands
 * separators.
 */
using UnityEngine;
using System.Globalization;

public static class GameHelper {
    public static string FormatTime(int seconds) {
        int min = seconds/60;
        int sec = seconds%60;
        // Example: 125 gives "02:05"; minutes are not capped.
        return (min < 10 ? "0" + min : min.ToString()) + ":" + (sec < 10 ? "0" + sec : sec.ToString());
    }

    public static string FormatCurrency(int value) {
		return value.ToString("#,#0", CultureInfo.InvariantCulture);
	}
}
