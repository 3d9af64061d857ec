/*
 * Defines the supported serial baud rates as smart enum entries, each pairing an ordinal Value
 * with its actual Rate. TryFromRate finds an entry by Rate through a dictionary built from the
 * library's List of all entries on first use.
 */
using Ardalis.SmartEnum;
using System;
using System.Collections.Generic;

namespace DortaRia
{
    public sealed class BaudRate : SmartEnum<BaudRate>
    {
        /// <summary>
        /// Value is only an ordinal (1 to 6); Rate holds the speed, so BR9600 has Value 1 and Rate
        /// 9600.
        /// </summary>
        public static readonly BaudRate BR9600 = new BaudRate(nameof(BR9600), 1, 9600);
        public static readonly BaudRate BR14400 = new BaudRate(nameof(BR14400), 2, 14400);
        public static readonly BaudRate BR19200 = new BaudRate(nameof(BR19200), 3, 19200);
        public static readonly BaudRate BR38400 = new BaudRate(nameof(BR38400), 4, 38400);
        public static readonly BaudRate BR57600 = new BaudRate(nameof(BR57600), 5, 57600);
        public static readonly BaudRate BR115200 = new BaudRate(nameof(BR115200), 6, 115200);
        public int Rate { get; private set; }
        private BaudRate(string name, int value, int rate) : base(name, value) { this.Rate = rate; }

        /// <summary>
        /// Add would throw if two entries shared a Rate.
        /// </summary>
        private static readonly Lazy<Dictionary<int, BaudRate>> _byRates =
            new Lazy<Dictionary<int, BaudRate>>(() => {
                var map = new Dictionary<int, BaudRate>();
                foreach (var item in List)
                {
                    map.Add(item.Rate, item);
                }
                return map;
            });
        public static bool TryFromRate(int rate, out BaudRate result)
        {
            // A rate of 19200 returns true with BR19200; an unlisted rate such as 4800 returns
            // false.
            return _byRates.Value.TryGetValue(rate, out result);
        }

    }
}
