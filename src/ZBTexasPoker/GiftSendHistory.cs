using System;
namespace ZBTexasPoker
{
	/// <summary>
	/// Gift send history.
	/// </summary>
	[Serializable]
	public class GiftSendHistory
	{
		/// <summary>
		/// 지난 받은 선물기록들
		/// </summary>
		public GiftSendHistoryItem[] getHistorys;

		/// <summary>
		/// 지금까지 보낸 선물기록
		/// </summary>
		public GiftSendHistoryItem[] sendHistorys;
	}

	/// <summary>
	/// The data is serialized by field name, so renaming id or date changes the keys this item
	/// reads and writes.
	/// </summary>
	[Serializable]
	public class GiftSendHistoryItem{
		/// <summary>
		/// The identifier.
		/// </summary>
		public string id; //플레이어

		/// <summary>
		/// The date.
		/// </summary>
		public long date;
	}
}
