/*
 * Serializable plain container of public fields for one clock reading and its time zone, with no
 * logic of its own.
 */
using System;

namespace DailyReward
{
    [Serializable]
    public class WorldClock
    {
        public string currentDateTime;
        public string utcOffset;
        public string dayOfTheWeek;
        public string timeZoneName;
        public long currentFileTime;
        public string ordinalDate;
        public string serviceResponse;
    }

}
