namespace ObviVik
{
    /// <summary>
    /// Result passed in UpdateFinished. None is set when the update reaches Finish.
    /// </summary>
    public enum EEvberexUpdateResult
    {
        None = 0,
        Unknown,                            // neznamy problem updateru
        CardNoResponse,                     // modul neodpovida, resultem nemusi na to reagovat
        CardIsNotInBootloader,              // modul neodpovida, že je v bootloader modu
        Interupted,                         // byl preruseny udpate
        VerifyFail,                         // chyba celkoveho verifikace - vraceno updaterem
    };
}
