/*
 * Plain value containers for daily state: the time the next update falls due, and a present
 * calendar with per-day and weekly entries, a count of days until the next present, and newly
 * granted presents.
 */
namespace EldeVio.House
{
    public struct DailyData
    {
        public float nextUpdate;
        public Presents presents;
        public DailyData(float nextUpdate, Presents presents)
        {
            this.nextUpdate = nextUpdate;
            this.presents = presents;
        }
        
        public struct Presents
        {
            public struct Data
            {
                public int day;
                public bool recieved;
                public PresentData present;
                public Data(bool recieved, int day, PresentData present)
                {
                    this.recieved = recieved;
                    this.day = day;
                    this.present = present;
                }
            }
            
            public Data[] weekly;
            public Data[] days;
            public int daysLeft;
            public PresentData[] newPresents;
            /// <summary>
            /// The parameter order differs from the field order: days comes first and weekly third,
            /// so positional callers must not swap the two Data arrays.
            /// </summary>
            public Presents(Data[] days, int daysLeftUntilNextPresent, Data[] weekly, PresentData[] newPresents)
            {
                this.days = days;
                this.weekly = weekly;
                this.newPresents = newPresents;
                daysLeft = daysLeftUntilNextPresent;
            }
        }
    }
}
