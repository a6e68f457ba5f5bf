using System;
using System.Drawing;
using StockSearch;
using Xunit;

public class ChartTests
{
	// Each day opens at the previous close; high and low lie one above and below the body.
	static StockItems Prices(Func<int, float> close, int days = 30)
	{
		StockItems items = new StockItems();
		for (int i = 0; i < days; i++)
		{
			float open = close(Math.Max(i - 1, 0)), c = close(i);
			items.Add(new StockItem { Stock_date = new DateTime(2026, 1, 1).AddDays(i), Open = open, Close = c,
				High = Math.Max(open, c) + 1, Low = Math.Min(open, c) - 1 });
		}
		return items;
	}

	// Runs the chain as a caller does, on 10 displayed days.
	static ChartCanvas Draw(ChartGraphComponent chart, StockItems items)
	{
		chart.setRawData(items);
		chart.calc();
		ChartCanvas canvas = new ChartCanvas(100, 40, 10, new Font(FontFamily.GenericSansSerif, 8));
		chart.predraw(canvas);
		chart.draw(canvas);
		return canvas;
	}

	static int BarX(ChartCanvas canvas, int bar) => canvas.BarWidth / 2 + (canvas.BarWidth + canvas.BarSpace) * bar;

	static void AssertPixel(Color expected, ChartCanvas canvas, string rowName, int bar, float value)
	{
		ChartCanvas.ChartRow row = canvas.GetBitmapByName(rowName);
		Assert.Equal(expected.ToArgb(), row.mainColumn.GetPixel(BarX(canvas, bar), row.CalcYPosition(value)).ToArgb());
	}

	static float Alternate(int i) => i % 2 == 0 ? 10 : 20;

	static bool AnyDrawn(Bitmap bitmap, int fromX, int toX)
	{
		for (int x = fromX; x < toX; x++)
			for (int y = 0; y < bitmap.Height; y++)
				if (bitmap.GetPixel(x, y).ToArgb() != Color.Black.ToArgb()) return true;
		return false;
	}

	[Fact]
	public void CandlesAreHollowWhenRisingAndSkyBlueWhenFalling()
	{
		ChartCanvas canvas = Draw(new ChartGraphCandle(new ChartGraphDayString(new ChartGraphBasic())), Prices(Alternate));
		// Day 20 (bar 0) falls from 20 to 10, day 21 (bar 1) rises from 10 to 20.
		// Grid lines lie on odd values here.
		AssertPixel(Color.SkyBlue, canvas, "MainChart", 0, 14);
		AssertPixel(Color.Black, canvas, "MainChart", 1, 14);
		AssertPixel(Color.White, canvas, "MainChart", 1, 20);

		// Range 99..103: grid steps under 1 still get value labels.
		canvas = Draw(new ChartGraphCandle(new ChartGraphBasic()), Prices(i => 100 + i % 3));
		Bitmap labels = canvas.GetBitmapByName("MainChart").subColumn;
		Assert.True(AnyDrawn(labels, 0, labels.Width));
	}

	[Fact]
	public void DayStringRowGetsDates()
	{
		ChartCanvas canvas = Draw(new ChartGraphDayString(new ChartGraphBasic()), Prices(Alternate));
		Assert.True(AnyDrawn(canvas.GetBitmapByName("DayString").mainColumn, BarX(canvas, 0), BarX(canvas, 0) + 30));
	}

	[Fact]
	public void ScreeningPassesThroughChain()
	{
		ChartGraphComponent chart = new ChartGraphRSI(new ChartGraphCandle(new ChartGraphBasic()));
		chart.setRawData(Prices(Alternate));
		chart.calc();
		Assert.True(chart.screening());
	}

	[Fact]
	public void AverageLineFollowsSpan()
	{
		ChartGraphComponent chart = new ChartGraphAverage(new ChartGraphCandle(new ChartGraphBasic()));
		// Closes 10 + day; bar 3 is day 23: closes 14..33 average 23.5, with span 5 closes 29..33 average 31.
		AssertPixel(Color.Yellow, Draw(chart, Prices(i => 10 + i)), "MainChart", 3, 23.5f);
		chart.setParam("span", "5");
		AssertPixel(Color.Yellow, Draw(chart, Prices(i => 10 + i)), "MainChart", 3, 31);
	}

	[Fact]
	public void BollingerBandsLieTwoDeviationsFromMean()
	{
		// Closes alternate 10 and 20: mean 15, deviation 5.
		ChartCanvas canvas = Draw(new ChartGraphBolinger(new ChartGraphCandle(new ChartGraphBasic())), Prices(Alternate));
		AssertPixel(Color.Magenta, canvas, "MainChart", 2, 25);
		AssertPixel(Color.Magenta, canvas, "MainChart", 2, 5);

		// Flat closes: no deviation, both bands on the close.
		canvas = Draw(new ChartGraphBolinger(new ChartGraphCandle(new ChartGraphBasic())), Prices(i => 3000.25f));
		AssertPixel(Color.Magenta, canvas, "MainChart", 0, 3000.25f);
		// Fewer days than the span: bands stay 0.
		AssertPixel(Color.Magenta, Draw(new ChartGraphBolinger(new ChartGraphBasic()), Prices(Alternate, 10)), "MainChart", 0, 0);
	}

	[Fact]
	public void BolingerPRowDrawsBandWidthPercent()
	{
		// Band width 20 in % of the close: 200 on a day closing at 10 (bar 0), 100 at 20 (bar 1).
		ChartCanvas canvas = Draw(new ChartGraphBolingerP(new ChartGraphBasic()), Prices(Alternate));
		AssertPixel(Color.Orange, canvas, "BolingerP", 0, 200);
		AssertPixel(Color.Orange, canvas, "BolingerP", 1, 100);
		AssertPixel(Color.Orange, Draw(new ChartGraphBolingerP(new ChartGraphBasic()), Prices(i => 3000.25f)), "BolingerP", 0, 0);
		AssertPixel(Color.Orange, Draw(new ChartGraphBolingerP(new ChartGraphBasic()), Prices(Alternate, 10)), "BolingerP", 0, 0);
	}

	[Fact]
	public void RsiRowDrawsRsi()
	{
		// Rising by 1 a day; day 14 (bar 0), the first with 14 changes, falls by 13: 13 gained, 13 lost, RSI 50.
		ChartCanvas canvas = Draw(new ChartGraphRSI(new ChartGraphBasic()), Prices(i => i < 14 ? 100 + i : 86 + i, 24));
		AssertPixel(Color.Lime, canvas, "RSI", 0, 50);
		// Fewer days than the span: no RSI yet, 0.
		AssertPixel(Color.Lime, Draw(new ChartGraphRSI(new ChartGraphBasic()), Prices(Alternate, 10)), "RSI", 0, 0);
	}

	[Fact]
	public void GridRoundsAndWidens()
	{
		ChartCanvas.ChartRow.Grid grid = new ChartCanvas.ChartRow.Grid();
		grid.calcRound(947, 1003);   // swapped, range 56: round 1
		Assert.Equal(new[] { 1003f, 947f, 1f }, new[] { grid.High, grid.Low, grid.Round });
		grid.calcRound(1100, 909);   // widens to range 191: round 10
		Assert.Equal(new[] { 1100f, 900f, 10f }, new[] { grid.High, grid.Low, grid.Round });
		grid.calcRoundByArray(new float[] { 5000 }, 1);
		Assert.Equal(1100f, grid.High);

		grid = new ChartCanvas.ChartRow.Grid();
		grid.calcRound(150, 3);
		Assert.Equal(0f, grid.Low);
	}

	[Fact]
	public void GridKeepsDataInsideAndStaysOnRepeat()
	{
		ChartCanvas.ChartRow.Grid grid = new ChartCanvas.ChartRow.Grid();
		grid.calcRound(504.6f, 490.9f);   // range 13.7: round 1
		float high = grid.High, low = grid.Low;
		Assert.True(high >= 504.6f && low <= 490.9f, high + " " + low);
		grid.calcRound(504.6f, 490.9f);
		Assert.Equal(new[] { high, low }, new[] { grid.High, grid.Low });

		grid = new ChartCanvas.ChartRow.Grid();
		grid.calcRound(5, -3.25f);
		Assert.True(grid.Low <= -3.25f, grid.Low.ToString());
	}

	[Fact]
	public void CanvasFindsRowsByNameAndID()
	{
		ChartCanvas canvas = new ChartCanvas(100, 40, 10, new Font(FontFamily.GenericSansSerif, 8));
		Assert.Same(canvas.GetBitmapByName("MainChart"), canvas.createRow("MainChart", 50));
		Assert.Equal(1, canvas.GetNbBitmap());
		Assert.Null(canvas.GetBitmapByID(-1));
		Assert.Null(canvas.GetBitmapByID(1));
	}
}
