using System;
using System.Collections;

namespace StockSearch
{
	/// <summary>
	/// StockItem は、一日分の株価（日付、始値、高値、安値、終値）を保持します。
	/// </summary>
	public class StockItem
	{
		/// <summary> 日付です。</summary>
		public DateTime Stock_date;
		/// <summary> 始値です。</summary>
		public float Open;
		/// <summary> 高値です。</summary>
		public float High;
		/// <summary> 安値です。</summary>
		public float Low;
		/// <summary> 終値です。</summary>
		public float Close;
	}

	/// <summary>
	/// StockItems は、StockItem を日付の古い順に格納する株価のリストです。
	/// </summary>
	public class StockItems : CollectionBase
	{
		/// <summary> 株価を末尾に追加します。</summary>
		/// <param name="item">一日分の株価</param>
		public void Add(StockItem item)
		{
			InnerList.Add(item);
		}

		/// <summary> インデックス指定で株価を返します。</summary>
		public StockItem this[int index]
		{
			get { return (StockItem)InnerList[index]; }
		}
	}
}
