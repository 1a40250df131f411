/*
 * End-to-end tests that run the main window against a card simulator. The two are joined by a pair
 * of linked pseudo-terminals that socat creates. Open starts socat and the simulator, which serves
 * a motor card at address 1 and a digital I/O card at address 2. It then selects the port,
 * protocol and mode on the form and clicks the open button. The fields hold the per-test
 * configuration folder, both child processes and the form. Dispose releases them after every test,
 * so each test starts from a fresh line and a fresh configuration.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ObviVik.Tests
{
    /// <summary>
    /// The program's main window on a virtual serial line with the card stand-in at its other end
    /// (socat, and the pty shim preloaded as the README's test command does).
    /// </summary>
    public class VirtualLineTests : IDisposable
    {
        private string m_Folder;
        private Process m_Socat;
        private Process m_Simulator;
        private FormMain m_Form;

        private static Process Start(string Program, string Arguments)
        {
            return Process.Start(new ProcessStartInfo(Program, Arguments) { UseShellExecute = false });
        }

        private void Open(string Protocol, EAppMode Mode, string SimulatorOptions = "")
        {
            m_Folder = TestHelpers.NewConfigFolder();
            string App = Path.Combine(m_Folder, "app"), Cards = Path.Combine(m_Folder, "cards");
            // Each link option makes a symlink at the given path that points to one end of the pty
            // pair. With raw mode and echo off, bytes pass through unchanged.
            m_Socat = Start("socat", String.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}", App, Cards));
            // socat creates the links asynchronously, so the simulator and the form can only open
            // them once both paths exist.
            Assert.True(TestHelpers.WaitFor(() => File.Exists(App) && File.Exists(Cards), 5000));
            string Simulator = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CardSimulator.exe");
            // SimulatorOptions goes last and is appended unquoted, so it can carry extra flags
            // such as --poll.
            m_Simulator = Start("mono", String.Format("\"{0}\" --line {1} --protocol {2} --motor 1 --digital 2 {3}", Simulator, Cards, Protocol, SimulatorOptions));

            m_Form = new FormMain();
            m_Form.Show();
            // as a port listed by the system
            m_Form.comboPortName.Items.Add(App);
            m_Form.comboPortName.Text = App;
            m_Form.comboProtocol.SelectedItem = (ESerialProtocol)Enum.Parse(typeof(ESerialProtocol), Protocol);
            m_Form.comboMode.SelectedItem = Mode;
            m_Form.buttonOpenPort.PerformClick();
            // The open button must report success in the status label before any test goes on.
            Assert.EndsWith("opened", m_Form.labelStatus.Text);
            // The port was added to the list by hand, and opening it must not add a second entry
            // with the same name.
            Assert.Single(m_Form.comboPortName.Items.Cast<object>(), App);
        }

        private T WaitForCard<T>(byte Address) where T : CHwCardObj
        {
            // The list is read again on every call because cards are added to the view
            // asynchronously. A card is matched by the type of its item's Tag and by its bus
            // address.
            Func<T> Card = () => m_Form.listViewCards.Items.Cast<ListViewItem>().Select(Item => Item.Tag).OfType<T>().FirstOrDefault(Found => Found.Address == Address);
            Assert.True(TestHelpers.WaitFor(() => Card() != null, 15000), typeof(T).Name + " not listed");
            return Card();
        }

        public void Dispose()
        {
            if (m_Form != null)
            {
                m_Form.Close();
                m_Form.Dispose();
            }
            // Children that were never started or have already exited are skipped. Waiting for
            // each kill ensures the old socat and simulator are gone before the next test creates
            // new ones.
            foreach (Process Child in new[] { m_Simulator, m_Socat }.Where(Child => Child != null && !Child.HasExited))
            {
                Child.Kill();
                Child.WaitForExit();
            }
        }

        [Fact]
        public void MasterOverEvberexDetectsBothCardsWritesOutputsAndRegisters()
        {
            Open("EVBEREX", EAppMode.Master);
            Assert.True(m_Form.buttonDetect.Enabled);
            m_Form.buttonDetect.PerformClick();
            CHwDigitalIOCard Digital = WaitForCard<CHwDigitalIOCard>(2);
            CHwMotorCard Motor = WaitForCard<CHwMotorCard>(1);
            Assert.Equal("1.0.7", Digital.Version);
            Assert.Equal(16u, Digital.InputsCount);
            Assert.Equal("1.2.3", Motor.Version);

            Digital.GetOutPin(3).State = true;
            // The test expects the simulator to reflect output pin 3 on input pin 3.
            Assert.True(TestHelpers.WaitFor(() => Digital.GetInPin(3).State), "the output did not come back on the input");

            Motor.WriteRegister(EMotorCardEvberexRegisters.RegMove_Position, 4321);
            // Reading the register back as 4321 shows that the write reached the simulated motor.
            // StoppedOnPosition shows that the motor finished the move.
            Assert.True(TestHelpers.WaitFor(() => Motor.GetReadedRegisterValue(EMotorCardEvberexRegisters.RegMove_Position) == 4321
                                                  && Motor.MoveState == EMotorCardMoveStates.StoppedOnPosition));
            Assert.True(m_Form.listBoxConsole.Items.Count > 0);

            // Clicking the open button again is expected to save the configuration. A fresh
            // CUserConfig then loads it from this test's folder and must list both detected cards.
            m_Form.buttonOpenPort.PerformClick();
            CUserConfig Saved = new CUserConfig();
            Saved.Load();
            Assert.Equal(2, Saved.GetCopyCardsOnBusList().Count);
        }

        [Fact]
        public void MasterOverModbusDetectsTheDigitalCardAndWritesItsCoils()
        {
            Open("MODBUS", EAppMode.Master);
            m_Form.buttonDetect.PerformClick();
            CHwDigitalIOCard Digital = WaitForCard<CHwDigitalIOCard>(2);
            Digital.GetOutPin(5).State = true;
            // the write waits behind the detection requests, each answered or timed out after a second
            Assert.True(TestHelpers.WaitFor(() => Digital.GetInPin(5).State, 30000), "the coil did not come back on the input");
        }

        [Fact]
        public void ListeningSeesTheCardsAnotherMasterPolls()
        {
            // In listening mode the form sends no detection requests. The --poll option has the
            // simulator's traffic supply what the form needs to list both cards on its own.
            Open("EVBEREX", EAppMode.Listening, "--poll");
            Assert.False(m_Form.buttonDetect.Enabled);
            WaitForCard<CHwDigitalIOCard>(2);
            WaitForCard<CHwMotorCard>(1);
        }
    }
}
