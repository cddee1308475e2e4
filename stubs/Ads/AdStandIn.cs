// Stand-in for the rewarded-ad service: the real service is not available here, so no ad is shown.
namespace Ads
{
	public static class AdStandIn
	{
		public static void showRewardedAd(System.Action<bool> c_done)
		{
			c_done(false);
		}
	}
}
