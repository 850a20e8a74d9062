/*
 * Requests the client game tables. The reply wraps a Client.GameData as zipped LitJson bytes,
 * built and read with Protocol.Serializer's ZipString and UnZipString.
 */
using EldeVio.Client;
using EldeVio;

namespace EldeVio.Request
{
    /// <summary>
    /// Inside this class the bare name GameData means the request itself, so the client struct is
    /// always written as Client.GameData or EldeVio.Client.GameData.
    /// </summary>
    public class GameData : Request<GameData.GameDataZip>
    {

        public GameData() { }

        public GameData(IRequestSubscriber<GameData.GameDataZip> subscriber) : base(subscriber)
        {
        }

        public struct GameDataZip
        {
            public byte[] gameDataZip;

            static string ENTRY_NAME = "data";

            public GameDataZip(Client.GameData gameData)
            {
                var json = LitJson.JsonMapper.ToJson(gameData);
                this.gameDataZip = EldeVio.Protocol.Serializer.ZipString(json);
            }

            public GameDataZip(byte[] gameDataZip)
            {
                this.gameDataZip = gameDataZip;
            }

            /// <summary>
            /// Reverses the GameData constructor: unzip to the JSON text, then rebuild the struct
            /// with LitJson; a byte array with no zip entry throws InvalidDataException.
            /// </summary>
            public EldeVio.Client.GameData DecompressGameData()
            {
                string json = EldeVio.Protocol.Serializer.UnZipString(this.gameDataZip);
                var gameData = LitJson.JsonMapper.ToObject<EldeVio.Client.GameData>(json);
                return gameData;
            }

            static byte[] GetBytes(string str)
            {
                byte[] bytes = new byte[str.Length * sizeof(char)];
                System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
                return bytes;
            }

            static string GetString(byte[] bytes)
            {
                char[] chars = new char[bytes.Length / sizeof(char)];
                System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
                return new string(chars);
            }
        }
    }
}
