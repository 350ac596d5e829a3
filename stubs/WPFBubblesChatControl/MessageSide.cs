// Plain stand-in for the chat-bubbles control's MessageSide: where and how a message bubble is drawn.
namespace WPFBubblesChatControl
{
    public enum MessageSide
    {
        System,
        MasterDate,
        FirstMaster,
        NotFirstMaster,
        MasterContinued,
        FirstSlave,
        NotFirstSlave,
        SlaveContinued,
        FirstOneOnOne,
        OneOnOneChat
    }
}
