/*
 * Tests that the user configuration survives a save and load, and that the main window lists the
 * saved cards and reports a port it cannot open. Each test first calls
 * TestHelpers.NewConfigFolder, so every save and load works on a fresh folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace ObviVik.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void UserConfigSavesAndLoadsItsSettingsAndCards()
        {
            TestHelpers.NewConfigFolder();
            CUserConfig Config = new CUserConfig();
            Config.PortName = "/dev/ttyUSB3";
            Config.Protocol = ESerialProtocol.MODBUS;
            Config.AppMode = EAppMode.Master;
            Config.SetPortNameHistoryList(new List<string> { "/dev/ttyS0", "/dev/ttyUSB3" });
            // A digital card and a motor card, so loading must restore each with its own type.
            Config.SetCardOnBusList(new List<CHwCardObj> { new CHwDigitalIOCard(2, 12, 8), new CHwMotorCard(5) });
            Config.Save();

            // A second, new object reads the file, so none of the values can come from memory.
            CUserConfig Loaded = new CUserConfig();
            Loaded.Load();
            Assert.Equal("/dev/ttyUSB3", Loaded.PortName);
            Assert.Equal(ESerialProtocol.MODBUS, Loaded.Protocol);
            Assert.Equal(EAppMode.Master, Loaded.AppMode);
            Assert.Equal(new List<string> { "/dev/ttyS0", "/dev/ttyUSB3" }, Loaded.GetCopyPortNameHistoryList());
            List<CHwCardObj> Cards = Loaded.GetCopyCardsOnBusList();
            CHwDigitalIOCard Digital = Assert.IsType<CHwDigitalIOCard>(Cards[0]);
            // The digital card must come back with its address and both line counts.
            Assert.Equal(new uint[] { 2, 12, 8 }, new uint[] { Digital.Address, Digital.InputsCount, Digital.OutputsCount });
            Assert.Equal(5, Assert.IsType<CHwMotorCard>(Cards[1]).Address);
        }

        [Fact]
        public void MainWindowListsTheSavedCardsAndReportsAPortThatDoesNotOpen()
        {
            TestHelpers.NewConfigFolder();
            CUserConfig Config = new CUserConfig();
            Config.SetCardOnBusList(new List<CHwCardObj> { new CHwDigitalIOCard(2, 16, 16), new CHwMotorCard(1) });
            Config.Save();

            using (FormMain Form = new FormMain())
            {
                Form.Show();
                // Each row is the card type text followed by the address from the second column.
                string[] Rows = Form.listViewCards.Items.Cast<System.Windows.Forms.ListViewItem>().Select(Item => Item.Text + " " + Item.SubItems[1].Text).ToArray();
                Assert.Equal(new[] { "Digital I/O card 2", "Motor controller 1" }, Rows);

                Form.comboPortName.Text = "/nonexistent/tty";
                // The port cannot open, so the window reports the error, leaves the button for
                // opening, and keeps detection disabled.
                Form.buttonOpenPort.PerformClick();
                Assert.StartsWith("Cannot open the port", Form.labelStatus.Text);
                Assert.Equal("Open port", Form.buttonOpenPort.Text);
                Assert.False(Form.buttonDetect.Enabled);
            }
        }
    }
}
