// Stand-in for the Unity engine API (WWW, WWWForm, AndroidJavaClass): WWW makes a real HTTP request in the
// background and is yielded on like the engine's (the environment variable EVACGAME_SERVERS, e.g.
// "data.example=http://localhost:5081;promo.example=http://localhost:5082", sends a named host's requests to a
// server stand-in on this machine, the path kept); AndroidJavaClass is the Java bridge, which here only logs the call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public sealed class WWWForm {
		private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) {
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		/// <summary>The fields, url-encoded as a form post.</summary>
		public byte[] data {
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? string.Empty)))); }
		}
	}

	public sealed class WWW : CustomYieldInstruction {
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		private readonly Task request;
		private byte[] received;
		private string failure;

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			request = Task.Run(() => Send(url, postData, headers));
		}

		private async Task Send(string url, byte[] postData, Dictionary<string, string> headers) {
			try {
				var message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, StandInAddress(url));
				if (postData != null) {
					message.Content = new ByteArrayContent(postData);
					message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (KeyValuePair<string, string> header in headers)
						message.Headers.TryAddWithoutValidation(header.Key, header.Value);
				using (HttpResponseMessage response = await client.SendAsync(message)) {
					received = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				failure = e.InnerException?.Message ?? e.Message;
			}
		}

		/// <summary>The url, or its path on the stand-in server that EVACGAME_SERVERS names for the url's host.</summary>
		private static string StandInAddress(string url) {
			var uri = new Uri(url);
			foreach (string server in (Environment.GetEnvironmentVariable("EVACGAME_SERVERS") ?? string.Empty).Split(';')) {
				string[] parts = server.Split('=', 2);
				if (parts.Length == 2 && parts[0].Trim() == uri.Host)
					return parts[1].Trim().TrimEnd('/') + uri.PathAndQuery;
			}
			return url;
		}

		public bool isDone {
			get { return request.IsCompleted; }
		}

		public override bool keepWaiting {
			get { return !isDone; }
		}

		/// <summary>Form-encodes the text, as a query part: spaces become '+', reserved characters %XX.</summary>
		public static string EscapeURL(string s) {
			return System.Net.WebUtility.UrlEncode(s);
		}

		/// <summary>Null on success, else why the request failed.</summary>
		public string error {
			get { return isDone ? failure : null; }
		}

		public string text {
			get { return isDone && received != null ? Encoding.UTF8.GetString(received) : string.Empty; }
		}

		/// <summary>A blank texture of the downloaded image's size (read from a PNG or JPEG header; 0 x 0 otherwise).</summary>
		public Texture2D texture {
			get {
				var image = new Texture2D();
				if (isDone && received != null) {
					ImageSize(received, out int width, out int height);
					image.width = width;
					image.height = height;
				}
				return image;
			}
		}

		private static void ImageSize(byte[] data, out int width, out int height) {
			width = height = 0;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G') {
				width = BigEndian(data, 16, 4);
				height = BigEndian(data, 20, 4);
				return;
			}
			if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
				return;
			// JPEG: walk the segments up to a start-of-frame (0xC0..0xCF but 0xC4, 0xC8, 0xCC), which holds the size.
			int i = 2;
			while (i + 9 < data.Length && data[i] == 0xFF) {
				byte marker = data[i + 1];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) {
					height = BigEndian(data, i + 5, 2);
					width = BigEndian(data, i + 7, 2);
					return;
				}
				i += 2 + BigEndian(data, i + 2, 2);
			}
		}

		private static int BigEndian(byte[] data, int offset, int count) {
			int value = 0;
			for (int k = 0; k < count; k++)
				value = (value << 8) | data[offset + k];
			return value;
		}
	}

	public class AndroidJavaClass {
		private readonly string className;

		public AndroidJavaClass(string className) {
			this.className = className;
		}

		/// <summary>No Java runtime here: the call is logged and nothing else happens.</summary>
		public void CallStatic(string methodName, params object[] args) {
			Debug.Log("AndroidJavaClass " + className + "." + methodName + "()");
		}
	}
}
