using System;
using System.Runtime.Serialization;

namespace SELVILIN.API {
	/// <summary>
	/// The fields every server reply carries: a status (200 when the call was accepted) and a
	/// message. Newtonsoft builds it, and each reply type derived from it, through the
	/// serialization constructor.
	/// </summary>
	[Serializable]
	public class BaseResponse : ISerializable {
		public int Status { get; private set; }
		public string Message { get; private set; }

		/// <summary>
		/// GetInt32 and GetString throw SerializationException if the status or message is absent.
		/// </summary>
		public BaseResponse(SerializationInfo info, StreamingContext context) {
			Status = info.GetInt32(SerializationManager.StatutField);
			Message = info.GetString(SerializationManager.MessageField);
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			info.AddValue(SerializationManager.StatutField, Status);
			info.AddValue(SerializationManager.MessageField, Message);
		}

		public override string ToString() {
			return SerializationManager.StatutField + " : " + Status.ToString() + " " + SerializationManager.MessageField + " : " + Message;
		}
	}
}
