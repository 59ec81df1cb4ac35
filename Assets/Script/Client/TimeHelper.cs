/*
 * Supplies a server-adjusted UTC clock that freezes during a game pause. SetServerTime stores the
 * offset between server and local time. Now adds that offset to DateTime.UtcNow, or returns the
 * moment the pause began while a pause is active.
 */
using System;

namespace Assets.Script.Client
{
    public static class TimeHelper
    {
        static double _gap;
        static bool _pause;
        static DateTime _pauseTime;

        /// <summary>
        /// Runs before the first use of TimeHelper, so pauses raised before then are not seen.
        /// </summary>
        static TimeHelper()
        {
            GameStateHelper.OnPause += new Action(GameStateHelper_OnPause);
            GameStateHelper.OnResume += new Action(GameStateHelper_OnResume);
        }

        static void GameStateHelper_OnPause()
        {
            // A repeated pause keeps the first pause time.
            if (_pause)
                return;

            _pauseTime = UnpausedNow;
            _pause = true;
        }

        static void GameStateHelper_OnResume()
        {
            // On resume Now jumps back to live time; the paused span is not taken off.
            _pause = false;
        }

        public static void SetServerTime(DateTime time)
        {
            // Example: a server five seconds ahead of local time gives a gap of 5000.
            _gap = (time - DateTime.UtcNow).TotalMilliseconds;
        }

        public static DateTime Now => _pause ? _pauseTime : UnpausedNow;

        static DateTime UnpausedNow => DateTime.UtcNow.AddMilliseconds(_gap);
    }
}
