/*
 * Plain data holders for purchase receipt fields and a payload's json and signature.
 */
using System;

namespace Assets.Scripts.IAP
{
	public class ReceiptPayloadData
	{
		public String json;
		public String signature;
	}

	public class ReceiptData{
		public string Store;
		public string TransactionID;
		public string Payload;
	}
}
