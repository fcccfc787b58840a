/*
 * Tells whether the April Fools and anniversary events are active, based on the seasonal settings,
 * the build branch name and the local date.
 */
using osu.Configuration;
using osu.Constants;
using System;

namespace osu.Helpers
{
    public static class SeasonalHelper
    {
        private static bool _isAprilFools = false;
        public static bool IsAprilFools
        {
            get
            {
                // Once the date check has set this, the settings are skipped, so turning the
                // seasonal options off has no effect for the rest of the process.
                if (_isAprilFools)
                {
                    return true;
                }

                if (!ConfigManager.gSeasonalEnabled)
                {
                    return false;
                }

                if (!ConfigManager.gSeasonalJokesEnabled)
                {
                    return false;
                }

                // A matching branch returns true without caching it, so the result still depends
                // on the settings on every read.
                if (General.ZALLEVAN_BRANCH.Contains("april-fools"))
                {
                    return true;
                }

                var now = DateTime.Now;
                // Only a true result is cached, so on other days the date is checked on every
                // read, and a session that runs past midnight into April 1 turns the event on.
                return _isAprilFools = now is { Month: 4, Day: 1 };
            }
        }

        private static bool _isAnniversary = false;
        public static bool IsAnniversary
        {
            get
            {
                if (_isAnniversary)
                {
                    return true;
                }

                if (!ConfigManager.gSeasonalEnabled)
                {
                    return false;
                }

                // Unlike April Fools, only the general seasonal setting applies here, and the
                // jokes setting is not checked.
                if (General.ZALLEVAN_BRANCH.Contains("anniversary"))
                {
                    return true;
                }

                var now = DateTime.Now;
                return _isAnniversary = now is { Month: 3, Day: 31 };
            }
        }
    }
}
