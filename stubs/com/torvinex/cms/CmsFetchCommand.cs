// Stand-in for the maker's CMS library's fetch call (com.torvinex.cms): tells the server the
// configs the client has (type and version) and reads back those it has in a newer version:
// {"configs": [{"type", "version", "data" (the config's bytes, base64)}]}.
using System;
using com.torvinex.rpc;
using Newtonsoft.Json.Linq;

namespace com.torvinex.cms
{
	public class CmsFetchCommand : IRpcCommand
	{
		readonly ConfigHandle[] handles;
		readonly bool forceFetch;
		readonly long registrationDate;

		public CmsFetchCommand(ConfigHandle[] handles, bool forceFetch, long registrationDate)
		{
			this.handles = handles;
			this.forceFetch = forceFetch;
			this.registrationDate = registrationDate;
		}

		public CallStatus CallStatus { get; private set; }

		/// <summary>The server's newer configs; null until it has answered.</summary>
		public JArray Configs { get; private set; }

		public string RpcName
		{
			get { return "FETCH"; }
		}

		public Type ResponseType
		{
			get { return typeof(JObject); }
		}

		public object CreateRequest()
		{
			var configs = new JArray();
			foreach (ConfigHandle handle in this.handles)
			{
				// A forced fetch claims no version, so the server sends each config it has.
				configs.Add(new JObject { { "type", handle.Name }, { "version", this.forceFetch ? null : handle.Version } });
			}
			return new JObject { { "configs", configs }, { "registrationDate", this.registrationDate } };
		}

		public void BeginCall(CallStatus status)
		{
			CallStatus = status;
		}

		public void ReceiveResponse(object response)
		{
			JObject answer = response as JObject;
			Configs = answer != null ? answer["configs"] as JArray : null;
		}
	}
}
