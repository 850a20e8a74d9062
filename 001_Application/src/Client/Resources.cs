/*
 * Lists resource files under a version number, each file given by path, size and md5 string.
 */
namespace EldeVio.Client
{
    public struct Resources
    {
        public int version;
        public Data[] resources;

        public Resources(int version, Data[] resources)
        {
            this.version = version;
            this.resources = resources;
        }

        public struct Data
        {
            public string path;
            public int size;
            public string md5;

            /// <summary>
            /// Arguments come as path, md5, size, not in field order.
            /// </summary>
            public Data(string path, string md5, int size)
            {
                this.path = path;
                this.md5 = md5;
                this.size = size;
            }
        }
    }
}
