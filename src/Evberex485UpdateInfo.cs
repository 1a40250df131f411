/*
 * A byte-packed record of one update run for a single card address. It holds the running flag, the
 * byte counts, the step, the page address, the percentage and the result.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObviVik
{
    #region "Class"

    #region "evberex485"

    /// <summary>
    /// Pack = 1 lays the backing fields out in declaration order with no padding between them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Evberex485UpdateInfo
    {
        public bool IsRunning { get; set; }
        public byte CardAddress { get; set; }
        public int BytesToTransfer { get; set; }
        public int TransferedBytes { get; set; }
        public EUpdateStep Step { get; set; }
        public int CurrentPageAddres { get; set; }
        public int ProgressPercent { get; set; }
        public EEvberexUpdateResult UpdateResult { get; set; }

        /// <summary>
        /// This sets every field to zero, Idle or None. Being a struct method, it resets only the
        /// instance it is called on, so calling it on a copy leaves the original unchanged.
        /// </summary>
        public void Clear()
        {
            this.IsRunning = false;
            this.CardAddress = 0;
            this.BytesToTransfer = 0;
            this.TransferedBytes =0;
            this.Step =  EUpdateStep.Idle;
            this.CurrentPageAddres =0;
            this.ProgressPercent = 0;
            this.UpdateResult = EEvberexUpdateResult.None;
        }
    }
    #endregion

    #endregion
}
