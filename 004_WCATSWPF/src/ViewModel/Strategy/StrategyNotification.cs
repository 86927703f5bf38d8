/*
 * Holds one strategy notification read from a comma-separated line of time, level and message.
 * ParseParam splits the line and fills all three fields, turning the time text into a DateTime
 * through StringToDateTime.
 */
using System;

namespace WCATSWPF.ViewModel.Strategy
{
    public class StrategyNotification : BaseViewModel
    {
        private static readonly char _Notification_Sep = ',';

        public string ID { get; private set; }
        public string Message { get; set; }
        public string Level { get; set; }
        public DateTime Time { get; set; }


        public StrategyNotification(string id)
        {
            ID = id;
        }

        /// <summary>
        /// Reads the compact layout with the invariant culture. Empty text or any parse failure
        /// yields DateTime.MinValue instead of throwing.
        /// </summary>
        private DateTime StringToDateTime(string time)
        {
            try
            {
                if (!string.IsNullOrEmpty(time))
                {
                    //20230621 084418402
                    return DateTime.ParseExact(time, "yyyyMMdd HHmmssfff", 
                        System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
            }

            return DateTime.MinValue;
        }

        public void ParseParam(string param)
        {
            // Null or empty input leaves all fields as they were.
            if (string.IsNullOrEmpty(param))
            {
                return;
            }

            string[] list = param.Split(_Notification_Sep, 3);

            // At most three parts, so commas stay in the message; a line with fewer parts is
            // ignored, leaving all fields unchanged.
            if(list != null && list.Length == 3)
            {
                // A bad time does not reject the line: Time becomes DateTime.MinValue while Level
                // and Message are still set.
                Time = StringToDateTime(list[0]);
                Level = list[1];
                Message = list[2];
            }
        }
    }
}
