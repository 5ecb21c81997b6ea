/*
 * Formats, rounds and compares prices against an instrument's TickSize. FormatPrice first snaps
 * the price to the tick grid through Round2TickSize, which delegates to the static RoundPrice. It
 * then picks an output style from TickSize: fractions for the binary ticks (eighths through
 * 128ths) and a fixed number of decimals for decimal ticks. Compare treats prices within half a
 * tick as equal. TickSize is a public field that stays zero until assigned, which turns rounding
 * off and sends FormatPrice to the provider's default number format.
 */
using System;
namespace NinjaTrader.Cbi
{
    using System;
    using System.Globalization;

    public class MasterInstrument
    {
        /// <summary>
        /// Uses the current culture, so separators follow the machine's settings; pass a provider
        /// to get fixed output.
        /// </summary>
        public string FormatPrice(double price)
        {
            return this.FormatPrice(price, CultureInfo.CurrentCulture);
        }

        public string Name
        {
            get
            {
                return "ES";
            }
        }

        public string FormatPrice(double price, IFormatProvider formatProvider)
        {
            // The sign comes from the unrounded price and the digits from the rounded magnitude,
            // so every branch below prints the sign followed by an unsigned number.
            string sign = (price < 0.0) ? "-" : "";
            double magnitude = Math.Abs(this.Round2TickSize(price));
            // Only an exact zero returns here; a price that rounds to zero still goes through the
            // tick layout, e.g. 0.01 with an eighth tick prints as 0/8.
            if (price == 0.0)
            {
                return price.ToString(formatProvider);
            }
            if (this.TickSize != 0.0)
            {
                // The binary tick constants are exact in double, so == matches a TickSize assigned
                // from the same value.
                if (this.TickSize == EighthTick)
                {
                    double whole = Math.Floor(magnitude);
                    // Example: 101.375 with an eighth tick gives whole 101 and parts 0.375 / 0.125
                    // = 3, printed as 101 3/8; a whole number prints with no fraction.
                    double parts = (magnitude - whole) / EighthTick;
                    // Below one point only the fraction is printed and it is not reduced, e.g.
                    // 0.25 gives 2/8.
                    if (whole == 0.0)
                    {
                        return (sign + parts.ToString(formatProvider) + "/8");
                    }
                    return (sign + whole.ToString(formatProvider) + ((parts == 0.0) ? "" : (" " + parts.ToString(formatProvider) + "/8")));
                }
                if (this.TickSize == ThirtySecondTick)
                {
                    double whole = Math.Floor(magnitude);
                    double parts = (magnitude - whole) / ThirtySecondTick;
                    if (whole == 0.0)
                    {
                        return (sign + parts.ToString(formatProvider) + "/32");
                    }
                    // Numerators under 10 get an extra space so the fractions line up, e.g. 99.25
                    // gives 99, two spaces, then 8/32.
                    return (sign + whole.ToString(formatProvider) + ((parts == 0.0) ? "" : (" " + ((parts < 10.0) ? " " : "") + parts.ToString(formatProvider) + "/32")));
                }
                if (this.TickSize == SixtyFourthTick)
                {
                    double whole = Math.Floor(magnitude);
                    double parts = (magnitude - whole) / SixtyFourthTick;
                    if (whole == 0.0)
                    {
                        return (sign + parts.ToString(formatProvider) + "/64");
                    }
                    return (sign + whole.ToString(formatProvider) + ((parts == 0.0) ? "" : (" " + ((parts < 10.0) ? " " : "") + parts.ToString(formatProvider) + "/64")));
                }
                if (this.TickSize == OneTwentyEighthTick)
                {
                    double whole = Math.Floor(magnitude);
                    double parts = (magnitude - whole) / OneTwentyEighthTick;
                    if (whole == 0.0)
                    {
                        return (sign + parts.ToString(formatProvider) + "/128");
                    }
                    // Pads numerators to three digits: one extra space below 100 and another below
                    // 10, so 5/128 gets two.
                    return (sign + whole.ToString(formatProvider) + ((parts == 0.0) ? "" : (" " + (((parts < 100.0) ? " " : "") + ((parts < 10.0) ? " " : "")) + parts.ToString(formatProvider) + "/128")));
                }
                // Common decimal ticks are matched exactly first: 0.005, 0.025 and 0.001 print
                // three decimals, 0.01 and 0.25 two, and 0.5 one.
                if (this.TickSize == 0.005)
                {
                    return (sign + magnitude.ToString("0.000", formatProvider));
                }
                if (this.TickSize == 0.025)
                {
                    return (sign + magnitude.ToString("0.000", formatProvider));
                }
                if (this.TickSize == 0.001)
                {
                    return (sign + magnitude.ToString("0.000", formatProvider));
                }
                if (this.TickSize == 0.01)
                {
                    return (sign + magnitude.ToString("0.00", formatProvider));
                }
                if (this.TickSize == 0.25)
                {
                    return (sign + magnitude.ToString("0.00", formatProvider));
                }
                if (this.TickSize == 0.5)
                {
                    return (sign + magnitude.ToString("0.0", formatProvider));
                }
                // Other ticks get decimals by order of magnitude, e.g. 0.0001 fails the 0.0001
                // test, passes the 0.001 test and prints four decimals, while 0.05 prints two.
                if (this.TickSize < 1E-06)
                {
                    return (sign + magnitude.ToString("0.0000000", formatProvider));
                }
                if (this.TickSize < 1E-05)
                {
                    return (sign + magnitude.ToString("0.000000", formatProvider));
                }
                if (this.TickSize < 0.0001)
                {
                    return (sign + magnitude.ToString("0.00000", formatProvider));
                }
                if (this.TickSize < 0.001)
                {
                    return (sign + magnitude.ToString("0.0000", formatProvider));
                }
                if (this.TickSize < 0.01)
                {
                    return (sign + magnitude.ToString("0.000", formatProvider));
                }
                if (this.TickSize < 0.1)
                {
                    return (sign + magnitude.ToString("0.00", formatProvider));
                }
                if (this.TickSize < 1.0)
                {
                    return (sign + magnitude.ToString("0.0", formatProvider));
                }
            }
            // Reached when TickSize is zero or at least one; the provider's default format is
            // used, so there are no fixed decimals.
            return (sign + magnitude.ToString(formatProvider));
        }

        /// <summary>
        /// With TickSize zero the price is returned unchanged.
        /// </summary>
        public double Round2TickSize(double price)
        {
            return RoundPrice(price, this.TickSize);
        }

        /// <summary>
        /// Returns 0 when the prices differ by less than half a tick, otherwise -1 or 1 by which is
        /// lower; e.g. with tick 0.25, 100.1 against 100.0 gives 0 and 100.2 against 100.0 gives 1.
        /// </summary>
        public int Compare(double price1, double price2)
        {
            if (Math.Abs((double)(price1 - price2)) < (this.TickSize / 2.0))
            {
                return 0;
            }
            if (price1 < (price2 + (this.TickSize / 2.0)))
            {
                return -1;
            }
            if (price1 > (price2 - (this.TickSize / 2.0)))
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Rounds the magnitude to the nearest multiple of increment and then to 7 decimals to drop
        /// floating-point residue, then reapplies the sign so negative prices round like positive
        /// ones. Example: 100.13 with increment 0.25 gives Round(400.52) = 401 and 401 * 0.25 =
        /// 100.25. Math.Round rounds halves to even, so 100.125 becomes 400.5, then 400, then
        /// 100.0.
        /// </summary>
        public static double RoundPrice(double price, double increment)
        {
            if (increment == 0.0)
            {
                return price;
            }
            int sign = (price < 0.0) ? -1 : 1;
            return (sign * Math.Round(Math.Round(Math.Abs(price) / increment) * increment, 7));
        }

        /// <summary>
        /// Always reads Future; assignments are discarded.
        /// </summary>
        public InstrumentType InstrumentType
        {
            get
            {
                return InstrumentType.Future;
            }
            set
            {
            }
        }

        /// <summary>
        /// Binary tick sizes for eighths, 32nds, 64ths and 128ths; FormatPrice compares TickSize
        /// with them to choose fractional output.
        /// </summary>
        private const double EighthTick = 0.125;
        private const double ThirtySecondTick = 0.03125;
        private const double SixtyFourthTick = 0.015625;
        private const double OneTwentyEighthTick = 0.0078125;
        /// <summary>
        /// Zero unless assigned; zero turns off rounding and tick-based formatting and removes
        /// Compare's half-tick tolerance.
        /// </summary>
        public double TickSize;
        public double PointValue = 50.0;
        public int Currency = 7;
    }
}
