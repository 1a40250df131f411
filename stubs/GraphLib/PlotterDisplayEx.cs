// Stand-in for the GraphLib plotting library (PlotterDisplayEx, DataSource, cPoint), which no package
// registry serves. It holds only the members that FormGraph uses: it draws the grid, the x labels that the
// first active source renders, and each active source's samples as a line in its colour.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GraphLib
{
    /// <summary>
    /// One sample of a data source.
    /// </summary>
    public struct cPoint
    {
        public float x;
        public float y;
    }

    /// <summary>
    /// One line of the plotter with its own y range and grid.
    /// </summary>
    public class DataSource
    {
        public delegate String OnDrawXAxisLabelEvent(DataSource Source, int Idx);

        /// <summary>
        /// Asked for the text of the x axis label at the sample with the given index.
        /// </summary>
        public event OnDrawXAxisLabelEvent OnRenderXAxisLabel;

        public String Name { get; set; }
        public int Length { get; set; }
        public cPoint[] Samples { get; set; }
        public Color GraphColor { get; set; }
        public bool Active { get; set; }
        public float YD0 { get; private set; }
        public float YD1 { get; private set; }
        public float GridOriginY { get; private set; }
        public float GridDistanceY { get; private set; }

        public DataSource()
        {
            Name = "";
            GraphColor = Color.Black;
            Active = true;
            YD1 = 100;
            GridDistanceY = 10;
        }

        public void SetDisplayRangeY(float Min, float Max)
        {
            YD0 = Min;
            YD1 = Max;
        }

        public void SetGridOriginY(float Origin)
        {
            GridOriginY = Origin;
        }

        public void SetGridDistanceY(float Distance)
        {
            GridDistanceY = Distance;
        }

        internal String RenderXAxisLabel(int Idx)
        {
            return (OnRenderXAxisLabel != null) ? OnRenderXAxisLabel(this, Idx) : Samples[Idx].x.ToString();
        }
    }

    /// <summary>
    /// Control that plots its data sources over one common x range.
    /// </summary>
    public class PlotterDisplayEx : UserControl
    {
        private const int m_Margin = 40;
        private float m_XD0 = 0;
        private float m_XD1 = 100;
        private float m_GridDistanceX = 10;

        public List<DataSource> DataSources { get; private set; }
        public SmoothingMode Smoothing { get; set; }
        public Color BackgroundColorTop { get; set; }
        public Color BackgroundColorBot { get; set; }
        public Color SolidGridColor { get; set; }
        public Color DashedGridColor { get; set; }
        public bool DoubleBuffering { get { return DoubleBuffered; } set { DoubleBuffered = value; } }
        public float PlaySpeed { get; set; }

        public PlotterDisplayEx()
        {
            DataSources = new List<DataSource>();
            BackgroundColorTop = Color.White;
            BackgroundColorBot = Color.White;
            SolidGridColor = Color.Gray;
            DashedGridColor = Color.Gray;
            ResizeRedraw = true;
        }

        public void SetDisplayRangeX(float Min, float Max)
        {
            m_XD0 = Min;
            m_XD1 = Max;
        }

        public void SetGridDistanceX(float Distance)
        {
            m_GridDistanceX = Distance;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = Smoothing;
            Rectangle area = new Rectangle(m_Margin, 10, Width - m_Margin - 10, Height - m_Margin - 10);
            if (area.Width <= 0 || area.Height <= 0 || m_XD1 <= m_XD0)
            {
                return;
            }
            using (Brush back = new LinearGradientBrush(ClientRectangle, BackgroundColorTop, BackgroundColorBot, 90f))
            {
                g.FillRectangle(back, ClientRectangle);
            }
            using (Pen solid = new Pen(SolidGridColor))
            using (Pen dashed = new Pen(DashedGridColor) { DashStyle = DashStyle.Dash })
            {
                g.DrawRectangle(solid, area);
                DataSource labels = DataSources.Find(Src => Src.Active && Src.Samples != null && Src.Length > 0);
                for (float x = (float)Math.Ceiling(m_XD0 / m_GridDistanceX) * m_GridDistanceX; m_GridDistanceX > 0 && x <= m_XD1; x += m_GridDistanceX)
                {
                    float px = area.Left + (x - m_XD0) * area.Width / (m_XD1 - m_XD0);
                    g.DrawLine(dashed, px, area.Top, px, area.Bottom);
                    int idx = (labels != null) ? Array.FindIndex(labels.Samples, 0, labels.Length, Sample => Sample.x >= x) : -1;
                    if (idx >= 0)
                    {
                        string label = labels.RenderXAxisLabel(idx);
                        g.DrawString(label, Font, Brushes.Black, px - g.MeasureString(label, Font).Width / 2, area.Bottom + 4);
                    }
                }
                foreach (DataSource src in DataSources)
                {
                    if (!src.Active || src.Samples == null || src.YD1 <= src.YD0)
                    {
                        continue;
                    }
                    for (float y = src.GridOriginY; src.GridDistanceY > 0 && y <= src.YD1; y += src.GridDistanceY)
                    {
                        if (y >= src.YD0)
                        {
                            float py = area.Bottom - (y - src.YD0) * area.Height / (src.YD1 - src.YD0);
                            g.DrawLine(dashed, area.Left, py, area.Right, py);
                        }
                    }
                    List<PointF> points = new List<PointF>();
                    for (int i = 0; i < Math.Min(src.Length, src.Samples.Length); i++)
                    {
                        float px = area.Left + (src.Samples[i].x - m_XD0) * area.Width / (m_XD1 - m_XD0);
                        float py = area.Bottom - (src.Samples[i].y - src.YD0) * area.Height / (src.YD1 - src.YD0);
                        points.Add(new PointF(px, py));
                    }
                    g.SetClip(area);
                    if (points.Count > 1)
                    {
                        using (Pen line = new Pen(src.GraphColor, 2))
                        {
                            g.DrawLines(line, points.ToArray());
                        }
                    }
                    g.ResetClip();
                }
            }
        }
    }
}
