namespace ObviVik
{
    public enum EEvberexUpdateResult
    {
        None = 0,
        Unknown,                            // neznamsa problem updateru
        CardNoResponse,                     // modul neodpovidasvcs resultem nemusi na to reagovat
        CardIsNotInBootloader,              // modul neodpovidasvcs, že je v bootloader modu
        Interupted,                         // byl preruseny udpate
        VerifyFail,                         // chyba celkoveho verifikace - vraceno updaterem
    };
}
