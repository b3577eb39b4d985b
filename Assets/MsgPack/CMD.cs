/*
 * Holds shared numeric command ids, here the GM console command.
 */
namespace MsgPack
{
    public class CMD
    {
        /// <summary>
        /// 系统命令 1000
        /// </summary>
        public static int GM_CONSOLE       = 1000;
    }
}
