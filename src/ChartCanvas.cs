using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace StockSearch
{
	
	/// <summary>
	/// ChartCanvas は、各グラフを描画するための下敷となるクラスです。
	/// 
	/// ChartRow で列の管理をし、createRow で新しい列を作成します。
	/// また、ChartCanvas は、X 方向の配置を計算して、グラフを横幅に合わせる
	/// ように各ステータスを計算します。
	/// </summary>
	public class ChartCanvas
	{
		/// <summary> 
		/// ChartRow は、描画するグラフの列を管理するクラスです。
		/// 各クラスには、最大値、最小値、表示サイズなどの情報が含まれます。
		/// また、grid には、グリッドの情報が含まれます。
		/// </summary>
		public class ChartRow
		{
			/// <summary>
			/// ChartRow のグリッド線とラベルの情報です。
			/// </summary>
			public class Grid
			{
				/// <summary> 初期化済みを示すフラグ </summary>
				private bool initialized;
				/// <summary> 高の数値を示すレンジ </summary>
				private float high;
				/// <summary> 安の数値を示すレンジ</summary>
				private float low;
				/// <summary> 数値のスパンです。10 の累乗値になります。</summary>
				private float round;
				/// <summary> 高低の差です。</summary>
				private float range;

				/// <summary> 初期化を行います。 </summary>
				public Grid()
				{
					initialized = false;
				}

				/// <summary> 最大値が返されます。 </summary>
				public float High
				{
					get { return high; }
				}
				/// <summary> 最小値が返されます。 </summary>
				public float Low
				{
					get { return low; }
				}
				/// <summary> 分解能が返されます。 </summary>
				public float Round
				{
					get { return round; }
				}
				/// <summary> レンジが返されます。 </summary>
				public float Range
				{
					get { return range; }
				}

				/// <summary> 
				/// round や range など高低からの相対値を求めます。
				/// 
				/// 呼び出し時に、最初の数値の High と Low は、
				/// グリッドのレンジ計算の最大最小になっています。
				/// </summary>
				/// <param name="aHigh">新たに計算したい高域</param>
				/// <param name="aLow">新たに計算したい安域</param>
				public void calcRound(float aHigh, float aLow)
				{
					if(! initialized)
					{
						initialized = true;
						high = aHigh;
						low = aLow;
					}
					else
					{
						// After the first call the bounds only widen. Several series on one row
						// therefore share one scale, and a row reused on a later predraw keeps its
						// old extremes.
						if(high < aHigh)
						{
							high = aHigh;
						}
						if(low > aLow)
						{
							low = aLow;
						}
					}
	
					if(high < low)
					{
						float tmp = high;
						high = low;
						low = tmp;
					}
					range = high - low;
					round = 1.0f;
					while(round < range)
					{
						round *= 10.0f;
					}
					round /= 100;
					// Bounds snap outward to a multiple of round, which is one hundredth of the
					// smallest power of ten not below the range. Example: 123.4 and 98.7 give
					// range 24.7, power 100, round 1, so the bounds become 124 and 98. Decimal
					// keeps the division and Ceiling exact. Casting a NaN or infinite float to
					// decimal throws OverflowException.
					high = (float)(Math.Ceiling((decimal)high / (decimal)round) * (decimal)round);
					float unroundedLow = low;
					low = (float)(Math.Floor((decimal)low / (decimal)round) * (decimal)round);
					if(unroundedLow >= 0 && low < 0)
					{
						low = 0;
					}
					range = high - low;
					// Equal high and low leave a zero range. The value 10 keeps CalcYPosition from
					// dividing by zero, while High and Low stay as they are.
					if(range <= 0)
					{
						range = 10;
					}
				}

				/// <summary>
				/// 配列を渡すと、その配列の範囲で高低計算を行います。
				/// 開始位置と終了位置を渡して、範囲を指定することもできます。
				/// </summary>
				/// <param name="dt">新たに計算したい配列</param>
				/// <param name="open">開始位置</param>
				/// <param name="close">終了位置</param>
				public void calcRoundByArray(float[] dt, int open, int close)
				{
					if(dt.Length == 0)	return;
					// A negative or out-of-order window returns without touching the grid, which
					// covers windows that would start before the data. close must still be below
					// dt.Length.
					if(open < 0 || close < 0 || open > close || open >= dt.Length) return;
					float tHigh = dt[open];
					float tLow = dt[open];
					for(int index = open; index <= close; index++)
					{
						if(tHigh < dt[index])	tHigh = dt[index];
						if(tLow > dt[index])	tLow = dt[index];
					}
					calcRound(tHigh, tLow);
				}

				/// <summary>
				/// 配列を渡すと、その配列の範囲で高低計算を行います。
				/// 開始位置だけを渡して、配列の最後までの範囲で計算することもできます。
				/// </summary>
				/// <param name="dt">新たに計算したい配列</param>
				/// <param name="open">開始位置</param> 
				public void calcRoundByArray(float[] dt, int open)
				{
					calcRoundByArray(dt, open, dt.Length - 1);
				}

				/// <summary>
				/// 配列を渡すと、配列の全体で高低計算を行います。
				/// </summary>
				/// <param name="dt">新たに計算したい配列</param>
				public void calcRoundByArray(float[] dt)
				{
					calcRoundByArray(dt, 0, dt.Length - 1);
				}

				/// <summary>
				/// このクラスのインスタンスに対して、初期高値、安値、分解能を指定します。
				/// </summary>
				/// <param name="aHigh">高値</param>
				/// <param name="aLow">安値</param>
				/// <param name="aRound">分解能</param> 
				public void setParameters(float aHigh, float aLow, float aRound)
				{
					 // This sets the bounds directly without rounding. range becomes 0 if both
					 // values are equal.
					 initialized = true;
					high = aHigh;
					low = aLow;
					round = aRound;
					range = high - low;
				}
			}

			/// <summary> 文字列で指定された列の名前です。 </summary> 
			public string name;
			/// <summary> グラフの高さです。 </summary> 
			public int height;
			/// <summary> 列の左側に表示される、値を示す帯です。 </summary>
			public Bitmap subColumn;
			/// <summary> 列の右側に表示される、グラフを示す帯です。 </summary>
			public Bitmap mainColumn;
			/// <summary> mainColumn に対してグリッド線を引く準備をする、分解能等を所有するクラスのインスタンスへの参照です。 </summary>
			public Grid grid;

			/// <summary> 安値です。</summary>
			public float lowValue;
			/// <summary> 高値です。</summary>
			public float highValue;
			/// <summary> 幅です。</summary>
			public int width;
			/// <summary> messageFont は、グリッド線のレイヤで描画する文字列に使用するフォントです。</summary>
			public Font messageFont;

			/// <summary> グリッドを作成します。</summary>
			public ChartRow()
			{
				grid = new Grid();
			}

			/// <summary>  グリッドを引き、数値を描画するメソッドです。</summary>
			public void drawGrid()
			{
				Graphics g = Graphics.FromImage(subColumn);
				Graphics g2 = Graphics.FromImage(mainColumn);
				Pen pen = new Pen(Color.White); 
				pen.DashStyle = DashStyle.Dot;
				// This aims for a line about every 50 pixels, and height / 50 is integer division.
				// Example: Range 26, Round 1 and height 300 give 26 / 6 = 4.33, cut to 4 units per
				// line.
				float div = (int) (grid.Range / (height / 50) / grid.Round) * grid.Round;
				// A zero step would never advance value, so the loop runs only for a positive div.
				if(div > 0)
				{
					for(float value = grid.Low; value <= grid.High; value += div)
					{
						int yPos = CalcYPosition(value);
						if(yPos >= 0 && yPos < height)
						{
							g2.DrawLine(pen, 0, yPos, width, yPos);
						}
						int stringYPosition = (int)(yPos - messageFont.SizeInPoints / 2);
						// Labels are clamped so the text stays inside the row's band.
						if(stringYPosition + messageFont.SizeInPoints >= height)
						{
							stringYPosition = (int)(height - messageFont.SizeInPoints - 1);
						}
						if(stringYPosition < 0)
						{
							stringYPosition = 0;
						}
						g.DrawString(
							value.ToString(), 
							messageFont, 
							Brushes.White, 
							0, 
							stringYPosition);
					}
				}
				g.Dispose();
				g2.Dispose();
				pen.Dispose();
			}

			/// <summary>
			/// 高値、安値、分解能などを元に、描画したい数値のY座標上の位置を求めます。
			/// </summary>
			/// <param name="f">Y座標上の位置を求めたい数値</param>
			/// <returns>描画位置</returns> 
			public int CalcYPosition(float f)
			{
				// This leaves a 4-pixel margin top and bottom: with height 300, Low maps to 296
				// and Low + Range maps to 4. Range must be nonzero, and setParameters does not
				// ensure it.
				return height - 
					(int)((f - grid.Low) / grid.Range * (height - 8)) - 4;
			}

		}

		/// <summary> バーの幅です。</summary>
		private int barWidth;
		/// <summary> バー間のスペースです。</summary>
		private int barSpace;
		/// <summary> グラフの各列は、ArrayList に格納されます。</summary>
		private ArrayList chartRows;
		/// <summary> バーの幅です。</summary>		
		public int BarWidth	
		{
			get{return barWidth;}
		}
		/// <summary> バー間のスペースです。</summary>
		public int BarSpace	
		{
			get{return barSpace;}
		}
		/// <summary> 描画するフォントです。</summary>
		public Font messageFont;

		/// <summary> 描画に使用するメインの横幅です。</summary>
		private int mainWidth;
		/// <summary> 描画に使用するサイドの横幅です。</summary>
		private int subWidth;
		/// <summary> 描画するデータ数です。</summary>
		private int displaySpan;

		/// <summary> メインの横幅です。チャートは、createRow で必ず初期化されます。</summary>
		public int MainWidth
		{
			get {return mainWidth;}
		}
		/// <summary> サブの横幅です。チャートのサイド列の横幅です。</summary>
		public int SubWidth
		{
			get {return subWidth;}
		}
		/// <summary> 表示するデータ数を返します。</summary>
		public int DisplaySpan
		{
			get {return displaySpan;}
		}
		/// <summary> 与えられた名前の ChartRow を返します。無ければ作成します。</summary>
		/// <param name="aName">チャートの名前です。</param>
		/// <param name="aHeight">チャートの高さです。</param>
		/// <returns>チャートのインスタンスを返します。</returns>
		public ChartRow createRow(string aName, int aHeight)
		{
			// An existing row is returned as is, and the height argument is then ignored.
			ChartRow tmpRow = GetBitmapByName(aName);
			if(tmpRow != null)
			{
				return tmpRow;
			}

			tmpRow = new ChartRow();
			tmpRow.name = aName;
			tmpRow.height = aHeight;
			tmpRow.subColumn = new Bitmap(SubWidth, aHeight);
			tmpRow.mainColumn = new Bitmap(MainWidth, aHeight);
			tmpRow.highValue = 100.0f;
			tmpRow.lowValue = 0.0f;
			tmpRow.width = MainWidth;
			tmpRow.messageFont = messageFont;

			Pen pen = new Pen(Color.White); 
			pen.DashStyle = DashStyle.Dot;

			Graphics g = Graphics.FromImage(tmpRow.mainColumn);
			g.FillRectangle(
				Brushes.Black,
				0,
				0,
				MainWidth,
				aHeight);

			Graphics g2 = Graphics.FromImage(tmpRow.subColumn);
			g2.FillRectangle(
				Brushes.Black,
				0,
				0,
				MainWidth,
				aHeight);

			for(int x = 0; x <= displaySpan; x+= 10)
			{
				// Dotted separators go every 10 data points, in the middle of the gap before that
				// bar.
				int xPos = -BarSpace / 2 + (BarWidth + BarSpace) * x;
				g.DrawLine(pen, xPos, 0, xPos, aHeight);
			}
			g.Dispose();
			g2.Dispose();
			pen.Dispose();

			chartRows.Add(tmpRow);
			return tmpRow;
		}

		/// <summary> 指定された横幅、高さで ChartCanvas オブジェクトを構築します。</summary>
		/// <param name="aMainWidth">メインの横幅です。</param>
		/// <param name="aSubWidth">サイドの横幅です。</param>
		/// <param name="aDataCount">表示するデータ数です。</param>
		/// <param name="aMessageFont">表示に使用するフォントです。</param>
		public ChartCanvas(int aMainWidth, int aSubWidth, int aDataCount, Font aMessageFont)
		{
			messageFont = aMessageFont;
			displaySpan = aDataCount;
			chartRows = new ArrayList();
			mainWidth = aMainWidth;
			subWidth = aSubWidth;
			// Integer division comes first, then the halving. For example, 500 wide over 60 points
			// gives 500 / 60 = 8, so 4, which is made odd below to 5. A DisplaySpan of zero throws
			// DivideByZeroException here.
			barWidth = (int)(MainWidth / DisplaySpan * 0.5);	// 表示の半分はスペースにしてみる
			if(barWidth < 3)
			{
				barWidth = 3;
			}
			// Bars are kept odd so that BarWidth / 2 lands on the centre pixel that candles and
			// lines are drawn through.
			if(barWidth % 2 == 0)
			{
				barWidth ++;
			}
			barSpace = (MainWidth - barWidth * DisplaySpan) / DisplaySpan;
			if(barSpace < 1)
			{
				barSpace = 1;
			}
			// The width is recomputed to fit whole bars: 500 over 60 gives (5 + 3) * 60 = 480. It
			// can also grow: 200 over 100 forces 3 and 1, giving 400.
			mainWidth = (barWidth + barSpace) * displaySpan;
			// MainChart must exist before any decorator runs, because decorators fetch it by name
			// without creating it.
			createRow("MainChart", 300);
		}

		/// <summary> 名前指定で ChartRow を取得するメソッドです。</summary>
		/// <param name="name">探したい ChartRow の名前を指定します。</param>
		/// <returns>ChartRow のインスタンスを返します。</returns>
		public ChartRow GetBitmapByName(string name)
		{
			foreach(ChartRow row in chartRows)
			{
				if(row.name == name)
				{
					return row;
				}
			}
			return null;
		}

		/// <summary> インデックス指定で ChartRow を取得するメソッドです。</summary>
		/// <param name="id">探したい ChartRow の ID を指定します。</param>
		/// <returns>ChartRow のインスタンスを返します。</returns>
		public ChartRow GetBitmapByID(int id)
		{
			if(id < 0 || id >= chartRows.Count)
			{
				return null;
			}
			else
			{
				return (ChartRow)chartRows[id];
			}
		}
		/// <summary> ChartCanvas に作成されている列の数を返します。</summary>
		/// <returns>列の数を返します。</returns>
		public int GetNbBitmap()
		{
			return chartRows.Count;
		}
	}
}
