// Example.exe PRICES.csv OUT.png: reads yyyy-MM-dd,open,high,low,close lines and draws every chart row into one PNG.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using StockSearch;

class Program
{
	static void Main(string[] args)
	{
		StockItems items = new StockItems();
		// Every line must hold a yyyy-MM-dd date and four invariant-culture numbers, because
		// ParseExact and float.Parse throw on a malformed field and end the run.
		foreach (string line in File.ReadAllLines(args[0]))
		{
			string[] f = line.Split(',');
			// Lines with fewer than five fields, such as blank ones, are skipped, and fields past
			// the fifth are ignored.
			if (f.Length < 5) continue;
			items.Add(new StockItem
			{
				Stock_date = DateTime.ParseExact(f[0], "yyyy-MM-dd", CultureInfo.InvariantCulture),
				Open = float.Parse(f[1], CultureInfo.InvariantCulture),
				High = float.Parse(f[2], CultureInfo.InvariantCulture),
				Low = float.Parse(f[3], CultureInfo.InvariantCulture),
				Close = float.Parse(f[4], CultureInfo.InvariantCulture),
			});
		}

		// Each graph wraps the next, with ChartGraphBasic innermost, and every call below goes to
		// the outer RSI graph.
		ChartGraphComponent chart = new ChartGraphRSI(new ChartGraphBolingerP(new ChartGraphBolinger(
			new ChartGraphAverage(new ChartGraphCandle(new ChartGraphDayString(new ChartGraphBasic()))))));
		// The data is set and calculated before screening or drawing, and predraw runs before draw
		// on the same canvas.
		chart.setRawData(items);
		chart.calc();
		Console.WriteLine("screening: " + chart.screening());

		ChartCanvas canvas = new ChartCanvas(600, 60, 60, new Font(FontFamily.GenericSansSerif, 8));
		chart.predraw(canvas);
		chart.draw(canvas);

		// The image height is the sum of the row heights, so rows of 200 and 60 give 260.
		int height = 0;
		for (int i = 0; i < canvas.GetNbBitmap(); i++) height += canvas.GetBitmapByID(i).height;
		using (Bitmap image = new Bitmap(canvas.SubWidth + canvas.MainWidth, height))
		using (Graphics g = Graphics.FromImage(image))
		{
			int y = 0;
			// Rows are stacked in ID order, each with its label bitmap at x 0 and its chart bitmap
			// right of it, scaled to the row height.
			for (int i = 0; i < canvas.GetNbBitmap(); i++)
			{
				ChartCanvas.ChartRow row = canvas.GetBitmapByID(i);
				g.DrawImage(row.subColumn, 0, y, row.subColumn.Width, row.height);
				g.DrawImage(row.mainColumn, canvas.SubWidth, y, row.mainColumn.Width, row.height);
				y += row.height;
			}
			// The image is written as PNG whatever extension args[1] has.
			image.Save(args[1], ImageFormat.Png);
		}
		Console.WriteLine("wrote " + args[1]);
	}
}
