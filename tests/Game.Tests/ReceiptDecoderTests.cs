/*
 * Builds a signed receipt by hand as nested tag-length-value elements, then decodes it with
 * ReceiptDecoder. Tlv and Integer write single elements; Attribute wraps a type number, a version
 * of 1 and an octet-string value; Purchase packs one purchase's fields into a nested set. Receipt
 * wraps the whole attribute set in the signed-data layers. One test checks each decoded field; the
 * other cuts the end off the receipt and expects both the direct decode and the job to fail.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using com.torvinex.pangolin.iap;
using Xunit;

namespace Game.Tests
{
	public class ReceiptDecoderTests
	{
		static byte[] Tlv(int tag, params byte[][] parts)
		{
			var body = new MemoryStream();
			foreach (var part in parts) body.Write(part, 0, part.Length);
			var element = new MemoryStream();
			element.WriteByte((byte)tag);
			long length = body.Length;
			if (length < 128) element.WriteByte((byte)length);
			else { element.WriteByte(0x82); element.WriteByte((byte)(length >> 8)); element.WriteByte((byte)length); }
			body.WriteTo(element);
			return element.ToArray();
		}

		static byte[] Integer(long value)
		{
			var bytes = new List<byte>();
			// Writes the value in big-endian two's complement, in as few bytes as it can:
			// 1000000034 gives 3B 9A CA 22.
			do { bytes.Insert(0, (byte)value); value >>= 8; } while (value != 0 && value != -1);
			// A leading byte with its top bit set would read as negative, so a zero byte goes in
			// front: 200 gives 00 C8.
			if ((bytes[0] & 0x80) != 0) bytes.Insert(0, 0);
			return Tlv(0x02, bytes.ToArray());
		}

		static byte[] Attribute(int type, byte[] value) { return Tlv(0x30, Integer(type), Integer(1), Tlv(0x04, value)); }
		static byte[] Utf8(string s) { return Tlv(0x0C, Encoding.UTF8.GetBytes(s)); }
		static byte[] Ia5(string s) { return Tlv(0x16, Encoding.ASCII.GetBytes(s)); }
		static readonly byte[] Oid = Tlv(0x06, new byte[] { 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x07, 0x02 });

		static byte[] Purchase(int quantity, string product, string transaction, string original, string date, long webOrder)
		{
			// The date is written under two attribute types, so the purchase date and the original
			// purchase date decode from the same text.
			return Attribute(17, Tlv(0x31,
				Attribute(1701, Integer(quantity)),
				Attribute(1702, Utf8(product)),
				Attribute(1703, Utf8(transaction)),
				Attribute(1705, Utf8(original)),
				Attribute(1704, Ia5(date)),
				Attribute(1706, Ia5(date)),
				Attribute(1711, Integer(webOrder))));
		}

		/// <summary>A PKCS#7 signed-data wrapper around the receipt's attribute set.</summary>
		static byte[] Receipt()
		{
			byte[] payload = Tlv(0x31,
				Attribute(2, Utf8("com.example.game")),
				Purchase(1, "gems_small", "1000000001", "1000000000", "2016-03-01T10:00:00Z", 1000000034),
				Purchase(3, "coins_large", "1000000002", "1000000002", "2016-04-02T11:30:00Z", 200));
			byte[] encapsulated = Tlv(0x30, Oid, Tlv(0xA0, Tlv(0x04, payload)));
			// An empty set called with no parts gets a tag and a zero length.
			byte[] signedData = Tlv(0x30, Integer(1), Tlv(0x31), encapsulated, Tlv(0x31));
			return Tlv(0x30, Oid, Tlv(0xA0, signedData));
		}

		[Fact]
		public void Decode_ReturnsEachInAppPurchase()
		{
			List<ReceiptDecoder.IapReceipt> receipts = ReceiptDecoder.Decode(Convert.ToBase64String(Receipt()));

			Assert.Equal(2, receipts.Count);
			Assert.Equal(1, receipts[0].quantity);
			Assert.Equal("gems_small", receipts[0].productId);
			Assert.Equal("1000000001", receipts[0].transactionId);
			Assert.Equal("1000000000", receipts[0].originalTransactionId);
			// Compared in UTC, so the machine's time zone cannot change the result.
			Assert.Equal(new DateTime(2016, 3, 1, 10, 0, 0, DateTimeKind.Utc), receipts[0].purchaseDate.Value.ToUniversalTime());
			Assert.Equal(1000000034, receipts[0].webOrderLineItemId);
			Assert.Equal(3, receipts[1].quantity);
			Assert.Equal("coins_large", receipts[1].productId);
			Assert.Equal(new DateTime(2016, 4, 2, 11, 30, 0, DateTimeKind.Utc), receipts[1].originalPurchaseDate.Value.ToUniversalTime());
			Assert.Equal(200, receipts[1].webOrderLineItemId);
			// No expiry attribute is written, so expiresDate stays null.
			Assert.Null(receipts[1].expiresDate);
		}

		[Fact]
		public void TruncatedReceipt_FailsInDecodeAndInTheJob()
		{
			byte[] whole = Receipt();
			// Drops the last 20 bytes, which cuts the final purchase short.
			byte[] truncated = new byte[whole.Length - 20];
			Array.Copy(whole, truncated, truncated.Length);
			string base64 = Convert.ToBase64String(truncated);

			// Runs on a task with a five-second limit, so a decode that never returns fails the
			// test instead of hanging it.
			Task<Exception> decode = Task.Run(() => Record.Exception(() => ReceiptDecoder.Decode(base64)));
			Assert.True(decode.Wait(TimeSpan.FromSeconds(5)), "Decode did not end");
			Assert.IsType<InvalidOperationException>(decode.Result);

			var job = new ReceiptDecoderJob(base64);
			var run = job.RunDecode();
			int frames = 0;
			while (run.MoveNext() && frames++ < 1000) System.Threading.Thread.Sleep(1);
			Assert.IsType<InvalidOperationException>(job.error);
			// A failed job records the error and leaves no receipts.
			Assert.Null(job.iapReceipts);
		}
	}
}
