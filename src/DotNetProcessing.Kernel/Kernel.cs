/*
 * Runs a sketch as a Windows Forms control that draws into an offscreen bitmap. Subclass methods
 * named setup and draw are found by reflection: setup runs once on load, then a 16 ms timer calls
 * draw and repaints by copying the bitmap to the screen. All drawing helpers share one bitmap, pen
 * and brush.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace DotNetProcessing.Kernel
{
	public class Kernel : UserControl
	{
		protected int width;
		protected int height;
		private Bitmap bitmap;
		private Graphics g;
		private Pen pen = new Pen(Color.Black);
		private SolidBrush brush = new SolidBrush(Color.White);
		private Timer timer = new Timer();

		public Kernel()
		{
			// Creates the bitmap before setup runs, so drawing calls there have a target.
			size(100, 100);
			timer.Interval = 16;
			timer.Tick += delegate { Call("draw"); Invalidate(); };
		}

		public static void Open(Kernel sketch)
		{
			Form form = new Form();
			form.AutoSize = true;
			form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			form.Controls.Add(sketch);
			Application.Run(form);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Call("setup");
			timer.Start();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.DrawImage(bitmap, 0, 0);
		}

		/// <summary>
		/// A missing method is silently skipped, so setup and draw are both optional.
		/// </summary>
		private void Call(string name)
		{
			MethodInfo m = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null)
				m.Invoke(this, null);
		}

		private Color Rgb(float[] c)
		{
			// Three values give RGB; any other count uses c[0] as gray, e.g. 204 gives
			// (204,204,204).
			int i = c.Length == 3 ? 1 : 0;
			return Color.FromArgb((int)c[0], (int)c[i], (int)c[2 * i]);
		}

		protected void size(int w, int h)
		{
			width = w;
			height = h;
			bitmap = new Bitmap(w, h);
			g = Graphics.FromImage(bitmap);
			Size = new Size(w, h);
			background(204);
		}

		protected void background(params float[] c)
		{
			g.Clear(Rgb(c));
		}

		protected void stroke(params float[] c)
		{
			pen.Color = Rgb(c);
		}

		protected void fill(params float[] c)
		{
			brush.Color = Rgb(c);
		}

		protected void line(float x1, float y1, float x2, float y2)
		{
			g.DrawLine(pen, x1, y1, x2, y2);
		}

		protected void rect(float x, float y, float w, float h)
		{
			g.FillRectangle(brush, x, y, w, h);
			g.DrawRectangle(pen, x, y, w, h);
		}

		protected void ellipse(float x, float y, float w, float h)
		{
			// x and y are the center, not the corner.
			g.FillEllipse(brush, x - w / 2, y - h / 2, w, h);
			g.DrawEllipse(pen, x - w / 2, y - h / 2, w, h);
		}
	}
}
