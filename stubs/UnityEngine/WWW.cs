// Stand-in for Unity's WWW (engine not available here): "file://" URLs are read at once; there is no network.
using System.IO;

namespace UnityEngine
{
	public class WWW
	{
		string m_url;
		byte[] m_bytes = new byte[0];
		string m_error;

		public WWW (string url)
		{
			m_url = url;
			if (!url.StartsWith ("file://")) {
				m_error = "no network here: " + url;
			} else if (!File.Exists (url.Substring (7))) {
				m_error = "file not found: " + url;
			} else {
				try {
					m_bytes = File.ReadAllBytes (url.Substring (7));
				} catch (System.Exception e) when (e is IOException || e is System.UnauthorizedAccessException) {
					m_error = e.Message;
				}
			}
		}

		public string url { get { return m_url; } }
		public byte[] bytes { get { return m_bytes; } }
		public string error { get { return m_error; } }
	}
}
