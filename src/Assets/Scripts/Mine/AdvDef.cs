/*
 * Describes the JSON shapes of the ad system: the config, the request sent to the ad server, the
 * server's answer and the device info read from Java. The request classes create their nested
 * objects and lists up front. A fresh AdvReq can therefore be filled field by field, and every
 * nested object is written. The config and response classes create nothing, so any part the JSON
 * leaves out stays null.
 */
using System.Collections.Generic;

namespace AdvancePackage
{
    ///////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 广告系统的数据定义
    ///     AdvCfg : 广告配置 (Resources/adv_cfg)
    ///     AdvReq : 广告请求 (Resources/default_req 为模板)
    ///     AdvRes : 广告服务器的响应
    ///     AndroidDeviceInfoSt : java getDeviceInfo() 返回的设备信息
    /// 由 LitJson 按公有字段映射，类名与 json 的键名一致
    /// </summary>
    ///////////////////////////////////////////////////////////////////////////////
    public class AdvDef
    {
        // 广告类型，值为 AdvCfg.m_typeStrList 的下标 (0 号位置空着)
        public enum AdvType
        {
            /// <summary>
            /// These values index m_typeStrList directly, so the list needs at least six entries
            /// for e_video (5) to be found. Entry 0 is never picked by any type.
            /// </summary>
            e_open = 1,
            e_banner = 2,
            e_insert = 3,
            e_infostream = 4,
            e_video = 5,
        }

        // 横幅显示的位置
        public enum BannerShowPosType
        {
            /// <summary>
            /// These are the ints that cfg_banner.m_showPosType holds.
            /// </summary>
            e_top = 0,
            e_bottom = 1,
        }

        // ---------------- 配置 ----------------

        public class AdvCfg
        {
            // 广告位 id，按 AdvType 的值取
            public List<string> m_typeStrList;
            // 广告请求的网址
            public string m_reqUrl;
            /// <summary>
            /// The sub-configs are not created here; each stays null unless the config JSON has it.
            /// </summary>
            public cfg_open m_cfg_open;
            public cfg_banner m_cfg_banner;
        }

        public class cfg_open
        {
            // 开屏广告倒计时，秒
            public int m_cdTime;
        }

        public class cfg_banner
        {
            // 横幅轮播时间，秒
            public float m_rollTime;
            // BannerShowPosType
            public int m_showPosType;
        }

        // ---------------- 请求 ----------------

        public class AdvReq
        {
            /// <summary>
            /// Created here so that every nested object exists before any field is set.
            /// </summary>
            public media media = new media();
            public device device = new device();
            public network network = new network();
            public adslot adslot = new adslot();
        }

        public class media
        {
            public int type;
            public app app = new app();
        }

        public class app
        {
            public string package_name;
            /// <summary>
            /// A version is held as three ints, e.g. 1.2.3 gives major 1, minor 2, micro 3.
            /// </summary>
            public app_version app_version = new app_version();
        }

        public class app_version
        {
            public int major;
            public int minor;
            public int micro;
        }

        public class device
        {
            public int type;
            public string oaid;
            /// <summary>
            /// Starts empty rather than null, so ids can be added without a check, and an unfilled
            /// list is written as [].
            /// </summary>
            public List<ids> ids = new List<ids>();
            public int os_type;
            public os_version os_version = new os_version();
            public string brand;
            public string model;
            public screen_size screen_size = new screen_size();
            public float screen_density;
            public string user_agent;
        }

        // type : 1 imei，2 mac，4 androidId
        public class ids
        {
            /// <summary>
            /// Holds one of the codes in the comment above: 1, 2 or 4.
            /// </summary>
            public int type;
            public string id;
        }

        public class os_version
        {
            public int major;
            public int minor;
            public int micro;
        }

        public class screen_size
        {
            public int width;
            public int height;
        }

        public class network
        {
            public string ip;
            // 0 未知，1 wifi，4 运营商网络
            public int type;
            public string imsi;
        }

        public class adslot
        {
            public string id;
        }

        // 数据上报请求，目前只是生成 json
        public class yydataReq
        {
        }

        // ---------------- 设备信息 ----------------

        public class AndroidDeviceInfoSt
        {
            /// <summary>
            /// Every field is a string, osv included, unlike the split major/minor/micro of
            /// os_version in the request.
            /// </summary>
            public string imei;
            public string androidId;
            public string mac;
            public string imsi;
            public string brand;
            public string model;
            public string osv;
            public string manf;
            public string oaid;
        }

        // ---------------- 响应 ----------------

        public class AdvRes
        {
            public bool success;
            /// <summary>
            /// Stays null when the answer has no such key, so success alone does not make it safe
            /// to index.
            /// </summary>
            public List<ad_data> ad_data;
        }

        public class ad_data
        {
            // 2 图片，3 视频
            public int material_type;
            /// <summary>
            /// Both material objects are plain fields; material_type (2 or 3) is what says which
            /// one to read.
            /// </summary>
            public native_material native_material;
            public video_material video_material;
        }

        public class native_material
        {
            public string image_url;
            public string target_url;
            public string deep_link;
            /// <summary>
            /// Each monitor list holds URLs to be reported as a group; it is null when the answer
            /// leaves it out.
            /// </summary>
            public List<string> imp_monitor_url;
            public List<string> click_monitor_url;
            public List<string> deep_link_monitor_url;
        }

        public class video_material
        {
            public string video_src;
            public string video_target_url;
            public string video_deeplink;
            public string lp_html;
            public int video_width;
            public int video_height;
            public List<string> video_click_monitors;
            public List<string> video_deeplink_monitors;
            public List<string> video_imp_monitors;
            public List<string> video_play_monitors;
            public List<string> video_play_end_monitors;
            public List<string> video_close_monitors;
            public List<string> lp_html_close_monitors;
            public List<string> imgs_list;
            /// <summary>
            /// Each entry pairs a play position with the URLs reported at that position.
            /// </summary>
            public List<video_tracer_monitors> video_tracer_monitors;
            public end_ext end_ext;
        }

        // 播放到 sec 秒时上报 urls
        public class video_tracer_monitors
        {
            /// <summary>
            /// A float, so a position such as 2.5 seconds is allowed.
            /// </summary>
            public float sec;
            public List<string> urls;
        }

        // 视频播放结束后的落地页
        public class end_ext
        {
            public string end_cover_url;
            public string end_icon_url;
            public string end_title;
            public string end_desc;
            public string end_action_text;
            public string end_html;
        }
    }
}
