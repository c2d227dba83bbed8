namespace JALMEDEX
{
    /// <summary>
    /// 角色出生朝向
    /// </summary>
    public enum EnumApDirection
    {
        e_EadUp,    //0度
        e_EadRight, //-90度
        e_EadDown,  //180度
        e_EadLeft,  //90度
    }

    /// <summary>
    /// 立交状态
    /// </summary>
    public enum EnumFlyoverState
    {
        e_Fs_Upward,
        e_Fs_Downward,
    }

    /// <summary>
    /// 柱子的连接点
    /// </summary>
    public enum EnumLinkPointTy
    {
        e_Point_1,
        e_Point_2,
    }

    /// <summary>
    /// 路面类型
    /// </summary>
    public enum EnumRoadType
    {
        e_ErtType_Null,
        e_ErtType_Curve,          //弯道
        e_ErtType_Flyover,        //立交
        e_ErtType_LoadMap,        //加载下一块
        e_ErtType_Sprint,         //冲刺
        e_ErtType_LoadMap_Sprint, //加载下一块并冲刺
    }
}
