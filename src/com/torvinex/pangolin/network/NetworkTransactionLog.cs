using System;
using System.Collections.Generic;
using System.IO;
using com.torvinex.pangolin.commands;
using Raksha;
using raksha;
using UnityEngine;

namespace com.torvinex.pangolin.network
{
	/// <summary>
	/// Keeps the queued persisted requests on disk so they survive a restart: one file a request in
	/// the NetworkTransactionLog folder under persistentDataPath, named by its place in the queue
	/// and the request's type ("00000012.UpdateProfileAuditCommand.json"), holding the request's
	/// saved form (IPersistedNetworkRequest.Save).
	/// </summary>
	public class NetworkTransactionLog
	{
		private const string FolderName = "NetworkTransactionLog";
		private const string FileExtension = ".json";

		/// <summary>
		/// The file of each request stored or loaded by this log.
		/// </summary>
		private readonly Dictionary<IPersistedNetworkRequest, string> files =
			new Dictionary<IPersistedNetworkRequest, string>(ReferenceEqualityComparer.Instance);

		private long nextSequence = -1;

		public NetworkTransactionLog()
		{
		}

		private static string FolderPath
		{
			get { return Path.Combine(Application.persistentDataPath, FolderName); }
		}

		/// <summary>
		/// Reads back every stored request, oldest first.
		/// </summary>
		public List<IPersistedNetworkRequest> LoadLog()
		{
			var requests = new List<IPersistedNetworkRequest>();
			foreach (string path in GetStoredFiles())
			{
				IPersistedNetworkRequest request = this.TryLoadItem(path);
				if (request == null)
				{
					// A file that cannot be read back can never be sent, so it is removed.
					DeleteFile(path);
					continue;
				}
				this.files[request] = path;
				requests.Add(request);
			}
			Logger.InfoCh("comms", "NetworkTransactionLog loaded", requests.Count, "requests");
			return requests;
		}

		public void StoreItem(IPersistedNetworkRequest request)
		{
			// A request that does not persist through the normal mechanism has no persisted type.
			if (request.GetPersistedType() == null)
			{
				return;
			}

			try
			{
				byte[] bytes = ProtoOutput.ToBytes(request.Save());
				Directory.CreateDirectory(FolderPath);
				string path = Path.Combine(FolderPath, this.TakeSequence().ToString("D8") + "." + request.GetType().FullName + FileExtension);
				string tempPath = path + ".temp";
				File.WriteAllBytes(tempPath, bytes);
				File.Move(tempPath, path, true);

				string oldPath;
				if (this.files.TryGetValue(request, out oldPath))
				{
					DeleteFile(oldPath);
				}
				this.files[request] = path;
			}
			catch (Exception e)
			{
				// The request stays queued in memory; it is only lost if the app stops before it is sent.
				Logger.ErrorCh("comms", 52, "NetworkTransactionLog could not store", request, e);
			}
		}

		public void DiscardItem(IPersistedNetworkRequest request)
		{
			string path;
			if (this.files.TryGetValue(request, out path))
			{
				this.files.Remove(request);
				DeleteFile(path);
			}
		}

		/// <summary>
		/// Deletes every stored request.
		/// </summary>
		public static void WipeTransactionLog()
		{
			Logger.InfoCh("comms", "NetworkTransactionLog wiped");
			if (Directory.Exists(FolderPath))
			{
				Directory.Delete(FolderPath, true);
			}
		}

		/// <summary>
		/// The stored files in queue order.
		/// </summary>
		private static List<string> GetStoredFiles()
		{
			var paths = new List<string>();
			if (Directory.Exists(FolderPath))
			{
				paths.AddRange(Directory.GetFiles(FolderPath, "*" + FileExtension));
			}
			paths.Sort(StringComparer.Ordinal);
			return paths;
		}

		/// <summary>
		/// The next place in the queue: one after the last stored file.
		/// </summary>
		private long TakeSequence()
		{
			if (this.nextSequence < 0)
			{
				this.nextSequence = 0;
				foreach (string path in GetStoredFiles())
				{
					long sequence;
					if (long.TryParse(Path.GetFileName(path).Split('.')[0], out sequence) && sequence >= this.nextSequence)
					{
						this.nextSequence = sequence + 1;
					}
				}
			}
			return this.nextSequence++;
		}

		private IPersistedNetworkRequest TryLoadItem(string path)
		{
			string fileName = Path.GetFileName(path);
			try
			{
				// The name is "<sequence>.<request type>.json".
				int typeStart = fileName.IndexOf('.') + 1;
				string typeName = fileName.Substring(typeStart, fileName.Length - FileExtension.Length - typeStart);
				Type requestType = typeof(NetworkTransactionLog).Assembly.GetType(typeName);
				if (requestType == null || !typeof(IPersistedNetworkRequest).IsAssignableFrom(requestType))
				{
					Logger.WarnCh("comms", "NetworkTransactionLog has a file of an unknown request type", fileName);
					return null;
				}

				var request = (IPersistedNetworkRequest)Activator.CreateInstance(requestType);
				var item = (BaseCommsPersistence)ProtoFormat.Deserialize(File.ReadAllBytes(path), request.GetPersistedType());
				if (item == null)
				{
					Logger.WarnCh("comms", "NetworkTransactionLog has an empty file", fileName);
					return null;
				}
				request.Load(item);
				return request;
			}
			catch (Exception e)
			{
				Logger.WarnCh("comms", "NetworkTransactionLog could not read", fileName, e);
				return null;
			}
		}

		private static void DeleteFile(string path)
		{
			try
			{
				if (File.Exists(path))
				{
					File.Delete(path);
				}
			}
			catch (IOException e)
			{
				Logger.WarnCh("comms", "NetworkTransactionLog could not delete", path, e);
			}
		}
	}
}
