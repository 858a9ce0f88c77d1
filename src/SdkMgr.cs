/*
 * Declares enums for server state, SDK platform, SDK call identifiers and startup progress; the
 * file holds no logic. SdkInterfaceId has two numeric ranges: negatives counting down from -1 and
 * positives counting up from 1. StartupStatus pairs each step with an _ING member whose value is
 * one higher.
 */
using UnityEngine;
using SLua;

/// <summary>
/// Underlying values follow member order: NORMAL 0, NEW 1, HOT 2, NONE 3.
/// </summary>
public enum ServerState
{
    NORMAL,
    NEW,
    HOT,
    NONE,
};

public enum SdkPlatform
{
    /// <summary>
    /// With no explicit values, MELVOFEN is 0 and Game is 1.
    /// </summary>
    MELVOFEN,
    Game,
};
    public enum SdkInterfaceId
    {
        /// <summary>
        /// Negative IDs drop by one per member, down to USER_CENTER at -9, so they never overlap
        /// the positive block.
        /// </summary>
        GET_LANGUAGE = -1,
        SET_SDK_LANGUAGE = -2,
        INVITE_FRIEND = -3,
        PRESENT_CARD = -4,
        TRACK_ACCOUNT = -5,
        EVT_COMPLETED_TUTORIAL = -6,
        EVT_UNLOCKED_ACHIEVEMENT = -7,
        STORE_REVIEW = -8,
        USER_CENTER = -9,

        // sdk基本功能
        INIT = 1,                   // 游戏初始化
        LOGIN = 2,                  // 登入平台
        LOGOUT = 3,                 // 注销登入平台
        REPORT_INFO = 4,            // 上报登入设备
        GET_PRODUCT_INFO = 5,       // 砖石购买商品信息
        BUY_PRODUCT = 6,            // 购买砖石
        SHOW_PAY_WEB = 7,           // 显示充值网页接口
        SET_ROLE_INFO = 8,          // 上传角色信息          
        CONNECT_CHAT = 9,           // 连接聊天室
        CLOSE_CHAT = 10,            // 关闭聊天室
        SET_LEVEL_INFO = 11,        // 公会相关
        SET_LV_INFO = 12,           // 战力相关
        SET_NOTIFICATION_INFO = 13, // 设置通知状态 
        SEND_CHAT_MSG = 14,         // 发送聊天消息
        GEN_QRCODE_AND_SAVE = 15,   // 生成二维码
        SAVE_INVITE_POST = 16,      // 保存邀请请柬
        /// <summary>
        /// Implicit values continue from 16, so this member is 17, EXIT_GAME is 19 and SHARE, the
        /// last member, is 32; inserting a member anywhere below shifts every later value.
        /// </summary>
        COPY_STRING_TO_BOARD,       // 拷贝邀请码
        INIT_REVIEW,
        EXIT_GAME,                  // 退出游戏
        PAY_SUCCESS,             
        CANCEL_ALLNOTIFICATION,

        GET_NOTIFICATIONAUTH,      // 增加Android获取系统通知是否允许功能

        UPLOAD_AUDIO_CLIP,          // 录音

        GET_CLIPBOARD,              // 拿剪贴板

        SET_PHOTO_INFO,

        UPLOAD_PHOTO_TEX,
        
        SEND_AVOS_EVENT,            // 发送avos event

        GET_AUDIO_TEXT,             // 获取录音文字
            
        UPLOAD_BATTLE_LOG,          // 上传战斗日志

        RECORD_CAMERA,              // 录像分享

        UPLOAD_MOIVE,               // 上传视频至方案服务器
        SHARE,
    };

public enum StartupStatus {
    /// <summary>
    /// INIT 0 has no _ING partner; every later step X is odd and X_ING is X+1, e.g. GET_SERVER_LIST
    /// 19 and GET_SERVER_LIST_ING 20.
    /// </summary>
    INIT = (0),

    GET_SERVER_STATUS = (1),
    GET_SERVER_STATUS_ING = (2),

    CHECK_ASSETS_UPDATE = (3),
    CHECK_ASSETS_UPDATE_ING = (4),

    DOWNLOAD_ASSETS = (5),
    DOWNLOAD_ASSETS_ING = (6),

    ADD_LUA = (7),
    ADD_LUA_ING = (8),

    INIT_UI = (9),
    INIT_UI_ING = (10),

    START_GAME = (11),
    START_GAME_ING = (12),

    SHOW_GAME = (13),
    SHOW_GAME_ING = (14),

    GET_NOTICE = (15),
    GET_NOTICE_ING = (16),

    GET_REVIEW = (17),
    GET_REVIEW_ING = (18),

    GET_SERVER_LIST = (19),
    GET_SERVER_LIST_ING = (20),
};
