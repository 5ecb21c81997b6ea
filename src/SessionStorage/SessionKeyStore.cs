/*
 * Keeps key to session-key-and-arguments pairs in memory and mirrors them to an XML file holding a
 * list of KeyStorePair. The constructor loads the file. SetPair replaces one entry and rewrites
 * the whole file, and TryGetPair reads only from memory. Every access to the map happens under a
 * lock on the instance, and Save runs only inside SetPair's lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Final;

namespace SessionStorage
{
	class SessionKeyStore
	{
		string filePath;
		Dictionary<string, Final.KeyStorePair> pairs =
			new Dictionary<string, Final.KeyStorePair>();

		internal SessionKeyStore(string s)
		{
			filePath = s;
			Load();
		}

		/// <summary>
		/// Any failure leaves the map empty, including a missing file, bad XML or a duplicate key,
		/// which makes Add throw.
		/// </summary>
		private void Load()
		{
			lock (this)
			{
				try
				{
					List<Final.KeyStorePair> list
						= new List<Final.KeyStorePair>();
					StreamReader reader = new StreamReader(filePath);
					XmlSerializer serializer = new XmlSerializer(list.GetType());
					list = (List<Final.KeyStorePair>)serializer.Deserialize(reader);
					reader.Close();
					pairs.Clear();
					foreach (Final.KeyStorePair pair in list)
					{
						pairs.Add(pair.key, pair);
					}
				}
				catch (Exception e)
				{
					pairs.Clear();
				}
			}
		}

		/// <summary>
		/// Write errors are swallowed, so the in-memory entry stays in place even when the file was
		/// not updated.
		/// </summary>
		private void Save()
		{
			try
			{
				List<Final.KeyStorePair> list
					= new List<Final.KeyStorePair>();
				foreach (Final.KeyStorePair pair in pairs.Values)
				{
					list.Add(pair);
				}
				using (StreamWriter writer = new StreamWriter(filePath))
				{
					XmlSerializer serializer = new XmlSerializer(list.GetType());
					serializer.Serialize(writer, list);
					writer.Close();
					writer.Dispose();
				}
			}
			catch (Exception e)
			{
			}
		}

		internal void SetPair(string key, string sessionKey, string sessionArgs)
		{
			lock (this)
			{
				// The indexer replaces an existing key instead of throwing, unlike the Add used in
				// Load.
				pairs[key] = new Final.KeyStorePair(key, sessionKey, sessionArgs);
				Save();
			}
		}

		/// <summary>
		/// Returns empty strings when the key is missing. The read takes the lock.
		/// </summary>
		internal bool TryGetPair(string key, out string sessionKey, out string sessionArgs)
		{
			sessionKey = "";
			sessionArgs = "";
			Final.KeyStorePair pair;
			lock (this)
			{
				if (pairs.TryGetValue(key, out pair))
				{
					sessionKey = pair.sessionKey;
					sessionArgs = pair.sessionArgs;
					return true;
				}
			}
			return false;
		}
	}
}
