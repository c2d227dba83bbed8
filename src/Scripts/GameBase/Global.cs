/*
 * Static values shared by any code for the life of the process, so a scene reload keeps them; code
 * that expects fresh values on a new game must reset them itself.
 */
namespace JALMEDEX
{
    /// <summary>
    /// 全局数据
    /// </summary>
    public static class Global
    {
        public static int AgainNum = 0;              //本次启动再来一局的次数
        public static int CurRoleLv = 0;             //角色当前等级
        public static float DisRatio = 1.0f;         //路程系数
        public static float PerfactRatio = 1.0f;     //连击分系数
        public static float PerfactAddRatio = 1.0f;  //连击分加成
        public static bool OpenSignIn = false;       //是否打开签到界面
        public static int OpenVideoAds = 0;          //视频广告的用途（3：领取钻石）
        public static string RolePrefabPrefix = "Player/"; //角色预制体路径前缀
    }
}
