using Color = Lime.Color4;
using Yuzu;
#if iOS || MAC || ANDROID
using System.IO.IsolatedStorage;
#endif // iOS || MAC || ANDROID
using System.Text.RegularExpressions;
using Lime;
using ProtoBuf;

namespace Match
{
    public interface IGlobalMapIconProvider
    {
        bool ShouldShowGlobalMapIcon(CityInfo info);
        string GetGlobalMapIconName();
    }

    public interface IClaimRewardsEvent
    {
        Widget GetClaimRewardsIcon(Match.ScreensAndDialogs.Map.Rewards rewards);
        bool ShouldShowIcon(Match.ScreensAndDialogs.Map.Rewards rewards, City city);
    }
}
