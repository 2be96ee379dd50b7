/// <summary>
/// 消息主命令 (帧里的 cmd)
/// </summary>
public class MessageCmdName
{
    public const byte MSG_ROOM = 2;                     //房间: 2_11 房间结果
    public const byte MSG_DESK = 3;                     //桌子: 3_1 入桌请求, 3_2 桌子, 3_3 玩家
    /// <summary>
    /// Sent through GameMsg: 4_1 on ready, 4_21 for operations, 4_100 on continue.
    /// </summary>
    public const byte MSG_SMALLGAMER_AREANAME_2014 = 4; //游戏区: 4_x
}
