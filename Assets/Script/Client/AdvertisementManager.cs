/*
 * Plays a rewarded video through Unity Ads and, when the viewer watches it to the end, passes the
 * requested content type to the player's command object. Show stores that content in static state
 * before starting the ad, and HandleShowResult uses it and clears it only when the result is
 * Finished. Initialize is expected to run before Show, since the placement only reports ready
 * after the SDK is initialized.
 */
namespace Assets.Script.Client {
    using Assets.Script.DataType;
    using UnityEngine;
    using UnityEngine.Advertisements;
    
    
    public static class AdvertisementManager {
        
        private const string GameId = "YOUR_UNITY_ADS_GAME_ID";
        
        private const string PlacementId = "rewardedVideo";
        
        /// <summary>
        /// Content owed for the ad now playing; null means no reward is pending.
        /// </summary>
        private static System.Nullable<ContentType> _content;
        
        private static void HandleShowResult(ShowResult result) {
            switch (result) {
                    case ShowResult.Failed:
                        Log.Warning("Ads Failed");
                        break;
                    case ShowResult.Finished:
                        Log.WriteLine("Ads Finished");
                        if (_content.HasValue) {
                            CharacterManager.Me.Command.AdRewardContent = _content.Value;
                            // Clearing after the grant means a repeated Finished callback grants
                            // nothing a second time.
                            _content = default(System.Nullable<ContentType>);
                        }
                        break;
                    case ShowResult.Skipped:
                        Log.Warning("Ads Skipped");
                        break;
                }
        }
        
        public static void Initialize() {
            if (Advertisement.isSupported) {
                Advertisement.Initialize(GameId);
            }
        }
        
        public static void Show(ContentType content) {
            if (Advertisement.IsReady(PlacementId)) {
                // Stored before Show so the callback finds it even if the result arrives at once.
                _content = content;
                // gamerSid joins the content and device hash with a slash, tagging each view with
                // what it rewards and which device watched it.
                Advertisement.Show(PlacementId, new ShowOptions() {
                            gamerSid = string.Format("{0}/{1}", content, Configuration.DeviceHash),
                            resultCallback = HandleShowResult});
                Log.WriteLine("Ads IS START.");
            }
            else {
                // Nothing is stored here, so any earlier pending content stays as it was.
                Log.Warning("Ads IS NOT READY.");
            }
        }
    }
}
