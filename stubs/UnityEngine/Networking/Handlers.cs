// Stand-in for Unity's upload/download handlers (UnityEngine is not available here): the bytes sent and received.
using System;
using System.Text;

namespace UnityEngine.Networking
{
	public class UploadHandlerRaw : IDisposable
	{
		public byte[] data { get; private set; }
		public string contentType { get; set; } = "application/octet-stream";
		public UploadHandlerRaw(byte[] data) { this.data = data; }
		public void Dispose() { data = null; }
	}

	public class DownloadHandlerBuffer : IDisposable
	{
		public byte[] data { get; internal set; }
		public string text => data == null ? null : Encoding.UTF8.GetString(data);
		public void Dispose() { data = null; }
	}
}
