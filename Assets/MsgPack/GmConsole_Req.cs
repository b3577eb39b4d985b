using MsgPack.Serialization;

namespace MsgPack
{
    /// <summary>
    /// 系统的GM命令
    /// </summary>
    public class GmConsole_Req
    {
        /// <summary>
        /// ${cmdid} ${arg1} ${arg2}
        /// </summary>
        public string command;
    }
}
