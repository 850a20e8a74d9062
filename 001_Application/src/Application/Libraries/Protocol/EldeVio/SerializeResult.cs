/*
 * Holds the outcome of a serialization: a dictionary keyed by byte, a success flag and an error
 * message. Anyone can read them, but only the constructor sets them.
 */
using System.Collections.Generic;

namespace EldeVio
{
    public struct SerializeResult
    {
        public Dictionary<byte, object> dictionary { get; private set; }
        public bool isSuccessful { get; private set; }
        public string errorMessage { get; private set; }

        public SerializeResult(Dictionary<byte, object> dic, bool isSuccessful, string errorMessage) : this()
        {
            dictionary = dic;
            this.isSuccessful = isSuccessful;
            this.errorMessage = errorMessage;
        }
    }
}
