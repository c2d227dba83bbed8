namespace JALMEDEX
{
    /// <summary>
    /// 角色运动状态
    /// </summary>
    public enum EnumMotionState
    {
        e_Rms_Static,    //静止
        e_Rms_Goforward, //前进
        e_Rms_Swerve,    //转弯
        e_Rms_DirCorrect,//校正方向
        e_Rms_Sprint,    //冲刺
    }
}
