using System;
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

namespace AldaRex {
	/// <summary>
	/// A player's request to join a clan (its items, which accept or decline it, are not in this client).
	/// </summary>
	public class PR_ClanRequest : PR_Resource {

		public PR_ClanRequest() : base() {
		}

		public PR_ClanRequest(JObject data) : base(data) {
		}
	}
}
