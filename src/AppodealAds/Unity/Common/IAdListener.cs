/*
 * Callback contract for ad events: a reward amount, load success or failure with a message,
 * opening, closing, closed and leaving the app.
 */
namespace AppodealAds.Unity.Common
{
    internal interface IAdListener
    {
        void FireRewardUser(int amount);

        void FireAdLoaded();

        void FireAdFailedToLoad(string message);

        void FireAdOpened();

        void FireAdClosing();

        void FireAdClosed();

        void FireAdLeftApplication();
    }
}
