namespace JALMEDEX
{
    /// <summary>
    /// 皮肤状态
    /// </summary>
    public enum EnumShopState
    {
        e_Ss_Null,
        e_Ss_Selected,   //已选择
        e_Ss_NoSelected, //已解锁未选择
        e_Ss_CanBuy,     //可以购买
        e_Ss_CanNotBuy,  //不能购买
    }

    /// <summary>
    /// 皮肤解锁方式
    /// </summary>
    public enum EnumShopType
    {
        e_St_Type_1, //钻石
        e_St_Type_2, //分数
        e_St_Type_3, //签到
        e_St_Type_4, //广告
        e_St_Type_5, //VIP
    }

    /// <summary>
    /// 签到状态
    /// </summary>
    public enum EnumSignState
    {
        e_Ess_Lock,  //未到
        e_Ess_Get,   //可领取
        e_Ess_Geted, //已领取
    }

    /// <summary>
    /// 任务状态
    /// </summary>
    public enum EnumTaskState
    {
        e_Task_Null,
        e_Task_Lock,       //未解锁
        e_Task_UnFinished, //未完成
        e_Task_Finished,   //已完成
        e_Task_Get,        //已领取
    }

    /// <summary>
    /// 任务类型
    /// </summary>
    public enum EnumTaskType
    {
        e_Task_Type_0, //单局出弯数
        e_Task_Type_1, //累计出弯数
        e_Task_Type_2, //单局分数
        e_Task_Type_3, //单局完美数
        e_Task_Type_4, //累计完美数
        e_Task_Type_5, //连击数
        e_Task_Type_6, //单局fever数
        e_Task_Type_7, //累计fever数
        e_Task_Type_8, //单局钻石数
        e_Task_Type_9, //累计钻石数
    }
}
