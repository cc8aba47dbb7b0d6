namespace Game
{
    /// <summary>
    /// One row of SmallChannelConfig.csv, keyed by its channel id.
    /// </summary>
    public class AppSmallChannelConfig
    {
        public string id;
    }
}
