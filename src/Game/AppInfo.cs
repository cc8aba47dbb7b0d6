/*
 * Takes channel from the text of CommonConfig.lua: the first whole-word match of channel = digits,
 * so 'channel = 12' gives 12. With no match it stays 0.
 */
using System.Text.RegularExpressions;

namespace Game
{
    /// <summary>
    /// The app's settings read from CommonConfig.lua.
    /// </summary>
    public class AppInfo
    {
        public int channel;

        public AppInfo(string commonConfigLua)
        {
            Match match = Regex.Match(commonConfigLua, @"\bchannel\s*=\s*(\d+)");
            if (match.Success)
            {
                channel = int.Parse(match.Groups[1].Value);
            }
        }
    }
}
