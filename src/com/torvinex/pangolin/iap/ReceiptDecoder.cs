using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

namespace com.torvinex.pangolin.iap
{

	/// <summary>
	/// Decodes a base64 store receipt: a PKCS#7 wrapper around a DER set of receipt attributes, of
	/// which only type 17 (in-app purchase) entries are turned into IapReceipt objects.
	/// </summary>
	public class ReceiptDecoder
	{
		/// <summary>
		/// 
		/// https://hg.python.org/cpython/file/6860263c05b3/Lib/plat-mac/aepack.py#l178
 		/// http://www.zytrax.com/tech/survival/asn1.html
		/// https://en.wikipedia.org/wiki/X.690#BER_encoding
		/// Not all of the full BER spec is implemented here, only the parts we need
		/// </summary>
		internal enum IdentifierClass
		{
			Universal,
			Application,
			ContextSpecific,
			Private
		}

		public static List<IapReceipt> Decode (string base64)
		{
			byte[] bytes = System.Convert.FromBase64String(base64);
			// Replaces the raw bytes with the signed payload, so everything below parses only the
			// inner attribute set, not the signature envelope.
			bytes = ExtractPkcs7Payload (bytes);
			List<ReceiptAttribute> attributes;
			using (var stream = new MemoryStream(bytes, false))
			{
				var receiptPayload = ReadElement(stream);
				attributes = ReadAttributes(receiptPayload);
			}

			var receipts = new List<IapReceipt>();
			foreach (var attribute in attributes)
			{
				// foreach attribute "SEQUENCE"
				//      type ReceiptAttribute
				//      version ReceiptAttribute
				//      value ReceiptAttribute
				// see https://hg.python.org/cpython/file/6860263c05b3/Lib/plat-mac/aepack.py#l277
				var type = System.Convert.ToInt32(attribute.type.value);
				// Every other attribute type is read but dropped; an input with no type 17 entries
				// returns an empty list, not null.
				if (type == 17) {
					// In app purchase receipt, see sense attribute list at
					// https://developer.apple.com/library/content/releasenotes/General/ValidateAppStoreReceipt/Chapters/ReceiptFields.html
					var iapReceipt = new IapReceipt ();
					var iapReceiptReceipt = ReadElement((byte[])attribute.value.value);
					var list = ReadAttributes(iapReceiptReceipt);
					foreach (var iapRecAttribute in list)
					{
						// Now we are looking into in-app purchase attributes
						// https://developer.apple.com/library/ios/releasenotes/General/ValidateAppStoreReceipt/Chapters/ReceiptFields.html#//apple_ref/doc/uid/TP40010573-CH106-SW1
						switch(System.Convert.ToInt32(iapRecAttribute.type.value))
						{
						case 1701: // quantity
							iapReceipt.quantity = iapRecAttribute.AsInteger();
							break;
						case 1702: // product_id
							iapReceipt.productId = iapRecAttribute.AsString();
							break;
						case 1703: // transaction_id
							iapReceipt.transactionId = iapRecAttribute.AsString();
							break;
						case 1705: // original_transaction_id
							iapReceipt.originalTransactionId = iapRecAttribute.AsString();
							break;
						case 1704: // purchase_date
							iapReceipt.purchaseDate = iapRecAttribute.AsDate();
							break;
						case 1706: // original_purchase_date
							iapReceipt.originalPurchaseDate = iapRecAttribute.AsDate();
							break;
						case 1708: // expires date
							iapReceipt.expiresDate = iapRecAttribute.AsDate();
							break;
						case 1712: // cancellation date
							iapReceipt.cancellationDate = iapRecAttribute.AsDate();
							break;
						case 1711: // web order line item id
							iapReceipt.webOrderLineItemId = iapRecAttribute.AsInteger();
							break;
						}
					}
					// Added even if none of the known fields were present, so fields can stay at
					// their defaults (0 or null).
					receipts.Add(iapReceipt);
				}
			}
			return receipts;
		}

		internal struct Element
		{
			internal IdentifierClass @class;
			internal bool constructed;
			internal int tag;
			internal int length;
			public object value;
			public override string ToString()
			{
				return "[Identifier " + @class + " " +
				(constructed ? "Constructed" : "Primitive") +
				" tag=" + tag +
				(length == -1 ? " indefinite length" : " length=" + length) +
				" value=" + value + "]";
			}

			public MemoryStream GetSubstream()
			{
				return new MemoryStream((byte[])value);
			}
		}


		internal struct ReceiptAttribute {
			internal Element type;
			internal Element version;
			internal Element value;

			/// <summary>
			/// When value.value is a byte array it is not IConvertible, so the INTEGER element it
			/// holds is read; values already decoded as numbers are used as they are.
			/// </summary>
			public int AsInteger()
			{
				IConvertible convertible = value.value as IConvertible;
				if (convertible == null)
				{
					convertible = (IConvertible)ReadElement((byte[])value.value).value;
				}
				return System.Convert.ToInt32(convertible);
			}

			public string AsString()
			{
				Element element = ReadElement((byte[])(value.value));
				return element.value as string;
			}

			/// <summary>
			/// Returns null for an empty or non-string inner element; a present but malformed
			/// string makes DateTime.Parse throw, which aborts the whole Decode.
			/// </summary>
			public DateTime? AsDate()
			{
				Element element = ReadElement((byte[])(value.value));
				string dateString = element.value as string;
				if (string.IsNullOrEmpty(dateString))
				{
					return null;
				}
				return DateTime.Parse(dateString, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
			}
		}

		public class IapReceipt {
			public int quantity;
			public string productId;
			public string transactionId;
			public string originalTransactionId;
			public DateTime? purchaseDate;
			public DateTime? originalPurchaseDate;
			public DateTime? expiresDate;
			public DateTime? cancellationDate;
			public int webOrderLineItemId;

			public override string ToString()
			{
				return "[IapReceipt" +
					"\n\tquantity=" + quantity +
					"\n\tproductId=" + productId +
					"\n\ttransactionId=" + transactionId +
					"\n\toriginalTransactionId=" + originalTransactionId +
					"\n\tpurchaseDate=" + purchaseDate +
					"\n\toriginalPurchaseDate=" + originalPurchaseDate +
					"\n\texpiresDate=" + expiresDate +
					"\n\tcancellationDate=" + cancellationDate +
					"\n\twebOrderLineItemId=" + webOrderLineItemId +
					"]";
			}
		}
		private static int ReadOrDie(MemoryStream stream)
		{
			var result = stream.ReadByte ();
			if (result == -1) throw new InvalidOperationException("End of stream reached");
			return result;
		}

		private static Element ReadElement(byte[] bytes)
		{
			using (var stream = new MemoryStream(bytes, false))
			{
				return ReadElement(stream);
			}
		}

		/// <summary>
		/// Reads one identifier-length-value triple and leaves the stream just past it, which is
		/// why callers can read sibling elements back to back.
		/// </summary>
		private static Element ReadElement(MemoryStream stream) {
			var result = new Element();
			ReadIdentifier(stream, ref result);
			result.length = ReadLength(stream);
			if (result.length == -1) throw new InvalidOperationException("Unsupported indefinite length");
			switch (result.tag)
			{
			case 2: // INTEGER
				// INTEGER values come back as IConvertible: int for one byte, long for two to
				// eight bytes.
				result.value = ReadInteger(stream, result.length, true);
				break;
			case 12: // UTF8 STRING
				var bytesUtf8 = new byte[result.length];
				// The return value of Read is not checked, so a truncated element yields a
				// zero-padded buffer rather than an error.
				stream.Read(bytesUtf8, 0, result.length);
				result.value = System.Text.Encoding.UTF8.GetString (bytesUtf8);
				break;
			case 4:  // Octet (untagged byte[])
			case 16: // SEQUENCE
			case 17: // SET
				var bytesSeq = new byte[result.length];
				stream.Read(bytesSeq, 0, result.length);
				result.value = bytesSeq;
				break;
			case 22: // IA5String ('[6 I]'  [I for 'ignored' at https://hg.python.org/cpython/file/6860263c05b3/Lib/plat-mac/aepack.py#l230)
				var bytesAscii = new byte[result.length];
				stream.Read(bytesAscii, 0, result.length);
				result.value = System.Text.Encoding.ASCII.GetString(bytesAscii);
				break;
			default:
				Console.WriteLine("Tag type " + result.tag + " not supported, consuming " + result.length + " bytes");
				var bytes = new byte[result.length];
				stream.Read(bytes, 0, result.length);
				result.value = bytes;
				break;
			}
			return result;
		}

		private static IConvertible ReadInteger(MemoryStream stream, int elementLength, bool signed)
		{
			var bytes = new byte[elementLength];
			stream.Read(bytes, 0, elementLength);
			return ReadInteger (bytes, signed);
		}

		private static IConvertible ReadInteger(byte[] value, bool signed)
		{
			IConvertible result;
			var valueLength = value.Length;
			if (valueLength == 1)
			{
				// special case for byte sized numbers: we want the response as an integer, not as a byte
				result = (int)unchecked((sbyte)value [0]);
			}
			else
			{
				// More than eight bytes cannot fit in a long, so this throws instead of silently
				// losing high bytes.
				if (valueLength > 8) throw new InvalidOperationException("Integer too big, " + valueLength + " bytes");
				long decoded = 0;
				for (int i = 0; i < valueLength; i++)
				{
					decoded = (decoded << 8) + value[i];
				}
				if (signed)
				{
					// Two's complement fix-up on the top bit of the actual width. For example,
					// bytes 0xFF 0x38 give 65336; with shift 16 and mask 32768, (65336 ^ 32768) -
					// 32768 = -200.
					var shift = valueLength << 3;
					var mask = 1L << (shift - 1);
					decoded = (decoded ^ mask) - mask;
				}
				result = decoded;
			}
			return result;
		}

		private static void ReadIdentifier(MemoryStream stream,  ref Element element)
		{
			// bits 8 7 Identifier class
			// bit 6 Identifier construction (constructed or primitive)
			// bits 5-1 Identifier tag
			// if bits 5-1 of the tag are 5 or greater, then it has been coded in base-128 as multiple octets just like a sub-identifier of an object identifier (see X.694 (08/2008) clause 8.30.2):
			//  bit 8 of each octet continues to signify whether or not it is the last octet of the identifier; and
			//  bits 7-1 of each octet, taken as an unsigned binary encoding from first to last, are the bits of the tag, in non-zero leading digit form.
			var tmp = ReadOrDie(stream);
			element.@class = (IdentifierClass)((tmp >> 6) & 3);
			element.constructed = ((tmp >> 5) & 1) != 0;
			element.tag = tmp & 31;
			if (element.tag == 31)
			{
				element.tag = 0; // High tag number form, get the actual tag bytes
				var hasNext = true;
				while (hasNext)
				{
					var tagByte = ReadOrDie(stream);
					// Each continuation byte adds seven bits. For example, 0x81 0x01 gives (1 <<
					// 7) | 1 = 129.
					element.tag = (element.tag << 7) | (tagByte & 127);
					hasNext = ((tagByte >> 7) & 1) != 0;
				}
			}
		}

		private static int ReadLength(MemoryStream stream)
		{
			int lengthInt = ReadOrDie(stream);

			// Short form: single byte less than 128
			if (lengthInt < 128)
				return lengthInt;

			// Long form: 0x80 | (length_size), followed by the length_size bytes for actual length, most significant first
			// Rule out 0x80, 0xff unused options
			if (lengthInt > 128 && lengthInt < 255)
			{
				// The low seven bits count the length bytes that follow. For example, 0x82 0x01
				// 0x00 means two length bytes, giving length 256.
				int actualLength = lengthInt & 127;
				int decodedLength = 0;
				for (int i = 0; i < actualLength; i++)
				{
					decodedLength = (decodedLength << 8) + ReadOrDie(stream);
				}
				return decodedLength;
			}

			// Indefinite length, torvinex should not need that
			if (lengthInt == 128)
				return -1;

			// Everything else should be handled above!
			throw new InvalidOperationException("Can't happen");
		}

		/// <summary>
		/// Expects the element value to be a byte array, such as a SET or SEQUENCE body, holding
		/// back-to-back SEQUENCE attributes; an empty body gives an empty list.
		/// </summary>
		private static List<ReceiptAttribute> ReadAttributes(Element receiptsElement)
		{
			var attributes = new List<ReceiptAttribute>();
			using (var receiptAttribute = new MemoryStream((byte[])receiptsElement.value))
			{
				while (receiptAttribute.Position < receiptAttribute.Length)
				{
					var element = ReadElement(receiptAttribute);
					attributes.Add(ReadReceiptAttribute((byte[])element.value));
					// Can't really check for version, as it's broken in aepack.py, see
					// https://hg.python.org/cpython/file/6860263c05b3/Lib/plat-mac/aepack.py#l275
				}
			}
			return attributes;
		}

		/// <summary>
		/// Each attribute is exactly three elements in the order type, version, value; reordering
		/// these reads would shift every field.
		/// </summary>
		private static ReceiptAttribute ReadReceiptAttribute(byte[] data)
		{
			var result = new ReceiptAttribute();
			using (var stream = new MemoryStream(data))
			{
				result.type = ReadElement(stream);
				result.version = ReadElement(stream);
				result.value = ReadElement(stream);
			}
			return result;
		}

		/// <summary>
		/// Descends a fixed path through the PKCS#7 structure (content info, then the signed data,
		/// then the encapsulated content) and returns the octet-string bytes holding the receipt
		/// attribute set; any change in that layout throws or returns the wrong bytes.
		/// </summary>
		private static byte[] ExtractPkcs7Payload(byte[] bytes)
		{
			var wholeReceipt = ReadElement (bytes);

			using (var stream = new MemoryStream((byte[])wholeReceipt.value))
			{
				// Content-type element, skipped.
				ReadElement(stream);
				var receiptsSet = ReadElement(stream);
				var receiptsSeq = ReadElement((byte[])receiptsSet.value);
				using (var receiptsStream = (MemoryStream)receiptsSeq.GetSubstream())
				{
					var bundleSeq = ReadElement(receiptsStream);
					var bundleSequte = ReadElement(receiptsStream);
					var octetString = ReadElement(receiptsStream);
					using (var octetStringStream = (MemoryStream)octetString.GetSubstream())
					{
						var meta = ReadElement(octetStringStream);
						var crazyId = ReadElement(octetStringStream);
						using (var sigSeqStream = (MemoryStream)crazyId.GetSubstream())
						{
							bytes = (byte[])ReadElement(sigSeqStream).value;
						}
					}
				}
			}
			return bytes;
		}

	}
	internal class ReceiptDecoderJob {
		internal string purchaseToken;
		internal List<ReceiptDecoder.IapReceipt> iapReceipts;
		internal System.Exception error;
		public ReceiptDecoderJob(String purchaseToken) {
			this.purchaseToken = purchaseToken;
		}

		public System.Collections.IEnumerator RunDecode ()
		{
			var thread = new Thread(DoDecode);
			thread.Start(this);
			// Decoding runs off the main thread with a three-second limit; on timeout the thread
			// is aborted and whatever was set (possibly a null list) is still logged below.
			var timeoutAt = DateTime.Now.AddSeconds (3);
			while (thread.IsAlive)
			{
				if (DateTime.Now > timeoutAt)
				{
					thread.Abort();
					break;
				}
				// Yields one frame per loop so the coroutine does not block Unity's main thread
				// while polling.
				yield return null;
			}
			Logger.InfoCh("iap", "Decoded receipts", JsonFx.Json.JsonWriter.Serialize (iapReceipts, new JsonFx.Json.JsonWriterSettings() { PrettyPrint = true }));
			if (error != null)
			{
				Logger.ErrorCh("iap", 32, "Error decoding receipts ", error.GetType(), error.Message, error.StackTrace);
			}
		}

		/// <summary>
		/// Catches every exception into job.error so a thread failure never escapes; the coroutine
		/// reports it.
		/// </summary>
		internal static void DoDecode(object jobObj) {
			ReceiptDecoderJob job = (ReceiptDecoderJob) jobObj;
			try {
				job.iapReceipts = ReceiptDecoder.Decode(job.purchaseToken);
			}
			catch (System.Exception error) {
				job.error = error;
			}
		}

	}
}
