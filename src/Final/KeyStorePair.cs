/*
 * Plain holder pairing a key with a session key and its arguments; the parameterless constructor
 * and public fields let XmlSerializer build and fill it.
 */
namespace Final
{
	public class KeyStorePair
	{
		public KeyStorePair() { }

		public KeyStorePair(string key, string sessionKey, string sessionArgs)
		{
			this.key = key;
			this.sessionKey = sessionKey;
			this.sessionArgs = sessionArgs;
		}

		public string key;
		public string sessionKey;
		public string sessionArgs;
	}
}
