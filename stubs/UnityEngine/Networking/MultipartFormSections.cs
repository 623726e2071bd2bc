// Stand-in for Unity's multipart form sections (UnityEngine is not available here): one part of a multipart POST.
using System.Text;

namespace UnityEngine.Networking
{
	public interface IMultipartFormSection
	{
		string sectionName { get; }
		byte[] sectionData { get; }
		string fileName { get; }
		string contentType { get; }
	}

	public class MultipartFormDataSection : IMultipartFormSection
	{
		public string sectionName { get; }
		public byte[] sectionData { get; }
		public string fileName => null;
		public string contentType { get; }
		public MultipartFormDataSection(string name, string data, Encoding encoding, string contentType)
		{
			sectionName = name; sectionData = encoding.GetBytes(data); this.contentType = contentType;
		}
	}

	public class MultipartFormFileSection : IMultipartFormSection
	{
		public string sectionName { get; }
		public byte[] sectionData { get; }
		public string fileName { get; }
		public string contentType { get; }
		public MultipartFormFileSection(string name, byte[] data, string fileName, string contentType)
		{
			// Stored as given; Unity throws on empty data and fills in a missing file name and
			// content type.
			sectionName = name; sectionData = data; this.fileName = fileName; this.contentType = contentType;
		}
	}
}
