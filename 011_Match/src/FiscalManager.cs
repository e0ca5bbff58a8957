using System;
using System.Collections.Generic;
using System.Linq;

namespace Match
{
	/// <summary>Payments made this session, with their time, so the recent ones can be sent to the server.</summary>
	public class FiscalManager
	{
		public class Payment
		{
			public DateTime Time;
			public string ProductId, TransactionId;
		}

		public static readonly FiscalManager Instance = new FiscalManager();

		readonly List<Payment> events = new List<Payment>();

		FiscalManager() => BFGPurchaseManager.ProductPurchased += (ok, productId, transactionId, restoring) => {
			if (ok && !restoring) {
				events.Add(new Payment { Time = TimeServer.GetTime(), ProductId = productId, TransactionId = transactionId });
			}
		};

		public List<Payment> GetEvents(TimeSpan period) => events.Where(e => TimeServer.GetTime() - e.Time <= period).ToList();
	}
}
