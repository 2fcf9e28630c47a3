// Stand-in for the Unity engine (WWW: a real GET in the background; file:// URLs are read from disk, query ignored).
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient http = new HttpClient();
		volatile bool done;
		string body = "", failure;

		public WWW(string url)
		{
			Task.Run(async () => {
				try {
					if (url.StartsWith("file://")) {
						var path = url.Substring("file://".Length);
						body = File.ReadAllText(Uri.UnescapeDataString(path.Split('?')[0]));
					} else {
						var response = await http.GetAsync(url);
						body = await response.Content.ReadAsStringAsync();
						if (!response.IsSuccessStatusCode)
							failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				} catch (Exception e) {
					failure = e.Message;
				}
				done = true;
			});
		}

		public bool isDone
		{
			get { return done; }
		}

		public float progress
		{
			// Jumps from 0 to 1 when the request ends. Unity's WWW reports intermediate download
			// progress.
			get { return done ? 1f : 0f; }
		}

		public string text
		{
			get { return done ? body : ""; }
		}

		public string error
		{
			get { return done ? failure : null; }
		}
	}
}
