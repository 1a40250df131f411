/*
 * Plots collected sample series and lists cards and their values in a checkable tree; a value's
 * check box decides whether its series is drawn. The constructor builds the plot's data sources
 * once. A one-second thread-pool timer then refreshes their samples, and the refresh marshals
 * itself onto the UI thread with BeginInvoke. The timer callback and the dispose handler share a
 * lock on Plotter and the m_Disposed flag, so ticks after disposal do nothing. Wheel zoom,
 * vertical drag and resize change the ranges and call SetGrid. X values are sample counts that
 * EventHandler_RenderXLabel turns into clock times from the first sample's date.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using GraphLib;
using System.Drawing.Drawing2D;


namespace ObviVik
{
    #region "FormGraph"

    public class FormGraph : Form
    {
        /// <summary>
        /// UpdateDataSource_UnSafe uses this to re-post itself to the UI thread with the same flag.
        /// </summary>
        private delegate void UpdateDataToGraphDelegate(bool Created);

        /// <summary>
        /// The X display range is in sample units. At 10 samples per second, the initial 0 to 200
        /// shows 20 seconds.
        /// </summary>
        private float                       m_CurrentGraphRangeXMin = 0f;
        private float                       m_CurrentGraphRangeXMax = 200f;
        /// <summary>
        /// X grid spacing in sample units, recomputed by SetGrid as a multiple of m_ConstToSec.
        /// </summary>
        private int                         m_CurrentGraphGridX = 1;

        private bool                        m_MouseIsDown = false;
        /// <summary>
        /// This holds the Y of the last handled drag position, not the original press, so each move
        /// shifts by the step since the previous event.
        /// </summary>
        private int                         m_StartMouseY = 0;

        private CGraphDataCollector         m_Collector    = null;
        /// <summary>
        /// Year 1 (the default DateTime) means not set yet. UpdateDataSource_UnSafe fills it once
        /// from the first active series that has samples.
        /// </summary>
        private DateTime                    m_DateFirstSample = new DateTime();
        private ResourceManager             m_LangManager = null;
        /// <summary>
        /// The callback of this timer runs on a thread-pool thread, so it must not touch controls
        /// directly.
        /// </summary>
        private System.Threading.Timer      m_UpdateTimer = null;
        private bool                        m_Disposed = false;     // a flag to mark if this dialog is still open.

        /// <summary>
        /// Divides an X value to get seconds. It is also the smallest X grid step and sets the
        /// zoom-in limit of 3 * 10 samples.
        /// </summary>
        private int                         m_ConstToSec = 10;      // mean 10 samples/s
        private int                         m_GridCount = 18;
        /// <summary>
        /// Minute of the last X label printed as a full time. -1 forces the next label to be
        /// printed in full.
        /// </summary>
        private int                         m_LastMinShowWholeTimeAxisX = -1;

        public PlotterDisplayEx Plotter;

        private System.ComponentModel.IContainer components;
        private TreeView SignalTreeView;

        /// <summary>
        /// Data sources are built before the tree is filled, and the timer starts last. Its first
        /// tick comes 1000 ms after construction, then every 1000 ms.
        /// </summary>
        public FormGraph(CGraphDataCollector Collector)
        {
            this.InitializeComponent();
            m_Disposed = false;
            this.Disposed += new EventHandler(this.EventHandler_Dispose);
            m_LangManager = new ResourceManager("ObviVik.Resources.Lang", Assembly.GetExecutingAssembly());
            m_Collector = Collector;

            // These colours replace the DarkGray grid colours set in InitializeComponent.
            this.Plotter.Smoothing = SmoothingMode.AntiAlias;
            this.Plotter.BackgroundColorTop = Color.White;
            this.Plotter.BackgroundColorBot = Color.White;
            this.Plotter.SolidGridColor = Color.LightGray;
            this.Plotter.DashedGridColor = Color.LightGray;

            this.Plotter.MouseWheel += new MouseEventHandler(this.EventHandler_PlotterScroll);
            this.Plotter.MouseDown += new MouseEventHandler(this.EventHandler_PlotterMouseDown);
            this.Plotter.MouseMove += new MouseEventHandler(this.EventHandler_PlotterMouseMove);
            this.Plotter.MouseUp += new MouseEventHandler(this.EventHandler_PlotterMouseUp);

            this.Plotter.SetDisplayRangeX(m_CurrentGraphRangeXMin, m_CurrentGraphRangeXMax);

            UpdateDataSource_UnSafe(true);
            this.InitSignalCheckboxList();
            m_UpdateTimer = new System.Threading.Timer(this.UpdateTimer, null, 1000, 1000);
        }

        /// <summary>
        /// The lock is the one UpdateTimer holds. A tick that already passed its flag check
        /// finishes posting first, and every later tick sees m_Disposed set.
        /// </summary>
        private void EventHandler_Dispose(object sender, EventArgs e)
        {
            lock (this.Plotter)
            {
                if (!m_Disposed)
                {
                    Console.WriteLine("Dispose");
                    m_Disposed = true;
                    m_UpdateTimer.Dispose();

                    // Removing with new delegate instances works because delegates compare equal
                    // by target and method.
                    this.Plotter.MouseWheel -= new MouseEventHandler(this.EventHandler_PlotterScroll);
                    this.Plotter.MouseDown -= new MouseEventHandler(this.EventHandler_PlotterMouseDown);
                    this.Plotter.MouseMove -= new MouseEventHandler(this.EventHandler_PlotterMouseMove);
                    this.Plotter.MouseUp -= new MouseEventHandler(this.EventHandler_PlotterMouseUp);
                    
                    m_LangManager.ReleaseAllResources();
                }
            }
        }

        /// <summary>
        /// Adds one top-level node per card, tagged with its CCardKey. Under it go one child per
        /// value, tagged with the int value key, checked from the collector's active flag and
        /// coloured with its graph colour. Nodes are reached by the loop indices i and j, so the
        /// tree must be empty when this runs; the constructor calls it once.
        /// </summary>
        private void InitSignalCheckboxList()
        {
            if (m_Collector != null)
            {
                List<CCardKey> cardlist = m_Collector.GetCardList();

                if (cardlist != null)
                {
                    for (int i = 0; i < cardlist.Count; i++)
                    {
                        CCardKey cardkey = cardlist[i];
                        List<int> values = m_Collector.GetValueKeys(cardkey);
                        SignalTreeView.Nodes.Add(m_LangManager.GetString(cardkey.Type.ToString()) + " (" + cardkey.Address + ")");
                        SignalTreeView.Nodes[i].Tag = cardkey;

                        for (int j = 0; j < values.Count; j++)
                        {
                            int valuekey = values[j];
                            string node_name = m_LangManager.GetString(m_Collector.GetValueBaseName(cardkey, valuekey)) + " " + m_Collector.GetValueExtensionName(cardkey, valuekey);
                            SignalTreeView.Nodes[i].Nodes.Add(node_name);
                            SignalTreeView.Nodes[i].Nodes[j].Tag = valuekey;
                            SignalTreeView.Nodes[i].Nodes[j].Checked = m_Collector.IsValueActive(cardkey, valuekey);
                            SignalTreeView.Nodes[i].Nodes[j].BackColor = m_Collector.GetValueGraphColor(cardkey, valuekey);

                            // Each value node gets its own menu. Its single item carries the
                            // {cardkey, valuekey} pair in Tag for
                            // EventHandler_ValueContextMenuClick.
                            ContextMenuStrip cms = new ContextMenuStrip();
                            cms.Items.Add(m_LangManager.GetString("ChangeColor"));
                            cms.Items[0].Click += new EventHandler(this.EventHandler_ValueContextMenuClick);
                            cms.Items[0].Tag = new object[] { cardkey, valuekey };
                            SignalTreeView.Nodes[i].Nodes[j].ContextMenuStrip = cms;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-reads the graph colour of every value node, using the tags set in
        /// InitSignalCheckboxList. Top-level nodes whose Tag is not a CCardKey are skipped.
        /// </summary>
        private void UpdateSignalListColor()
        {
            if (m_Collector != null)
            {
                for (int i = 0; i < SignalTreeView.Nodes.Count; i++)
                {
                    CCardKey cardkey = SignalTreeView.Nodes[i].Tag as CCardKey;
                    if (cardkey != null)
                    {
                        for (int j = 0; j < SignalTreeView.Nodes[i].Nodes.Count; j++)
                        {
                            int valuekey = (int)SignalTreeView.Nodes[i].Nodes[j].Tag;
                            SignalTreeView.Nodes[i].Nodes[j].BackColor = m_Collector.GetValueGraphColor(cardkey, valuekey);

                        }
                    }

                }
            }

        }
 
        /// <summary>
        /// If the dialog is cancelled, nothing changes. Otherwise the colour goes to the collector
        /// and the tree is recoloured. The plot picks up the colour on the next data update,
        /// because every pass copies GraphColor.
        /// </summary>
        private void EventHandler_ValueContextMenuClick(object sender, EventArgs e)
        {
            ColorDialog ColorDialog1 = new ColorDialog();
            if (ColorDialog1.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            if (sender != null)
            {
                ToolStripMenuItem item = sender as ToolStripMenuItem;
                if (item != null)
                {
                    object[] ids = item.Tag as object[];
                    if (ids != null && ids.Length > 1)
                    {
                        CCardKey cardkey = ids[0] as CCardKey;
                        if (cardkey != null)
                        {
                            int valuekey = (int)ids[1];
                            m_Collector.SetValueGraphColor(cardkey, valuekey, ColorDialog1.Color);
                            this.UpdateSignalListColor();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. It only checks the flag under the lock, and the update
        /// itself is posted to the UI thread.
        /// </summary>
        private void UpdateTimer(Object state)
        {
            lock(this.Plotter)
            {
                if (!m_Disposed)
                {
                    UpdateDataSource_UnSafe(false);
                }
            }
        }

        /// <summary>
        /// When called off the UI thread, this posts itself with BeginInvoke and returns, so the
        /// work runs on the plotter's thread. FormCreate = true clears and rebuilds every data
        /// source, setting names, label handlers and Y ranges. With false, it only refreshes
        /// samples, colour and active state of the existing sources by position. The false path
        /// relies on the collector yielding the same active series with samples, in the same order,
        /// as at the last rebuild.
        /// </summary>
        private void UpdateDataSource_UnSafe(bool FormCreate)
        {
            if (Plotter.InvokeRequired)
            {
                Plotter.BeginInvoke(new UpdateDataToGraphDelegate(UpdateDataSource_UnSafe), new object[]{FormCreate});
                return;
            }

            if (FormCreate)
            {
                DeleteDataSource();
            }

            if (m_Collector != null)
            {
                List<CCardKey> cardlist = m_Collector.GetCardList();

                if (cardlist != null)
                {
                    int data_source_count = 0;
                    for (int i = 0; i < cardlist.Count; i++)
                    {
                        CCardKey cardkey = cardlist[i];
                        List<int> values = m_Collector.GetValueKeys(cardkey);

                        for (int j = 0; j < values.Count; j++)
                        {
                            int valuekey = values[j];

                            if (m_Collector.IsValueActive(cardkey, valuekey))
                            {
                                cPoint[] samples = m_Collector.GetValueSamples(cardkey, valuekey);

                                if (samples != null)
                                {
                                    if (FormCreate)
                                    {
                                        // The list was just cleared, so the new source sits at
                                        // index data_source_count.
                                        Plotter.DataSources.Add(new DataSource());
                                        string name = m_LangManager.GetString(m_Collector.GetValueBaseName(cardkey, valuekey)) + " " + m_Collector.GetValueExtensionName(cardkey, valuekey);
                                        Plotter.DataSources[data_source_count].Name = name;
                                        Plotter.DataSources[data_source_count].OnRenderXAxisLabel += EventHandler_RenderXLabel;
                                        Plotter.DataSources[data_source_count].SetGridOriginY(0);

                                        // Both bounds are scaled by 1.25. A minimum of -4 and a
                                        // maximum of 8 give -5 to 10, while a positive minimum
                                        // moves up: 4 becomes 5.
                                        float min_value = m_Collector.GetMinimalValue(cardkey, valuekey) * 1.25f;
                                        float max_value = m_Collector.GetMaximalValue(cardkey, valuekey) * 1.25f;

                                        // Equal or inverted bounds, such as an all-zero series
                                        // giving 0 to 0, fall back to 0 to 100.
                                        if (max_value <= min_value)
                                        {
                                            min_value = 0;
                                            max_value = 100;
                                        }
                                        Plotter.DataSources[data_source_count].SetDisplayRangeY(min_value, max_value);
                                    }

                                    Plotter.DataSources[data_source_count].Length = samples.Length;
                                    Plotter.DataSources[data_source_count].Samples = samples;
                                    Plotter.DataSources[data_source_count].GraphColor = m_Collector.GetValueGraphColor(cardkey, valuekey);
                                    Plotter.DataSources[data_source_count].Active = m_Collector.IsValueActive(cardkey, valuekey);

                                    if (m_DateFirstSample.Year == 1)
                                    {
                                        m_DateFirstSample = m_Collector.GetDateCreate(cardkey, valuekey);
                                    }
                                    data_source_count++;
                                }
                            }
                        }
                    }
                }

                if (this.Plotter.DataSources.Count > 0)
                {
                    this.Text = m_LangManager.GetString("GraphFromDate") + " - " + m_DateFirstSample.ToString();
                }
                else
                {
                    this.Text = m_LangManager.GetString("GraphNoData");
                }

            }
            else
            {
                this.Text = m_LangManager.GetString("GraphNoData");
            }

            // The grid is recomputed on every pass because the number of sources changes the
            // usable width.
            SetGrid();
            this.Plotter.Refresh();
        }

        /// <summary>
        /// Label handlers are unsubscribed before Clear so the removed sources no longer call into
        /// this form.
        /// </summary>
        private void DeleteDataSource()
        {
            for (int i = 0; i < Plotter.DataSources.Count; i++)
            {
                Plotter.DataSources[i].OnRenderXAxisLabel -= EventHandler_RenderXLabel;
            }

            Plotter.DataSources.Clear();
        }

        /// <summary>
        /// Reserves 35 px per source and divides the rest into 55 px cells, with at least 2. For
        /// example, width 645 with two sources gives 575 / 55 = 10. The Y step is each range
        /// divided by that count, truncated and at least 1. The X step is rounded to the nearest
        /// multiple of 10, with a remainder of exactly 5 rounding down, and is at least 10. A range
        /// of 200 with 18 cells gives 11, which becomes 10; a range of 160 with 10 cells gives 16,
        /// which becomes 20.
        /// </summary>
        private void SetGrid()
        {
            int graph_width = Plotter.Width - (Plotter.DataSources.Count * 35);
            m_GridCount = graph_width / 55;
            if (m_GridCount < 2)
            {
                m_GridCount = 2;
            }

            for (int i = 0; i < Plotter.DataSources.Count; i++)
            {
                // The int cast truncates, so a range of 95 over 10 cells gives a step of 9.
                float distance = (int)((Plotter.DataSources[i].YD1 - Plotter.DataSources[i].YD0) / m_GridCount);
                if(distance <1)
                {
                    distance = 1;
                }
                Plotter.DataSources[i].SetGridDistanceY(distance);
            }

            float x_range = this.m_CurrentGraphRangeXMax - this.m_CurrentGraphRangeXMin;
            this.m_CurrentGraphGridX = (int)(x_range / m_GridCount);
            
            int x_offset = this.m_CurrentGraphGridX % this.m_ConstToSec;
            if (x_offset > this.m_ConstToSec /2)
            {
                this.m_CurrentGraphGridX += this.m_ConstToSec - x_offset;
            }
            else
            {
                this.m_CurrentGraphGridX -= x_offset;
            }
            
            if (this.m_CurrentGraphGridX < this.m_ConstToSec)
            {
                this.m_CurrentGraphGridX = this.m_ConstToSec;
            }

            Plotter.SetGridDistanceX(m_CurrentGraphGridX);

            // This makes the first label after a grid change print the full time.
            m_LastMinShowWholeTimeAxisX = -1;
        }

        private string EventHandler_RenderXLabel(DataSource Source, int Id)
        {
            // x is cast to int before the integer division, so 1259 becomes 125 seconds. With a
            // first date of 10:00:00 that is 10:02:05. If the last full label was in minute 2, the
            // label shows 5".
            int elapse_second = (int)Source.Samples[Id].x / m_ConstToSec;
            DateTime time = m_DateFirstSample.AddSeconds(elapse_second);
            if (time.Second == 0 || m_LastMinShowWholeTimeAxisX != time.Minute)
            {
                m_LastMinShowWholeTimeAxisX = time.Minute;
                return time.ToLongTimeString();
            }
            else
            {
                return time.Second.ToString() + "\"";
            }
            
        }

        /// <summary>
        /// A positive or zero Delta zooms in and a negative Delta zooms out, by a tenth of the
        /// current range on each side. For example, 0 to 200 becomes 20 to 180 when zooming in, or
        /// -20 to 220 when zooming out. Zooming in is refused once the X range is under 30 samples.
        /// Every Y range changes by the same proportion.
        /// </summary>
        private void EventHandler_PlotterScroll(object sender, MouseEventArgs e)
        {
            int zoom_unit = 10;
            float display_x_range = this.m_CurrentGraphRangeXMax - this.m_CurrentGraphRangeXMin;

            if (e.Delta < 0)
            {
                display_x_range = display_x_range * -1f;
            }
            else if (display_x_range < this.m_ConstToSec * 3)
            {
                return;
            }

            this.m_CurrentGraphRangeXMin = this.m_CurrentGraphRangeXMin + (display_x_range / zoom_unit);
            this.m_CurrentGraphRangeXMax = this.m_CurrentGraphRangeXMax - (display_x_range / zoom_unit);

            Plotter.SetDisplayRangeX(this.m_CurrentGraphRangeXMin, this.m_CurrentGraphRangeXMax);

            for (int i = 0; i < this.Plotter.DataSources.Count; i++)
            {
                float min_value = Plotter.DataSources[i].YD0;
                float max_value = Plotter.DataSources[i].YD1;
                float distance = max_value - min_value;

                if (e.Delta < 0)
                {
                    distance = distance * -1;
                }

                min_value = min_value + (distance / zoom_unit );
                max_value = max_value - (distance / zoom_unit);
                Plotter.DataSources[i].SetDisplayRangeY(min_value, max_value);
            }

            SetGrid();
            this.Plotter.Refresh();
        }

        /// <summary>
        /// Each Y range moves by the pointer's step times units per pixel, using the plot height
        /// minus 85 px. For example, 0 to 100 at height 495 gives about 0.244 per pixel, so moving
        /// down 10 px shifts both bounds up by about 2.44.
        /// </summary>
        private void EventHandler_PlotterMouseMove(object sender, MouseEventArgs e)
        {
            if (m_MouseIsDown)
            {
                for (int i = 0; i < Plotter.DataSources.Count; i++)
                {
                    float ymax = Plotter.DataSources[i].YD1;
                    float ymin = Plotter.DataSources[i].YD0;
                    float value_of_pixel = (ymax - ymin) / (Plotter.Height - 85);
                    ymin = ymin - ( (m_StartMouseY - e.Y) * value_of_pixel);
                    ymax = ymax - ((m_StartMouseY - e.Y) * value_of_pixel);
                    Plotter.DataSources[i].SetDisplayRangeY(ymin, ymax);
                } 

                this.Plotter.Refresh();
                this.Plotter.Show();
                // Resetting the start here makes the next move use only the step since this event.
                m_StartMouseY = e.Y;

                m_LastMinShowWholeTimeAxisX = -1;
            }
        }

        private void EventHandler_PlotterMouseDown(object sender, MouseEventArgs e)
        {
            m_MouseIsDown = true;
            m_StartMouseY = e.Y;
            Console.WriteLine("Mouse down");
        }

        private void EventHandler_PlotterMouseUp(object sender, MouseEventArgs e)
        {
            m_MouseIsDown = false;
        }

        /// <summary>
        /// A new width changes the cell count, so the grid is recomputed.
        /// </summary>
        private void EventHandler_PlotterResize(object sender, EventArgs e)
        {
            this.SetGrid();
        }

        
         /// <summary>
         /// Only value nodes have a parent tagged with a CCardKey, so card nodes are ignored. The
         /// source list is rebuilt because the set of drawn series changed. This runs on the UI
         /// thread, so the rebuild happens inline under the lock that the timer callback takes.
         /// </summary>
         private void EventHandler_NodeAfterCheck(object sender, TreeViewEventArgs e)
         {

             if (e.Node != null)
             {
                 if (e.Node.Parent != null)
                 {
                     CCardKey cardkey = e.Node.Parent.Tag as CCardKey;
                     if (cardkey != null)
                     {
                         lock (this.Plotter)
                         {
                             int valuekey = (int)e.Node.Tag;
                             m_Collector.SetValueActive(cardkey, valuekey, e.Node.Checked);
                             UpdateDataSource_UnSafe(true);
                         }
                     }
                 }
             }
         }

         private void SignalTreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
         {

         }

        

        /// <summary>
        /// The Disposed event runs EventHandler_Dispose, which does the form-specific cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tree's CheckBoxes setting provides the checks that EventHandler_NodeAfterCheck
        /// reads. The plotter's Resize is wired to EventHandler_PlotterResize.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormGraph));
            this.Plotter = new GraphLib.PlotterDisplayEx();
            this.SignalTreeView = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // Plotter
            // 
            this.Plotter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.Plotter.BackColor = System.Drawing.Color.Transparent;
            this.Plotter.BackgroundColorBot = System.Drawing.Color.White;
            this.Plotter.BackgroundColorTop = System.Drawing.Color.White;
            this.Plotter.DashedGridColor = System.Drawing.Color.DarkGray;
            this.Plotter.DoubleBuffering = false;
            this.Plotter.Location = new System.Drawing.Point(12, 12);
            this.Plotter.Name = "Plotter";
            this.Plotter.PlaySpeed = 0.5F;
            this.Plotter.Size = new System.Drawing.Size(645, 495);
            this.Plotter.SolidGridColor = System.Drawing.Color.DarkGray;
            this.Plotter.TabIndex = 1;
            this.Plotter.Resize += new System.EventHandler(this.EventHandler_PlotterResize);
            // 
            // SignalTreeView
            // 
            this.SignalTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SignalTreeView.CheckBoxes = true;
            this.SignalTreeView.Location = new System.Drawing.Point(663, 12);
            this.SignalTreeView.Name = "SignalTreeView";
            this.SignalTreeView.Size = new System.Drawing.Size(183, 495);
            this.SignalTreeView.TabIndex = 3;
            this.SignalTreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.EventHandler_NodeAfterCheck);
            this.SignalTreeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.SignalTreeView_NodeMouseClick);
            // 
            // FormGraph
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(858, 519);
            this.Controls.Add(this.SignalTreeView);
            this.Controls.Add(this.Plotter);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormGraph";
            this.Text = "FormGraph";
            this.ResumeLayout(false);

        }
    }

    #endregion // FormGraph

}
