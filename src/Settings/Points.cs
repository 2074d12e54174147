/*
 * Point rewards for the ad, video ad and app-rating actions.
 */
namespace Settings
{
    public static class Points
    {
        public const int REWARD_AD = 2;
        public const int REWARD_VIDEO_AD = 8;
        public const int REWARD_RATEAPP = 12;
    }
}
