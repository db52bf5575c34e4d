using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Jalriren.Util
{
    /// <summary>
    /// Project-wide helpers: logging, a millisecond timer, and the text formats the screens show
    /// (zero padding, colours written as 0xRRGGBBAA, thousands separators, countdowns, date differences).
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Log levels of Log; WARNING and ERROR go to the engine's warning and error logs.
        /// </summary>
        public enum LogLevel
        {
            DEBUG,
            INFO,
            WARNING,
            ERROR,
        }

        private static readonly Stopwatch _timer = Stopwatch.StartNew();

        public static void Log(string message, LogLevel level = LogLevel.DEBUG)
        {
            string text = "[" + level + "] " + message;
            switch (level)
            {
                case LogLevel.WARNING:
                    UnityEngine.Debug.LogWarning(text);
                    break;
                case LogLevel.ERROR:
                    UnityEngine.Debug.LogError(text);
                    break;
                default:
                    UnityEngine.Debug.Log(text);
                    break;
            }
        }

        public static void LogWarning(string message)
        {
            Log(message, LogLevel.WARNING);
        }

        public static void LogError(string message)
        {
            Log(message, LogLevel.ERROR);
        }

        /// <summary>
        /// Milliseconds since start-up, never going back; compare differences of two calls.
        /// </summary>
        public static int GetTimer()
        {
            return (int)_timer.ElapsedMilliseconds;
        }

        /// <summary>
        /// The value written with at least <paramref name="digits"/> digits: ZeroPadding(5, 3) gives "005".
        /// </summary>
        public static string ZeroPadding(int value, int digits)
        {
            string text = Math.Abs(value).ToString(CultureInfo.InvariantCulture).PadLeft(digits, '0');
            return value < 0 ? "-" + text : text;
        }

        /// <summary>
        /// 0xRRGGBBAA to a Color: 0xFF4E4EFF is the warning red.
        /// </summary>
        public static Color ConvertHexToColor(uint rgba)
        {
            return new Color(
                ((rgba >> 24) & 0xFF) / 255f,
                ((rgba >> 16) & 0xFF) / 255f,
                ((rgba >> 8) & 0xFF) / 255f,
                (rgba & 0xFF) / 255f);
        }

        /// <summary>
        /// The value with thousands separators: 1234567 gives "1,234,567".
        /// </summary>
        public static string ConvertIntegerToCommaString(int value)
        {
            return value.ToString("N0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Countdown text of a number of seconds (negative counts as 0, fractions are rounded up).
        /// showHours: "H:MM:SS", otherwise the minutes run on ("MM:SS", 90 minutes being "90:00").
        /// withUnits: the same with Japanese units instead of colons ("1時間05分09秒", "05分09秒").
        /// </summary>
        public static string ConvertSecToTimeString(this float seconds, bool showHours, bool withUnits = false)
        {
            int total = seconds > 0f ? (int)Math.Ceiling(seconds) : 0;
            int sec = total % 60;
            int min = showHours ? total / 60 % 60 : total / 60;
            int hour = total / 3600;
            if (withUnits)
            {
                return showHours
                    ? string.Format("{0}時間{1:00}分{2:00}秒", hour, min, sec)
                    : string.Format("{0:00}分{1:00}秒", min, sec);
            }
            return showHours
                ? string.Format("{0}:{1:00}:{2:00}", hour, min, sec)
                : string.Format("{0:00}:{1:00}", min, sec);
        }

        /// <summary>
        /// Vertical text: one character a line, with the long vowel mark turned upright.
        /// </summary>
        public static string ConvertVerticalText(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder();
            foreach (char c in text.Replace('ー', '｜').Replace('－', '｜'))
            {
                if (builder.Length > 0)
                {
                    builder.Append('\n');
                }
                builder.Append(c);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Time left until a date of a VO ("あと3日", "あと5時間", "あと12分"), "終了" once it has passed,
        /// an empty string when the date can't be read.
        /// </summary>
        public static string DiffFutureTime(string dateTime)
        {
            DateTime date;
            if (!TryParseDate(dateTime, out date))
            {
                return string.Empty;
            }
            TimeSpan span = date - DateTime.Now;
            if (span.TotalSeconds <= 0)
            {
                return "終了";
            }
            if (span.TotalDays >= 1)
            {
                return "あと" + (int)span.TotalDays + "日";
            }
            if (span.TotalHours >= 1)
            {
                return "あと" + (int)span.TotalHours + "時間";
            }
            return "あと" + Math.Max(1, (int)Math.Ceiling(span.TotalMinutes)) + "分";
        }

        /// <summary>
        /// Time since a date of a VO ("3日前", "5時間前", "12分前", "たった今" within a minute), an empty
        /// string when the date can't be read.
        /// </summary>
        public static string DiffPastTime(string dateTime)
        {
            DateTime date;
            if (!TryParseDate(dateTime, out date))
            {
                return string.Empty;
            }
            TimeSpan span = DateTime.Now - date;
            if (span.TotalDays >= 1)
            {
                return (int)span.TotalDays + "日前";
            }
            if (span.TotalHours >= 1)
            {
                return (int)span.TotalHours + "時間前";
            }
            if (span.TotalMinutes >= 1)
            {
                return (int)span.TotalMinutes + "分前";
            }
            return "たった今";
        }

        /// <summary>
        /// Reads a date as the server writes it: "yyyy-MM-dd HH:mm:ss" (local time), ISO 8601 with or
        /// without an offset, or Unix seconds.
        /// </summary>
        private static bool TryParseDate(string text, out DateTime date)
        {
            date = DateTime.MinValue;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            text = text.Trim();
            long unix;
            if (long.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out unix))
            {
                date = DateTimeOffset.FromUnixTimeSeconds(unix).LocalDateTime;
                return true;
            }
            DateTimeOffset offset;
            if (DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out offset))
            {
                date = offset.LocalDateTime;
                return true;
            }
            return false;
        }
    }
}
