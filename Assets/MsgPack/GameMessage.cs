using System;
using MsgPack.Serialization;

namespace MsgPack
{
    /// <summary>
    /// The head is 8 bytes: 2 for len, 2 for cmd, 4 for specialID.
    /// </summary>
    public class GameMessage
    {
        public Int16 len;             // msg size without head
        public Int16 cmd;             // msg type id 
        public Int32 specialID;       // packet unique identification
        public byte[] msgbytes;       // msg body
    }
}
