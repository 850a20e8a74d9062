/*
 * Holds a list of news entries, each carrying a rank, a title, a message, an HD URL and an SD URL.
 */
namespace EldeVio.House
{
    public struct DailyNews
    {
        public struct Data
        {
            public string urlHD;
            public string urlSD;
            public int rank;
            public string title;
            public string message;
            /// <summary>
            /// Arguments come in the order rank, title, message, urlHD, urlSD, which is not the
            /// order the fields are declared in.
            /// </summary>
            public Data(int rank, string title, string message, string urlHD, string urlSD)
            {
                this.urlHD = urlHD;
                this.urlSD = urlSD;
                this.rank = rank;
                this.message = message;
                this.title = title;
            }
        }

        public Data[] newsList;
        public DailyNews(Data[] newsList)
        {
            this.newsList = newsList;
        }

    }
}
