/*
 * Motor card register indexes numbered implicitly from RegFirst = 0 to RegLast = 56, grouped into
 * calibration, reserved, state and move, and wafer blocks. Trailing comments mark positions, and
 * any insertion shifts every later index.
 */
namespace ObviVik
{
    public enum EMotorCardEvberexRegisters
    {
        RegFirst=0,
        RegCalibrationStep_StepsPerRev,
        RegCalibrationStep_MaxSpeed,
        RegCalibrationStep_MinSpeed,
        RegCalibrationStep_Acceleration,        //4

        RegCalibrationDC_PulsPerRev,
        RegCalibrationDC_MaxSpeed,
        RegCalibrationDC_MinSpeed,
        RegCalibrationDC_MaxRPM,
        RegCalibrationDC_TachoVoltageMax,
        RegCalibrationDC_TachoVoltageMin,
        RegCalibrationDC_TachoVoltageZero,
        RegCalibrationDC_Acceleration,
        RegCalibrationDC_PConst,
        RegCalibrationDC_IConst,
        RegCalibrationDC_DConst,        //15

        RegCalibration_24V,
        RegCalibration_0V,
        RegCalibration_FanTemp,
        RegCalibration_ShutDownTemp,
        RegCalibration_WaferPhiSensor,
        RegCalibration_WaferPhiCorectionBox,
        RegCalibration_WaferPhiCorectionBoat,
        RegCalibration_WaferREdgeBackCorection, //23

        /// <summary>
        /// Nine reserved members hold 24–32, each name matching its value, so the state registers
        /// start at 33.
        /// </summary>
        RegReserved24,
        RegReserved25,
        RegReserved26,
        RegReserved27,
        RegReserved28,
        RegReserved29,
        RegReserved30,
        RegReserved31,
        RegReserved32,

        RegState_TempPCB,
        RegState_PowerInput,
        RegState_PowerMeas,
        RegState_TachoInput,
        RegMove_SpeedRPM,
        RegMove_Position,
        RegMove_Acceleration,
        RegMove_SpecialCmd,
        RegMove_Clutch,
        RegMove_CurrentMoveDown,
        RegState_Jumpers,
        RegState_Outputs,
        RegState_Errors,
        RegState_MoveState,
        RegMove_MinSpeed,

        /// <summary>
        /// The wafer registers take 48–53.
        /// </summary>
        RegWafer_EdgeBack,
        RegWafer_EdgeLeft,
        RegWafer_EdgeRight,
        RegWafer_EdgeErr,
        RegWafer_EdgeCalculated,
        RegWafer_PhiRsRl,

        RegMove_ErrorPositionStepper,
        RegMove_ErrorPositionEncoder,
        /// <summary>
        /// RegLast is 56, one past RegMove_ErrorPositionEncoder at 55.
        /// </summary>
        RegLast,

    };
}
