// Stand-in for the Unity engine API (WWW, WWWForm, AndroidJavaClass): WWW makes a real HTTP request in the
// background and is yielded on like the engine's; AndroidJavaClass is the Java bridge, which here only logs the call.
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
				var message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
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

		public bool isDone {
			get { return request.IsCompleted; }
		}

		public override bool keepWaiting {
			get { return !isDone; }
		}

		/// <summary>Null on success, else why the request failed.</summary>
		public string error {
			get { return isDone ? failure : null; }
		}

		public string text {
			get { return isDone && received != null ? Encoding.UTF8.GetString(received) : string.Empty; }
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
