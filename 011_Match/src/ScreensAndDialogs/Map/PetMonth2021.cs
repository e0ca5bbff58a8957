namespace Match.ScreensAndDialogs.Map
{
    /// <summary>
    /// Timed-gates event map; it uses the base class behaviour unchanged.
    /// </summary>
    public class PetMonth2021 : TimedGatesCityMap
    {
    }
}
