namespace StockSearch
{
	/// <summary>
	/// ChartGraphComponent は、グラフを構築するコンポーネントの基本クラスです。
	/// 
	/// コンポーネントであり、グラフの計算と描画をすすめます。
	/// </summary>
	public abstract class ChartGraphComponent
	{
		/// <summary>
		/// 元の株価データを返します。
		/// </summary>
		public abstract StockItems RawStockData();

		/// <summary>
		/// 株価データを設定します。
		/// </summary>
		/// <param name="data">株価データ</param>
		public abstract void setRawData(StockItems data);

		/// <summary>
		/// 各ステージへの入力となるパラメータを注入します。
		/// ローソクチャートは、このメソッドを利用しない。
		/// </summary>
		/// <param name="name">パラメータ名</param>
		/// <param name="val">パラメータ値</param>
		public abstract void setParam(string name, string val);

		/// <summary>
		/// 株価リストの計算をします。
		/// </summary>
		public abstract void calc();
		/// <summary>
		/// グラフ対象の株価についてスクリーニングします。
		/// </summary>
		/// <returns>スクリーニングに適合したら true を返す。</returns>
		public abstract bool screening();

		/// <summary>
		/// 描画の前に、列の作成やグリッドの高低の計算など、必要な処理を行います。
		/// </summary>
		/// <param name="canvas">ChartCanvas</param>
		public abstract void predraw(ChartCanvas canvas);

		/// <summary>
		/// グラフを描画します
		/// </summary>
		/// <param name="canvas">ChartCanvas</param>
		public abstract void draw(ChartCanvas canvas);
	}

	/// <summary>
	/// ChartGraphBasic は、デコレータの連鎖の末端となり、
	/// 株価データを保持する基本のコンポーネントです。
	/// </summary>
	public class ChartGraphBasic : ChartGraphComponent
	{
		/// <summary> 
		/// 元の株価データです。 
		/// </summary>
		public StockItems rawStockData;

		/// <summary> 元の株価データを返します </summary>
		public override StockItems RawStockData()
		{
			return rawStockData;
		}

		/// <summary> コンストラクタ のみ。</summary>
		public ChartGraphBasic()
		{
		}

		/// <summary> rawStockData のセッター </summary>
		public override void setRawData(StockItems data)
		{
			// Decorators forward setRawData down the chain, so the data is stored only here and is
			// read back through RawStockData.
			rawStockData = data;
		}
		/// <summary> ChartGraphBasic では、このメソッドは未使用です。 </summary>
		public override void setParam(string name, string val)
		{
		}

		/// <summary> ChartGraphBasic では、このメソッドは未使用です。 </summary>
		public override void calc()
		{
		}
		
		/// <summary> ChartGraphBasic では、スクリーニングの条件に常に合致しているとして true のみ返します。</summary>
		public override bool screening()
		{
			// As the innermost component, this true is what every decorator's delegated screening
			// starts from.
			return true;
		}

		/// <summary>
		/// Nothing is created or drawn here. The decorators wrapped around this component add every
		/// row except MainChart.
		/// </summary>
		public override void predraw(ChartCanvas canvas)
		{
		}
		public override void draw(ChartCanvas canvas)
		{
		}
	}
}
