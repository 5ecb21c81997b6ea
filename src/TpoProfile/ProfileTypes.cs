namespace NinjaTrader.Indicator
{
    /// <summary>
    /// How ProfileCalculator cuts bars into profiles. Day, DaysBack, Week and Month take
    /// SessionValue as a count of days, weeks or months; Session and Minutes cut the day into
    /// SessionValue-minute slices.
    /// </summary>
    public enum SessionType
    {
        Day,
        DaysBack,
        Block,
        Session,
        Minutes,
        Week,
        Month,
        TOD
    }

    /// <summary>
    /// How ProfileSession.Calculate finds the point of control and the value area: the
    /// volume-weighted mean price, the heaviest volume level, or the TPO count per level.
    /// </summary>
    public enum ValueAreaCalculation
    {
        VWAP,
        Volume,
        TPO
    }

    /// <summary>
    /// The colouring of the TPO letters (ProfileCalculator.CreateLetterBrushes).
    /// </summary>
    public enum LettersColorSchema
    {
        MarketProfile,
        AllLettersSameColor
    }
}
