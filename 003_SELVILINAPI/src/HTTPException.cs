using System;

/// <summary>
/// A request that reached the server but was refused: carries the HTTP (or reply) status code.
/// </summary>
public class HTTPException : Exception {
	public long ResponseCode { get; private set; }

	public HTTPException(long pResponseCode, string pMessage) : base(pMessage) {
		ResponseCode = pResponseCode;
	}
}
