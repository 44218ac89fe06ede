// Stand-in for Photon PUN's ExitGames.Client.Photon.Hashtable: a missing key reads as null.
using System.Collections.Generic;

namespace ExitGames.Client.Photon {
	public class Hashtable : Dictionary<object, object> {
		public new object this[object key] {
			get { return TryGetValue(key, out object value) ? value : null; }
			set { base[key] = value; }
		}
	}
}
