/*
 * Reads an end-of-game reply from SerializationInfo. The base constructor fills the shared fields
 * first, then the reward earned and the updated balance are read as ints, and ToString joins them
 * all into one line of text.
 */
using SELVILIN.Extensions;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace SELVILIN.API {
	[Serializable]
	public class EndGameResponse : BaseResponse {

		public int RewardEarned { get; private set; }
		public int UpdatedBalance { get; private set; }

		public EndGameResponse(SerializationInfo info,StreamingContext context) : base(info,context)  {
			// GetInt32 throws if the key is absent or its value cannot be converted to int.
			RewardEarned = info.GetInt32(SerializationManager.RewardEarnedField);
			UpdatedBalance = info.GetInt32(SerializationManager.UserUpdateBalanceField);
		}

		public override string ToString() {
			return "End Game Response :\n" + base.ToString() + " " + SerializationManager.RewardEarnedField + " : " + RewardEarned.ToString() + " " +SerializationManager.UserUpdateBalanceField + " : " + UpdatedBalance.ToString();
		}

	}
}
