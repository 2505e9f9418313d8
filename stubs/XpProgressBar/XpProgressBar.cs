// Stands in for Framework.Controls.XpProgressBar, an outside progress bar control: it draws
// Position between PositionMin and PositionMax as steps of SteepWidth pixels, SteepDistance
// apart, shaded from ColorBarBorder at the edges to ColorBarCenter in the middle, with Text.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Framework.Controls
{
	public class XpProgressBar : Control
	{
		int m_Position, m_PositionMin, m_PositionMax = 100;
		byte m_SteepDistance = 2, m_SteepWidth = 6;
		Color m_ColorBackGround = Color.White, m_ColorBarBorder = Color.Green, m_ColorBarCenter = Color.LightGreen, m_ColorText = Color.Black;

		public XpProgressBar()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		public int Position
		{
			get { return m_Position; }
			set { m_Position = System.Math.Max(m_PositionMin, System.Math.Min(m_PositionMax, value)); Invalidate(); }
		}
		public int PositionMin { get { return m_PositionMin; } set { m_PositionMin = value; Invalidate(); } }
		public int PositionMax { get { return m_PositionMax; } set { m_PositionMax = value; Invalidate(); } }
		public byte SteepDistance { get { return m_SteepDistance; } set { m_SteepDistance = value; Invalidate(); } }
		public byte SteepWidth { get { return m_SteepWidth; } set { m_SteepWidth = value; Invalidate(); } }
		public Color ColorBackGround { get { return m_ColorBackGround; } set { m_ColorBackGround = value; Invalidate(); } }
		public Color ColorBarBorder { get { return m_ColorBarBorder; } set { m_ColorBarBorder = value; Invalidate(); } }
		public Color ColorBarCenter { get { return m_ColorBarCenter; } set { m_ColorBarCenter = value; Invalidate(); } }
		public Color ColorText { get { return m_ColorText; } set { m_ColorText = value; Invalidate(); } }

		protected override void OnTextChanged(System.EventArgs e)
		{
			base.OnTextChanged(e);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle inner = new Rectangle(1, 1, Width - 2, Height - 2);
			using (SolidBrush back = new SolidBrush(m_ColorBackGround))
				g.FillRectangle(back, ClientRectangle);
			int range = m_PositionMax - m_PositionMin;
			int filled = range > 0 && inner.Width > 0 ? inner.Width * (m_Position - m_PositionMin) / range : 0;
			if (filled > 0 && inner.Height > 0)
			{
				using (LinearGradientBrush bar = new LinearGradientBrush(inner, m_ColorBarBorder, m_ColorBarCenter, LinearGradientMode.Vertical))
				{
					bar.SetBlendTriangularShape(0.5f);
					int step = System.Math.Max(1, m_SteepWidth + m_SteepDistance);
					for (int x = 0; x < filled; x += step)
						g.FillRectangle(bar, inner.X + x, inner.Y, System.Math.Min(System.Math.Max(1, (int)m_SteepWidth), filled - x), inner.Height);
				}
			}
			using (Pen border = new Pen(m_ColorBarBorder))
				g.DrawRectangle(border, 0, 0, Width - 1, Height - 1);
			using (SolidBrush text = new SolidBrush(m_ColorText))
			using (StringFormat centre = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
				g.DrawString(Text, Font, text, ClientRectangle, centre);
		}
	}
}
