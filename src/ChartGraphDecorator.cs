using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace StockSearch
{
	/// <summary>
	/// ChartGraphDecorator は、グラフを構築するコンポーネントへのデコレータを
	/// 作成するときのために足場を提供するクラスです。
	/// </summary>
	public class ChartGraphDecorator : ChartGraphComponent
	{
		/// <summary>
		/// Every override forwards to this component first, so inner components calculate and draw
		/// before outer ones.
		/// </summary>
		private ChartGraphComponent component;

		/// <summary> デコレータを装飾したコンポーネント、または、デコレータを参照し、
		/// このインスタンスで使用できるようにします。</summary>
		/// <param name="aComponent">デコレータです。</param>
		public ChartGraphDecorator(ChartGraphComponent aComponent)
		{
			component = aComponent;
		}

		/// <summary> デコレータが参照するコンポーネントに移譲する、RawStockData を提供します。 </summary>
		public override StockItems RawStockData()
		{
			return component.RawStockData();
		}

		/// <summary> 株価のデータを設定するメソッドです。 </summary>
		/// <param name="data">株価データ</param>
		public override void setRawData(StockItems data)
		{
			component.setRawData(data);
		}
		/// <summary> ChartGraphDecorator は、直接的な setParam には移譲しません。 </summary>
		public override void setParam(string name, string val)
		{
		}

		/// <summary> デコレータが参照するコンポーネントの計算に移譲します。</summary>
		public override void calc()
		{
			component.calc();
		}

		/// <summary> デコレータが参照するコンポーネントのスクリーニング機能に移譲します。</summary>
		public override bool screening()
		{
			return component.screening();
		}

		/// <summary> デコレータが参照するコンポーネントの predraw メソッドに移譲します。</summary>
		/// <param name="canvas">ChartCanvas</param>
		public override void predraw(ChartCanvas canvas)
		{
			component.predraw(canvas);
		}
		/// <summary> デコレータが参照するコンポーネントの draw メソッドに移譲します。</summary>
		/// <param name="canvas">ChartCanvas</param>
		public override void draw(ChartCanvas canvas)
		{
			component.draw(canvas);
		}

		/// <summary> 表示範囲の数値を、各バーの位置を結ぶ線として列に描画します。</summary>
		/// <param name="canvas">ChartCanvas</param>
		/// <param name="row">描画する列です。</param>
		/// <param name="data">描画する数値です。末尾が最新の日付です。</param>
		/// <param name="color">線の色です。</param>
		protected void drawLine(ChartCanvas canvas, ChartCanvas.ChartRow row, float[] data, Color color)
		{
			// Only the last DisplaySpan values are plotted, so data.Length must be at least
			// DisplaySpan. Each point sits at a bar centre, matching the candle x positions.
			Graphics g = Graphics.FromImage(row.mainColumn);
			Point[] points = new Point[canvas.DisplaySpan];
			for(int index = 0; index < canvas.DisplaySpan; index ++)
			{
				points[index] = new Point(
					canvas.BarWidth / 2 + (canvas.BarWidth + canvas.BarSpace) * index,
					row.CalcYPosition(data[data.Length - canvas.DisplaySpan + index]));
			}
			Pen pen = new Pen(color);
			g.DrawLines(pen, points);
			pen.Dispose();
			g.Dispose();
		}
	}
	/// <summary>
	/// ChartGraphFloat1 は、高低計算までは基本クラスに任せ、
	/// calcData が float[] になるチャートの基本クラスです。
	/// </summary>
	public abstract class ChartGraphFloat1 : ChartGraphDecorator
	{
		/// <summary> サブクラスでの計算結果を一時的に保持する場所です。呼び出されるサブクラスで値を返します。</summary>
		protected float[] calcData;

		/// <summary> ChartGraphFloat1 (float[] 系) のコンストラクタのみです。 </summary>
		/// <param name="aComponent">デコレートするコンポーネントです。</param>
		public ChartGraphFloat1(ChartGraphComponent aComponent) : base(aComponent)
		{
		}

		/*	ChartGraphFloat1.predraw は base.predraw を呼び出した後、
		 * 表示範囲の calcData で MainChart のグリッドの高低を計算します。 */
		public override void predraw(ChartCanvas canvas)
		{
			base.predraw(canvas);
			ChartCanvas.ChartRow row = canvas.GetBitmapByName("MainChart");
			// This widens the shared MainChart grid with the visible window of this series. When
			// there are fewer than span + DisplaySpan items, the leading zeros from calc fall
			// inside the window and pull the low to 0.
			row.grid.calcRoundByArray(
				calcData, 
				calcData.Length - canvas.DisplaySpan);
		}

		/*	ChartGraphFloat1.draw は base.draw を呼び出した後、
		 * 表示範囲の calcData を MainChart に線で描画します。 */
		public override void draw(ChartCanvas canvas)
		{
			base.draw(canvas);
			drawLine(canvas, canvas.GetBitmapByName("MainChart"), calcData, Color.Yellow);
		}
	}
	/// <summary>
	/// ChartGraphFloat2 は、高低計算までは基本クラスに任せ、
	/// calcData が float[][] になるチャートの基本クラスです。
	/// </summary>
	public abstract class ChartGraphFloat2 : ChartGraphDecorator
	{
		/// <summary> サブクラスでの計算結果を一時的に保持する場所です。呼び出されるサブクラスで値を返します。</summary>
		protected float[][] calcData;
		public ChartGraphFloat2(ChartGraphComponent aComponent) : base(aComponent)
		{
		}

		/*	ChartGraphFloat2.predraw は base.predraw を呼び出した後、
		 * 表示範囲の calcData[0] と calcData[1] で MainChart のグリッドの高低を計算します。 */
		public override void predraw(ChartCanvas canvas)
		{
			base.predraw(canvas);
			ChartCanvas.ChartRow row = canvas.GetBitmapByName("MainChart");
			// calcData.Length here is the item count, because calc allocates one slot per item.
			// Only [0] and [1] are filled.
			row.grid.calcRoundByArray(
				calcData[0], 
				calcData.Length - canvas.DisplaySpan);
			// The second call widens the same grid, so both bands fit.
			row.grid.calcRoundByArray(
				calcData[1], 
				calcData.Length - canvas.DisplaySpan);
		}

		/*	ChartGraphFloat2.draw は base.draw を呼び出した後、
		 * 表示範囲の calcData[0] と calcData[1] を MainChart に線で描画します。 */
		public override void draw(ChartCanvas canvas)
		{
			base.draw(canvas);
			ChartCanvas.ChartRow row = canvas.GetBitmapByName("MainChart");
			drawLine(canvas, row, calcData[0], Color.Magenta);
			drawLine(canvas, row, calcData[1], Color.Magenta);
		}
	}

	/// <summary>
	/// ChartGraphAverage は、X日間の平均株価を求める計算コンポーネントのクラスです。
	/// </summary>
	public class ChartGraphAverage : ChartGraphFloat1
	{
		/// <summary> 
		/// スパンを指定します。初期値は20です。
		/// </summary>
		private int aspan;

		/// <summary>
		/// Average（平均）を求める ChartGraphAverage のデコレータのコンストラクタです。
		/// </summary>
		/// <param name="aComponent">株価のデータを元に移動平均を求める対象です。</param>
		public ChartGraphAverage(ChartGraphComponent aComponent) : base(aComponent)
		{
			aspan = 20;
		}

		/// <summary>
		///  株価データを別途 setRawData メソッドで与え、スパンを setParam され、
		/// calc メソッドで計算を行います。
		/// </summary>
		/// <param name="name">パラメータ名。span を指定します。</param>
		/// <param name="val">パラメータの値です。</param>
		public override void setParam(string name, string val)
		{
			if(name == "span")
			{
				// Convert.ToInt32 throws FormatException for non-numeric text. The span must be at
				// least 1 for the window in calc.
				aspan = Convert.ToInt32(val);
			}
		}
		/* ChartGraphAverage.calc は、基本のクラスの calc を呼び出すことにより、
		 * データの更新を行った後で、計算を開始します。
		 * 株価のデータと ArrayList の dataList を定義します。
		 * 株価データのリストからは平均を計算したデータが返されます。
		 */ 
		public override void calc()
		{
			base.calc();
			StockItems itmList = RawStockData();
			ArrayList dataList = new ArrayList();
			ArrayList midList = new ArrayList();
			int index;
			// The first aspan - 1 entries are 0 so indices stay aligned with itmList. Example:
			// span 3 with closes 10, 11, 12, 13 gives 0, 0, 11, 12.
			for(index = 0; index < aspan - 1; index ++)
			{
				midList.Add(0.0f);
			}
			for(index = aspan - 1; index < itmList.Count; index ++)
			{
				float sum = 0;
				int index2;
				for(index2 = index - (aspan - 1); index2 <= index; index2 ++)
				{
					sum += itmList[index2].Close;
				}
				
				midList.Add(sum / aspan);
			}
			// 表示データの作成
			for(int index3 = 0;
				index3 < itmList.Count;
				index3 ++)
			{
				// This trims midList to itmList.Count. With fewer items than aspan - 1, the result
				// is all zeros.
				dataList.Add(midList[index3]);
			}
			calcData = (float[])dataList.ToArray(typeof(float));
		}

		// ChartGraphAverage.predraw は 基本クラス
		// float1 の predraw を呼び出すだけです。
		public override void predraw(ChartCanvas canvas)
		{
			base.predraw(canvas);
		}

		// ChartGraphAverage.draw は、基本クラスの draw を呼び出します。
		public override void draw(ChartCanvas canvas)
		{
			base.draw(canvas);
		}		
	}

	/// <summary>
	/// ボリンジャーバンドを作るChartGraphのデコレータです。
	/// </summary>
	public class ChartGraphBolinger : ChartGraphFloat2
	{
		/// <summary> 平均を算出するスパンです。初期値は、20です。</summary>
		private int bspan;
		/// <summary> σの倍率です。初期値は2です。</summary>
		private double factor;

		/// <summary> コンストラクタ ChartGraphBolinger です。</summary>
		/// <param name="aComponent">如何なる ChartGraphComponent でも受け付けます。</param>
		public ChartGraphBolinger(ChartGraphComponent aComponent) : base(aComponent)
		{
			bspan = 20;
			factor = 2;
		}

		/// <summary> パラメータを設定します。 </summary>
		/// <param name="name">パラメータ名。span, factor のいずれかを指定します。</param>
		/// <param name="val">パラメータの値を指定します。</param>
		public override void setParam(string name, string val)
		{
			if(name == "span")
			{
				bspan = Convert.ToInt32(val);
			}
			else if(name == "factor")
			{
				factor = Convert.ToDouble(val);
			}
		}

		/*	ChartGraphBolinger.calc は、span を元にボリンジャーバンドを計算します	*/ 
		public override void calc()
		{
			base.calc();
			// AVERAGEをやる	
			StockItems itmList = RawStockData();
			ArrayList dataList = new ArrayList();
			ArrayList fdataList = new ArrayList();
			ArrayList midList = new ArrayList();
			for(int index = 0; index < bspan - 1; index ++)
			{
				midList.Add(0.0f);
			}
			for(int index = bspan - 1; index < itmList.Count; index ++)
			{
				float sum = 0;
				for(int index2 = index - (bspan - 1); index2 <= index; index2 ++)
				{
					sum += itmList[index2].Close;
				}
				
				midList.Add(sum / bspan);
			}
			ArrayList sdList = new ArrayList();
			for(int index2 = 0; index2 < bspan - 1; index2 ++)
			{
				sdList.Add(0.0f);
			}
			for(int index2 = bspan - 1; index2 < itmList.Count; index2 ++)
			{
				// 分散のみ計算
				double squareSum = 0;
				// This is the population standard deviation as sqrt(n * sum of squares - sum
				// squared) / n, summed in double. Example: closes 10, 12 and 14 with n 3 give
				// sqrt(3 * 440 - 36 * 36) / 3 = sqrt(24) / 3, about 1.63.
				double closeSum = 0;
				for(int index3 = index2 - (bspan - 1); index3 <= index2; index3 ++)
				{
					squareSum += (double)itmList[index3].Close * itmList[index3].Close;
					closeSum += itmList[index3].Close;
				}
				// 分散計算終了　標準偏差
				float dsd 
					= (float)System.Math.Sqrt((bspan * squareSum - closeSum * closeSum)) 
					/ bspan;
				sdList.Add(dsd);
			}
			for(int index3 = 0; index3 < itmList.Count; index3 ++)
			{
				// The leading entries have mean and deviation 0, so both bands are 0 there.
				dataList.Add((float)((float)midList[index3] + factor * (float)sdList[index3]));
				fdataList.Add((float)((float)midList[index3] - factor * (float)sdList[index3]));
			}
			// One slot per item keeps calcData.Length equal to the item count, which
			// ChartGraphFloat2.predraw uses as the window start. With fewer than two items, the
			// second assignment is out of bounds.
			calcData = new float[itmList.Count][];
			calcData[0] = (float[])dataList.ToArray(typeof(float));
			calcData[1] = (float[])fdataList.ToArray(typeof(float));
		}

		/* ChartGraphBolinger.predraw は 基本クラス
		 * ChartGraphFloat2 の predraw を呼び出すだけです。*/
		public override void predraw(ChartCanvas canvas)
		{
			base.predraw(canvas);
		}

		/* ChartGraphBolinger.draw は、基本クラスの draw を呼び出します。*/
		public override void draw(ChartCanvas canvas)
		{
			base.draw(canvas);
		}
	}

	/// <summary>
	/// ボリンジャーバンド,％Bを作るChartGraphのデコレータです。
	/// </summary>
	public class ChartGraphBolingerP : ChartGraphDecorator
	{
		/// <summary> 平均を算出するスパンです。初期値は、20です。</summary>
		private int bspan;
		/// <summary> σの倍率です。初期値は2です。</summary>
		private double factor;
		/// <summary> 計算結果を保持する場所です。[0] 上限, [1] 下限, [2] 幅の比率です。</summary>
		protected float[][] calcData;

		/// <summary> ChartGraphBolingerP のコンストラクタです。
		/// ChartGraphComponent を受け付けるデコレータをつくります。 </summary>
		/// <param name="aComponent">デコレートするコンポーネントです。</param>
		public ChartGraphBolingerP(ChartGraphComponent aComponent) : base(aComponent)
		{
			bspan = 20;
			factor = 2.0;
		}

		/*	ChartGraphBolingerP.setParam は、ChartGraphBolinger.setParam と同じですが、
		 *	このクラスは、ボリンジャーバンドを求める関数を再度定義しています。
		 * 	本来であれば、ボリンジャーバンドで setParam したパラメータを取得して
		 * 	再度ボリンジャーバンドを求めるべきです。
		 * 	しかし、既にあるデータから見た目だけ同じものをつくることによって、
		 * 	いくつもの代替的な表示を試すことができるように先に作りました。	*/
		/// <summary> パラメータを設定します。 </summary>
		/// <param name="name">パラメータ名。span, factor のいずれかを指定します。</param>
		/// <param name="val">パラメータの値を指定します。</param>
		public override void setParam(string name, string val)
		{
			if(name == "span")
			{
				bspan = Convert.ToInt32(val);
			}
			else if(name == "factor")
			{
				factor = Convert.ToDouble(val);
			}
		}

		/*	ChartGraphBolingerP.calc は、span を元にボリンジャーバンド計算します	*/ 
		public override void calc()
		{
			base.calc();
			StockItems itmList = RawStockData();
			ArrayList dataList = new ArrayList();
			ArrayList fdataList = new ArrayList();
			ArrayList widthPercentList = new ArrayList();
			ArrayList midList = new ArrayList();
			for(int index = 0; index < bspan - 1; index ++)
			{
				midList.Add(0.0f);
			}
			for(int index = bspan - 1; index < itmList.Count; index ++)
			{
				float sum = 0;
				for(int index2 = index - (bspan - 1); index2 <= index; index2 ++)
				{
					sum += itmList[index2].Close;
				}
				
				midList.Add(sum / bspan);
			}
			ArrayList sdList = new ArrayList();
			for(int index2 = 0; index2 < bspan - 1; index2 ++)
			{
				sdList.Add(0.0f);
			}
			for(int index2 = bspan - 1; index2 < itmList.Count; index2 ++)
			{
				// 分散のみ計算
				double squareSum = 0;
				double closeSum = 0;
				for(int index3 = index2 - (bspan - 1); index3 <= index2; index3 ++)
				{
					squareSum += (double)itmList[index3].Close * itmList[index3].Close;
					closeSum += itmList[index3].Close;
				}
				// 分散計算終了　標準偏差
				float dsd
					= (float)System.Math.Sqrt((bspan * squareSum - closeSum * closeSum)) / bspan;
				sdList.Add(dsd);

			}
			for(int index3 = 0; index3 < itmList.Count; index3 ++)
			{
				float upperB
					= (float)midList[index3] + (float)factor * (float)sdList[index3];
				float lowerB
					= (float)midList[index3] - (float)factor * (float)sdList[index3];
				dataList.Add(upperB);
				fdataList.Add(lowerB);
				float widthPercent = 0.0f;
				if(itmList[index3].Close != 0)
				{
					// This is the band width as a percent of the close. Mid 100, deviation 2.5 and
					// factor 2 give 105 and 95, so 10. A zero close leaves 0.
					widthPercent = ((upperB - lowerB) * 100.0f / itmList[index3].Close);
				}
				widthPercentList.Add(widthPercent);
			}

			// calcData.Length is the item count and sets the window start in predraw. At least
			// three items are needed for these assignments.
			calcData = new float[itmList.Count][];
			calcData[0] = (float[])dataList.ToArray(typeof(float));
			calcData[1] = (float[])fdataList.ToArray(typeof(float));
			calcData[2] = (float[])widthPercentList.ToArray(typeof(float));
		}

		/*	ChartGraphBolingerP.predraw は、base.predraw を呼び出した後、描画に必要な
		 * 	チャート（縦軸）の高低を計算して求めます。 */
		public override void predraw(ChartCanvas canvas)
		{
			base.predraw(canvas);
			ChartCanvas.ChartRow row
				= canvas.createRow("BolingerP", 150);
			row.grid.calcRoundByArray(
				calcData[2], 
				calcData.Length - canvas.DisplaySpan);
		}

		/*	ChartGraphBolingerP.draw は、base.draw を呼び出した後、
		 * 	BolingerP の列にグリッドと幅の比率 calcData[2] の線を描画します。 */
		public override void draw(ChartCanvas canvas)
		{
			base.draw(canvas);
			ChartCanvas.ChartRow row = canvas.GetBitmapByName("BolingerP");
			// The grid comes before the line so the line stays on top.
			row.drawGrid();
			drawLine(canvas, row, calcData[2], Color.Orange);
		}
	}

	/// <summary>
	/// ローソク足を作る ChartGraph のデコレータです。
	/// </summary>
	public class ChartGraphCandle : ChartGraphDecorator
	{
		/// <summary> ChartGraphCandle のコンストラクタです。</summary>
		/// <param name="aComponent">表示するローソク足の株価データを持つ ChartGraphComponent です</param>
		public ChartGraphCandle(ChartGraphComponent aComponent) : base(aComponent)
		{
		}

		/// <summary> 該当せず</summary>
		public override void calc()
		{
			base.calc();
		}

		/// <summary> ChartGraphCandle.predraw は、基本クラスを呼び出した上で、
		/// チャートの高低を求めています。おおよそローソク足のための描画
		/// の準備をします。
		/// グリッドを描画するための高低について求めています。　</summary>
		public override void predraw(ChartCanvas canvas)
		{
			base.predraw(canvas);
			StockItems s = RawStockData();
			ChartCanvas.ChartRow row 
				= canvas.GetBitmapByName("MainChart");
			// This scans High and Low of the last DisplaySpan items, so s.Count must be at least
			// DisplaySpan.
			float high = 
				s[s.Count - canvas.DisplaySpan].High;
			float low = 
				s[s.Count - canvas.DisplaySpan].Low;
			for(int index = 0; 
				index < canvas.DisplaySpan; 
				index ++)
			{
				if(high < s[s.Count - canvas.DisplaySpan + index].High)
				{
					high 
						= s[s.Count - canvas.DisplaySpan + index].High;
				}
				if(low > s[s.Count - canvas.DisplaySpan + index].Low)
				{
					low 
						= s[s.Count - canvas.DisplaySpan + index].Low;
				}
			}
			// calcRound merges with whatever the inner components already put on the MainChart
			// grid.
			row.grid.calcRound(high, low);	
		}

		/// <summary> ローソク足を描画するメソッドです。データに基づいて
		/// ローソク足を作り、グリッドを描画します。
		/// </summary>
		/// <param name="canvas">ベースを表す ChartCanvas オブジェクトです。</param>
		public override void draw(ChartCanvas canvas)
		{
			base.draw(canvas);
			StockItems s = RawStockData();
			ChartCanvas.ChartRow row = canvas.GetBitmapByName("MainChart");
			Graphics g2 = Graphics.FromImage(row.mainColumn);
			Pen p3 = new Pen(Color.White);

			// The grid comes first so the candles are drawn over its lines.
			row.drawGrid();

			// This starts at the centre of the first bar. Because BarWidth is odd, the body spans
			// BarWidth / 2 on either side.
			int barXpos = canvas.BarWidth / 2;
			for(int index = 0; index < canvas.DisplaySpan; index ++)
			{
				StockItem item = 
					s[s.Count - canvas.DisplaySpan + index];
				int openYpos = 
					row.CalcYPosition(item.Open);
				int closeYpos = 
					row.CalcYPosition(item.Close);
				int highYpos = 
					row.CalcYPosition(item.High);
				int lowYpos = 
					row.CalcYPosition(item.Low);
				// Y grows downward, so a larger Y means a lower price.
				if(lowYpos > openYpos)
				{
					g2.DrawLine(
						p3,
						barXpos,
						lowYpos,
						barXpos,
						openYpos);
				}
				if(closeYpos > highYpos)
				{
					g2.DrawLine(
						p3,
						barXpos,
						closeYpos,
						barXpos,
						highYpos);
				}
				// Close above open gives an outlined body, close below open gives a filled body,
				// and equal values give a one-pixel bar.
				if(openYpos > closeYpos)
				{
					g2.DrawRectangle(
						p3,
						barXpos - canvas.BarWidth / 2,
						closeYpos,
						canvas.BarWidth,
						openYpos - closeYpos);
				}
				else if(closeYpos > openYpos)
				{
					g2.FillRectangle(
						Brushes.SkyBlue,
						barXpos - canvas.BarWidth / 2,
						openYpos,
						canvas.BarWidth,
						closeYpos - openYpos);
				}
				else
				{
					g2.FillRectangle(
						Brushes.SkyBlue,
						barXpos - canvas.BarWidth / 2,
						openYpos,
						canvas.BarWidth,
						1);
				}
				barXpos += canvas.BarWidth + canvas.BarSpace;
			}
			g2.Dispose();
			p3.Dispose();
		}
	}

	/// <summary>
	/// ChartGraphDayString は、チャート上に、日付 dateString を表示します。
	/// </summary>
	public class ChartGraphDayString : ChartGraphDecorator
	{
		/// <summary> コンストラクタ ChartGraphDayString です。</summary>
		/// <param name="aComponent">デコレートするコンポーネントを示す ChartGraphComponent です。</param>
		public ChartGraphDayString(ChartGraphComponent aComponent) : base(aComponent){}
		/// <summary> 該当せず</summary>
		public override void calc() {base.calc();}

		/// <summary>
		/// ChartGraphDayString.predraw は、base.predraw を呼び出した後、列を作成します
		/// </summary>
		/// <param name="canvas">描画に必要なキャンバスを渡します。</param>
		public override void predraw(ChartCanvas canvas)
		{
			base.predraw(canvas);
			// The creation order of rows sets their index for GetBitmapByID. draw later fetches
			// this row by name.
			canvas.createRow("DayString", 20);
		}
		/// <summary> ChartGraphDayString.draw　は、与えられたキャンバスに対して日付を描画します。 </summary>
		/// <param name="canvas">描画に必要なキャンバスを渡します。</param>
		public override void draw(ChartCanvas canvas)
		{
			base.draw(canvas);
			StockItems itmList = RawStockData();
			ChartCanvas.ChartRow row2 = canvas.GetBitmapByName("DayString");
			Graphics g2 = Graphics.FromImage(row2.mainColumn);
			row2.drawGrid();
			// Labels every 10 points line up with the separators that createRow draws every 10
			// points.
			for(int index = 0; 
				index < canvas.DisplaySpan; 
				index += 10)
			{
				int barXpos
					= canvas.BarWidth / 2 + (canvas.BarWidth + canvas.BarSpace) * index;
				StockItem s = itmList[
					itmList.Count - canvas.DisplaySpan + index];
				g2.DrawString(
					s.Stock_date.ToString("MM/dd"),
					canvas.messageFont,
					Brushes.White,
					barXpos,
					0.0f);
			}
			g2.Dispose();
			
			
		}
	}

	/// <summary>
	/// ChartGraphRSI は、RSI を求める ChartGraph のデコレータです。
	/// </summary>
	public class ChartGraphRSI : ChartGraphDecorator
	{
		/// <summary> 
		/// スパンを指定します。初期値は14です。
		/// </summary>
		private int rspan;
		/// <summary> サブクラスでの計算結果を一時的に保持する場所です。呼び出されるサブクラスで値を返します。</summary>
		protected float[] calcData;

		/// <summary>
		/// RSI を求める ChartGraphRSI のデコレータのコンストラクタです。
		/// </summary>
		/// <param name="aComponent">株価のデータを元に RSI を求める対象です。</param>
		public ChartGraphRSI(ChartGraphComponent aComponent) : base(aComponent)
		{
			rspan = 14;
		}

		/// <summary>
		///  株価データを別途 setRawData メソッドで与え、スパンを setParam され、
		/// calc メソッドで計算を行います。
		/// </summary>
		/// <param name="name">パラメータ名。span を指定します。</param>
		/// <param name="val">パラメータの値です。</param>
		public override void setParam(string name, string val)
		{
			if(name == "span")
			{
				rspan = Convert.ToInt32(val);
			}
		}
		/* ChartGraphRSI.calc は、基本のクラスの calc を呼び出すことにより、
		 * データの更新を行った後で、rspan 日の RSI を計算します。
		 * 先頭の rspan 個の値は 0 として保持します。
		 */ 
		public override void calc()
		{
			base.calc();
			StockItems itmList = RawStockData();
			ArrayList dataList = new ArrayList();

			// The first rspan entries are 0 to keep indices aligned with itmList. With fewer items
			// than rspan, the list ends up longer than itmList.
			for(int index = 0; index < rspan; index ++)
			{
				dataList.Add(0.0f);
			}

			float aveU = 0;
			float aveD = 0;
			for(int index = 1; index < rspan && index < itmList.Count; index ++)
			{
				float change = itmList[index].Close - itmList[index - 1].Close;
				// A zero change goes to aveD but adds nothing.
				if(change > 0)
				{
					aveU += change;
				}
				else
				{
					aveD += change * -1;
				}
			}
			// The seed averages rspan - 1 changes, so rspan must be at least 2.
			aveU /= rspan - 1;
			aveD /= rspan - 1;

			for(int index = rspan; index < itmList.Count; index ++)
			{
				float change = itmList[index].Close - itmList[index - 1].Close;
				// Each step computes average = (average * (rspan - 1) + change) / rspan. Example:
				// rspan 3 with closes 10, 11, 10, 12 seeds both averages at 0.5. The change +2
				// then gives 1 and 0.333, so RSI is 75.
				aveU *= rspan - 1;
				aveD *= rspan - 1;
				if(change > 0)
				{
					aveU += change;
				}
				else
				{
					aveD += change * -1;
				}
				aveU /= rspan;
				aveD /= rspan;
				dataList.Add(aveU / (aveU + aveD) * 100);
			}

			calcData = (float[])dataList.ToArray(typeof(float));
		}

		// ChartGraphRSI.predraw は、基本クラスの predraw を呼び出した後で、
		// RSI の列を作成し、0 から 100 のグリッドを設定します。
		public override void predraw(ChartCanvas canvas)
		{
			base.predraw(canvas);
			ChartCanvas.ChartRow row = canvas.createRow("RSI", 150);
			// This is a fixed 0 to 100 scale, reset on every predraw, so this grid never widens
			// like the others. With height 150, drawGrid draws a line every 20.
			row.grid.setParameters(
				100.0f, 
				0.0f, 
				20.0f);
		}

		// ChartGraphRSI.draw は、基本クラスの draw を呼び出した後で、
		// RSI の列にグリッドと calcData の線を描画します。
		public override void draw(ChartCanvas canvas)
		{
			base.draw(canvas);
			ChartCanvas.ChartRow row = canvas.GetBitmapByName("RSI");
			row.drawGrid();
			// calcData must hold at least DisplaySpan values for drawLine.
			drawLine(canvas, row, calcData, Color.Lime);
		}
	}
}
