/*
 * Tests that the graph data collector samples the values of cards held by the managers it is given
 * and keeps their names and range. They also check that the graph window plots a value once its
 * tree node is checked. The collector samples on its own, so the tests poll or sleep before
 * reading the samples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GraphLib;
using Xunit;

namespace ObviVik.Tests
{
    public class GraphTests
    {
        /// <summary>
        /// Feeds the manager a register answer for card 1 holding the position, as four bytes from
        /// BitConverter, which on common little-endian machines puts the low byte first.
        /// </summary>
        private static void SetPosition(CHwMotorCardManager Manager, Int32 Position)
        {
            byte[] Value = BitConverter.GetBytes(Position);
            Manager.NewEvberexMessage(TestHelpers.Frame(ECardCommands.comMotorExtended, 1, 0, (byte)EMotorCardEvberexRegisters.RegMove_Position,
                                                        Value[0], Value[1], Value[2], Value[3]));
        }

        [Fact]
        public void CollectorSamplesFollowTheCardValuesAndKeepTheirRange()
        {
            CHwMotorCardManager Manager = new CHwMotorCardManager();
            // Detects motor card 1 first so that the position answers have a card to land on.
            Manager.NewEvberexMessage(TestHelpers.Frame(ECardCommands.comMotorDeskaOK, 1, 1, 0, 0));
            SetPosition(Manager, 50);
            // The digital manager has no cards, so only the motor card appears in the collector's
            // card list.
            CGraphDataCollector Collector = new CGraphDataCollector(new List<ICardDataCollecting> { Manager, new CHwDigitalIOManager() });

            CCardKey Key = new CCardKey(ECardTypes.MotorController, 1);
            // Waits until the collector has taken at least three samples at 50 before the value
            // starts to change.
            Assert.True(TestHelpers.WaitFor(() => Collector.GetValueSamples(Key, (int)EMotorCardEvberexRegisters.RegMove_Position).Length >= 3));
            SetPosition(Manager, -20);
            // Each sleep gives the collector time to sample the new value before it changes again.
            Thread.Sleep(300);
            SetPosition(Manager, 80);
            Thread.Sleep(300);

            Assert.Equal(Key, Assert.Single(Collector.GetCardList()));
            Assert.Equal(new List<int> { (int)EMotorCardEvberexRegisters.RegMove_SpeedRPM, (int)EMotorCardEvberexRegisters.RegMove_Position }, Collector.GetValueKeys(Key));
            int Position = (int)EMotorCardEvberexRegisters.RegMove_Position;
            cPoint[] Samples = Collector.GetValueSamples(Key, Position);
            Assert.Equal(50f, Samples[0].y);
            Assert.Contains(Samples, Sample => Sample.y == -20f);
            Assert.Equal(80f, Samples.Last().y);
            // The x of each sample is simply its index: 0, 1, 2 and so on.
            Assert.Equal(Enumerable.Range(0, Samples.Length).Select(i => (float)i), Samples.Select(Sample => Sample.x));
            Assert.Equal(-20, Collector.GetMinimalValue(Key, Position));
            Assert.Equal(80, Collector.GetMaximalValue(Key, Position));
            Assert.Equal("RegMove_Position", Collector.GetValueBaseName(Key, Position));
            // A value stays inactive until the graph window checks it.
            Assert.False(Collector.IsValueActive(Key, Position));
        }

        [Fact]
        public void FormGraphDrawsTheCheckedValue()
        {
            CHwDigitalIOManager Manager = new CHwDigitalIOManager();
            Manager.SetCards(new List<CHwCardObj> { new CHwDigitalIOCard(2, 2, 2) });
            CGraphDataCollector Collector = new CGraphDataCollector(new List<ICardDataCollecting> { Manager });
            CCardKey Key = new CCardKey(ECardTypes.DigitalIO, 2);
            // A card with two inputs and two outputs yields four value keys.
            Assert.True(TestHelpers.WaitFor(() => Collector.GetValueKeys(Key).Count == 4));
            Assert.Equal("Output", Collector.GetValueBaseName(Key, 0x101));
            // Key 0x101 is the second output, and its extension name counts from one; likewise key
            // 0 below shows as "Input 1".
            Assert.Equal("2", Collector.GetValueExtensionName(Key, 0x101));

            using (FormGraph Form = new FormGraph(Collector))
            {
                Form.Show();
                System.Windows.Forms.TreeView Tree = (System.Windows.Forms.TreeView)Form.Controls.Find("SignalTreeView", false)[0];
                Assert.Equal("Input 1", Tree.Nodes[0].Nodes[0].Text);
                Tree.Nodes[0].Nodes[0].Checked = true;
                // Checking the tree node is what makes the value active and adds its data source
                // to the plotter.
                Assert.True(Collector.IsValueActive(Key, 0));
                DataSource Source = Assert.Single(Form.Plotter.DataSources);
                Assert.Equal("Input 1", Source.Name);
                // Waits up to 5 s for more than ten points and for the window title to be set.
                Assert.True(TestHelpers.WaitFor(() => Source.Length > 10 && Form.Text.StartsWith("Graph from"), 5000));
                Form.Plotter.Refresh();
            }
        }
    }
}
