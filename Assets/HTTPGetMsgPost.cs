/*
 * Posts binary messages to a configured address and passes the reply to a callback registered
 * under a short command id. HtttpRequest turns away a command already in flight using a locked
 * list. A coroutine then frames the body behind an 8-byte header, polls the WWW until done, and
 * either reports failure or splits the reply into a leading session id and the rest. Commands with
 * no registered handler are never sent. The command is cleared from the in-flight list once the
 * coroutine reaches its end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;



public class HTTPGetMsgPost : MonoBehaviour
{
    private const int SID_FAILED = -9999;
    [HideInInspector]
    public static HTTPGetMsgPost instance = null;
    /// <summary>
    /// key : cmdid
    /// value : Response delegate
    /// </summary>
    public Dictionary<short, www_loaded_handler> Handler = new Dictionary<short, www_loaded_handler>();
    /// <summary>
    /// cmds with a request in flight
    /// </summary>
    private List<short> HttpMsgsCacheList;
    public string HttpServerIp = "127.0.0.1:6379";
    [HideInInspector]
    public int retrytimes = 0;

    private object httplocker = new object();

    public delegate void www_loaded_handler(bool ret, int Sid, byte[] msgbytes);

    private void Awake()
    {
        instance = this;
        HttpMsgsCacheList = new List<short>();
    }
    /// <summary>
    /// 发送数据：8字节协议头（长度 2、命令 2、SID 4）＋消息体，回包前4字节为 SID
    /// </summary>
    /// <param name="cmd"></param>
    /// <param name="PostContent"></param>
    public void HtttpRequest(short cmd, byte[] PostContent)
    {
        lock (httplocker)
        {
            // Duplicate requests for a pending cmd return without sending, and their PostContent
            // is dropped.
            if (HttpMsgsCacheList.Contains(cmd))
                return;
            HttpMsgsCacheList.Add(cmd);
        }
        string url = HttpServerIp;//  http:ipaddr:port
        StartCoroutine(SendAndHandle(cmd, url, PostContent));
    }

    private IEnumerator SendAndHandle(short cmd, string url, byte[] PostContent)
    {
        www_loaded_handler handler = null;
        Handler.TryGetValue(cmd, out handler);
        // With no handler nothing is sent, and the coroutine only clears the in-flight entry.
        if (handler != null)
        {
            // The header fields use BitConverter's host byte order. Example: a 10-byte body gives
            // an 18-byte msg with length at bytes 0–1, cmd at 2–3, a zero SID at 4–7 and the body
            // from byte 8.
            byte[] lenbyte = BitConverter.GetBytes((Int16)PostContent.Length);
            byte[] cmdbyte = BitConverter.GetBytes(cmd);
            byte[] sidbyte = BitConverter.GetBytes(0);
            byte[] msg = new byte[PostContent.Length + 8];
            Array.Copy(lenbyte, msg, 2);
            Array.Copy(cmdbyte, 0, msg, 2, 2);
            Array.Copy(sidbyte, 0, msg, 4, 4);
            Array.Copy(PostContent, 0, msg, 8, PostContent.Length);
            WWW www = new WWW(url, msg);
            while (!www.isDone)
            {
                yield return 1;
            }
            if (www.error != null)
            {
                retrytimes += 1;

                handler(false, 0, null);
            }
            else
            {
                byte[] SID = new byte[4];
                Array.Copy(www.bytes, 0, SID, 0, 4);
                int Sid = BitConverter.ToInt32(SID, 0);
                // The reply SID is read as big-endian, so bytes 00 00 00 05 give Sid 5.
                Sid = IPAddress.NetworkToHostOrder(Sid);
                byte[] MsgBuff = new byte[www.bytes.Length - 4];
                // MsgBuff holds everything after the SID, so a 4-byte reply gives an empty array.
                Array.Copy(www.bytes, 4, MsgBuff, 0, www.bytes.Length - 4);
                handler(true, Sid, MsgBuff);
                retrytimes = 0;
            }
        }
        lock (httplocker)
        {
            HttpMsgsCacheList.Remove(cmd);
        }
    }
}
