// Stand-in for the maker's comms transport (com.torvinex.rpcservice): each message is a JSON
// object sent by HTTP POST to the login environment's host and port, answered with a JSON
// object. Enums travel by name. Only a localhost end point is ever contacted.
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace com.torvinex.rpcservice
{
	public static class RpcWire
	{
		const int DefaultTimeoutMs = 10000;

		static readonly HttpClient http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

		/// <summary>How items are written to and read from the wire.</summary>
		public static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
		{
			NullValueHandling = NullValueHandling.Ignore,
			MissingMemberHandling = MissingMemberHandling.Ignore,
			Converters = { new StringEnumConverter() },
		});

		public static JToken ToJson(object item)
		{
			return item == null ? JValue.CreateNull() : JToken.FromObject(item, Serializer);
		}

		public static object FromJson(JToken json, Type type)
		{
			return json == null || json.Type == JTokenType.Null ? null : json.ToObject(type, Serializer);
		}

		/// <summary>The address of the end point's path; an error when the end point is not localhost.</summary>
		public static string Url(EndPointConfig endPoint, string path)
		{
			if (endPoint == null || string.IsNullOrEmpty(endPoint.host))
			{
				throw new InvalidOperationException("no end point");
			}
			if (!IsLocalHost(endPoint.host))
			{
				throw new InvalidOperationException("not contacted: " + endPoint.host + " is not localhost");
			}
			return (endPoint.useSsl ? "https" : "http") + "://" + endPoint.host + ":" + endPoint.port + "/" + path;
		}

		/// <summary>
		/// Posts the message and reads the answer. Fails with a CommsException when the server
		/// cannot be reached, does not answer in time or answers with an HTTP error.
		/// </summary>
		public static async Task<JObject> Post(EndPointConfig endPoint, string path, JObject message, int timeoutMs)
		{
			string url = Url(endPoint, path);
			if (timeoutMs <= 0)
			{
				timeoutMs = DefaultTimeoutMs;
			}
			try
			{
				using (var timeout = new CancellationTokenSource(timeoutMs))
				using (var content = new StringContent(message.ToString(Formatting.None), Encoding.UTF8, "application/json"))
				using (HttpResponseMessage response = await http.PostAsync(url, content, timeout.Token).ConfigureAwait(false))
				{
					string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
					{
						throw new rpc.CommsException(url + " answered " + (int)response.StatusCode + " " + body);
					}
					return JObject.Parse(body);
				}
			}
			catch (OperationCanceledException e)
			{
				throw new rpc.CommsException("cannot reach " + url + ": no answer within " + timeoutMs + " ms", e);
			}
			catch (HttpRequestException e)
			{
				throw new rpc.CommsException("cannot reach " + url + ": " + e.Message, e);
			}
			catch (JsonException e)
			{
				throw new rpc.CommsException(url + " answered something that is not JSON", e);
			}
		}

		static bool IsLocalHost(string host)
		{
			IPAddress address;
			return string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)
				|| (IPAddress.TryParse(host, out address) && IPAddress.IsLoopback(address));
		}
	}
}
