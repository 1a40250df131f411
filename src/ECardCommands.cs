/*
 * Lists the command codes of the card bus, numbered implicitly in declaration order from comFirst
 * = 0 up to comLast = 136. Members are grouped in blocks per module, and most blocks open with a
 * ...DetekceDesky, ...DeskaOK and ...ACK trio. Only comFirst has an explicit value, so every code
 * depends on its position: adding, removing or moving a member shifts the value of every member
 * after it. The trailing numeric comments mark positions and agree with the computed values.
 */
namespace ObviVik
{
    public enum ECardCommands
    {
        comFirst = 0,
        // Prvky komunikace modulu termoclanku
        comTermoclankyDetekceDesky,
        comTermoclankyDeskaOK,
        comTermoclankyACK,
        comTermoclankyCteniTC1TC2,      // Cteni 
        comTermoclankyCteniTC3TC4,
        comTermoclankyCteniTC5TC6,
        comTermoclankyCteniTC7TC8,
        comTermoclankyCteniTC9TC10,     // Cteni
        comTermoclankyCteniTC11TC12,

        // Prvky komunikace modulu pohonu
        comPadloDetekceDesky,
        comPadloDeskaOK,
        comPadloACK,
        comPadloCteniStavu,
        comPadloStavLoad,
        comPadloStavUnload,
        comPadloStavSpojka,
        comPadloStavRychlost,

        // Prvky komunikace modulu digitalnich vstupu a vystupu
        comDigitalDetekceDesky,
        comDigitalDeskaOK,
        comDigitalACK,
        comDigitalCteniVstupu,          // Cteni
        comDigitalZapisVystupu,

        // Prvky komunikace modulu analogovych vstupu a vystupu
        comAnalogDetekceDesky,
        comAnalogDeskaOK,
        comAnalogACK,
        comAnalogCteniVstupu1az4,       // Cteni
        comAnalogCteniVstupu5az8,
        comAnalogZapisVystupu1az4,      // Zapis
        comAnalogZapisVystupu5az8,

        // Prvky komunikace karty digitalnich systemovych vstupu a vystupu
        comDigitalSysDetekceDesky,      // 30
        comDigitalSysDeskaOK,
        comDigitalSysACK,
        comDigitalSysCteniVstupu,       // Cteni
        comDigitalSysZapisVystupu,      // Zapis
        comDigitalSysZapisPWMRegulace,

        // Prvky komunikace pro sluzby
        comAnalogCteniKalibracnichHodnotVstupu,     // Cteni kalibracnich hodnot 
        comAnalogCteniKalHodnotVystupu1,
        comAnalogCteniKalHodnotVystupu2,
        comAnalogCteniKalHodnotVystupu3,
        comAnalogCteniKalHodnotVystupu4,
        comAnalogCteniKalHodnotVystupu5,    // 41
        comAnalogCteniKalHodnotVystupu6,
        comAnalogCteniKalHodnotVystupu7,
        comAnalogCteniKalHodnotVystupu8,
        comAnalogZapisKalIn0V,                      // Zapis kalibracnich hodnot
        comAnalogZapisKalIn5V,
        comAnalogZapisKalIn10V,             // 47
        comAnalogZapisKalOut0V,
        comAnalogZapisKalOut5V,
        comAnalogZapisKalOut10V,
        /// <summary>
        /// This thermocouple code sits among the analog codes and takes 51, which puts
        /// comAnalogZapisKonfiguraceVystupu at 52.
        /// </summary>
        comTermoclankyCteniDatDiagnostiky,
        comAnalogZapisKonfiguraceVystupu,   // 52
        comAnalogZapisKonfiguraceVstupu,
        comTermoclankyZapisOffsetPT100,
        comTermoclankyZapisPomerPT100R100,
        comTermoclankyZapisNapetiDolni,
        comTermoclankyZapisNapetiHorni,
        comTermoclankyZapisDataADCDolni,
        comTermoclankyZapisDataADCHorni,
        comTermoclankyZapisZadanaTeplotaPT100,
        comTermoclankyCteniOffsetPT100,
        comTermoclankyCteniPomerPT100R100,      // 62
        comTermoclankyCteniNapetiDolni,
        comTermoclankyCteniNapetiHorni,
        comTermoclankyCteniDataADCDolni,
        comTermoclankyCteniDataADCHorni,
        comTermoclankyCteniZadanaTeplotaPT100,
        comTermoclankyNulovaniKalibracnichDatModulu,

        // Prvky komunikace modulu ochran
        comProtectDetekceDesky,                 // 69
        comProtectDeskaOK,
        comProtectACK,
        comProtectCteniStavu,
        comProtectPotvrzeniObsluhy,                 

        /// <summary>
        /// Although its name starts with Padlo, this member sits outside the Padlo block at 10–17,
        /// and its value 74 comes from this position.
        /// </summary>
        comPadloBlokaceManualModu,              // 74
        
        // Prvky komunikace modulu MOTORu
        comMotorDetekceDesky,                   // 75
        comMotorDeskaOK,
        comMotorACK,
        comMotorNastav,
        comMotorSpojka,
        comMotorStop,                           // 80
        comMotorStav,
        comMotorExtended,

        // Prvky komunikace modulu SOFT landingu
        comSoftLandingDetekceDesky,
        comSoftLandingDeskaOK,
        comSoftLandingACK,                      // 85
        comSoftLandingNastav,
        comSoftLandingBlockManual,
        comSoftLandingStop,
        comSoftLandingStav,
        comSoftLandingStav2,                    //90

        // digital I/O plasma
        comDigitalNastavPlasma,

        // loader boat
        comLoaderBDetekceDesky,                 // 92
        comLoaderBDeskaOK,
        comLoaderBACK,
        comLoaderBCteniStavu,
        comLoaderBNastav,                       // 96

        // flow comparator
        comFlowCompDetekceDesky,
        comFlowCompDeskaOK,
        comFlowCompACK,
        comFlowCompCteniPrutoku12,
        comFlowCompCteniPrutoku34,
        comFlowCompNastavUrovenComparace,
        comFlowCompCtiUrovenComparace,

        // specialni cislovani pro loader
        comLoaderKalibraceReadWrite,                // 104
        comLoaderReset,                             // 105
        comLoaderBootLoaderControl,                 // 106
        comLoaderBootLoaderData,                    // 107

        // specialni cislovani pro flow comparator
        comFlowCompReset,                           // 108
        comFlowCompBootLoaderControl,               // 109
        comFlowCompBootLoaderData,                  // 110

        // specialni cislovani pro motor
        comMotorReset,                              // 111
        comMotorBootLoaderControl,                  // 112
        comMotorBootLoaderData,                     // 113
        
        // OCB
        comOCBDetekceDesky,                // 114
        comOCBDeskaOK,
        comOCBACK,
        comOCBReset,                          
        comOCBBootLoaderControl,                    // 118
        comOCBBootLoaderData,            
        comOCBReadWrite,
        
        // Autotuner
        comGenDetekce,
        comGenOK,
        comGenACK,
        comGenExtend,
        comGenReset,
        comGenBootLoaderControl,
        comGenBootLoaderData,                       // 127

        // Digital IO, modul plasmy
        comDigitalODetection,                       // 128
        comDigitalOOk,
        comDigitalOAck,
        comDigitalOWrite,
        comDigitalOReadErr,
        comDigitalOReset,                           // 133
        comDigitalOBootLoaderControl,               // 134
        /// <summary>
        /// This is the highest real command at 135; comLast follows as 136, so a check value &lt;
        /// comLast admits exactly 0–135.
        /// </summary>
        comDigitalOBootLoaderData,                  // 135

        // comLast
        comLast,
    };
}
