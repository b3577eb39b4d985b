/*
 * Connects a persistent TCP client at startup and, once per frame after updates, cuts
 * length-prefixed frames out of the socket's shared receive cache and passes each body to a
 * handler chosen by its message ID. Outgoing objects are packed with MsgPack's ObjectPacker and
 * framed the same way: a 2-byte length that counts the ID plus the body, a 2-byte ID, then the
 * body. The cache and its used count are shared with the socket's listener thread, so they are
 * read and shifted only while the socket's symObj lock is held.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Rtools;
using MsgPack;
using System.Text;


public class CNetWorkingHandler : MonoBehaviour {
	public CTRClientSocket csocket;					//声明Socket
	private short MsgCmd;							//消息号
	private short PbLength;							//message消息长度
	private byte[] MsgBuff;							//正常含义下一个消息的实体	
	public string SERVER_DOMAIN_OR_IP = "192.168.1.181";
	public int SERVER_PORT = 20000;
	/// <summary>
	/// Scratch buffers reused by LateUpdate to hold the raw 2-byte length and ID fields before
	/// conversion.
	/// </summary>
	private byte[] CMD = new byte[2];
	private byte[] LEN = new byte[2];
	public static int sn = 0;
    /// <summary>
    /// Indexed by message ID minus 1000, so ID 1000 goes to handler[0] and ID 1005 to handler[5].
    /// </summary>
    public static List<HandlerDelegate> handler = new List<HandlerDelegate>();
    private static short reconnect_count = 0;

    private void Check_login_status()
    {
    }

    public void Start() 
	{
		// Start passes the handler list to Register.Regist before opening the socket.
		Register.Regist (ref handler);
		// Keeps this object, and with it the connection, alive across scene loads.
		DontDestroyOnLoad(gameObject); 
		csocket = new CTRClientSocket(SERVER_DOMAIN_OR_IP,SERVER_PORT);
		// The connect runs on a background thread, so Start returns before the link is up;
		// LateUpdate returns early until m_client is set and connected.
		csocket.CreateConnection();
	}

    //处理断线逻辑
    static private void OffLineHandle(ref GameObject Msgboxpanel)
    {
        reconnect_count++;
        
    }

    private void LateUpdate()
    {
        int i = 3;
        // Handles at most three frames per frame so a burst cannot stall rendering; the rest wait
        // for the next LateUpdate.
        for (; i-- > 0;)//用于控制下沉的情况,尽量不要做成阻塞性的！
        {
            if (csocket == null || csocket.m_client == null || csocket.symObj == null || !csocket.m_client.Connected)
                return;
            lock (csocket.symObj)
            {
                // The 4-byte header must be complete before anything is read.
                if (csocket.MsgsCacheUsedNumber < 4)
                    return;
                Array.Copy(csocket.MsgsCache, 0, LEN, 0, 2);
                Array.Copy(csocket.MsgsCache, 2, CMD, 0, 2);
                // BitConverter reads in the machine's byte order; the header is length first, then
                // ID.
                MsgCmd = BitConverter.ToInt16(CMD, 0);      //消息ID
                PbLength = BitConverter.ToInt16(LEN, 0);    //不包括消息长度和ID的message长度
                // A negative length (field above 32767) is treated as a corrupt stream and the
                // connection is dropped.
                if (PbLength < 0)
                {
                    csocket.CloseConnection();
                    Debug.Log("---------------bad message,CloseConnection()---------------------");
                    return;
                }
                // The length field includes the 2 ID bytes; a length of 10 gives an 8-byte body
                // and a 12-byte frame.
                PbLength -= 2;
                // Returns without consuming anything if the body is still partial; the header is
                // parsed again next time.
                if (csocket.MsgsCacheUsedNumber - 4 < PbLength)
                    return;
                MsgBuff = new byte[PbLength];
                Array.Copy(csocket.MsgsCache, 4, MsgBuff, 0, PbLength);
                csocket.MsgsCacheUsedNumber = csocket.MsgsCacheUsedNumber - PbLength - 4;
                // Shifts the leftover bytes to the front; with 20 bytes cached and a 12-byte
                // frame, 8 bytes move to offset 0.
                Array.Copy(csocket.MsgsCache, 4 + PbLength, csocket.MsgsCache, 0, csocket.MsgsCacheUsedNumber);
            }

            // The handler runs after the lock is released, so its work does not block the listener
            // thread from appending.
            short index = (short)(MsgCmd - 1000);
            if ((index >= handler.Count) || (index < 0))
            {
                csocket.CloseConnection();
                Debug.Log("---------------bad MSGID,CloseConnection()---------------------");
            }
            else
            {
                handler[index](MsgBuff);
            }
        }
    }

    /// <summary>
    /// A 6-byte packed body gives length 8 and a 10-byte buffer; only positive request IDs are
    /// sent, and nothing is queued when the socket is down.
    /// </summary>
    public void SendMsg(object o,RequestID request_id) {
		ObjectPacker packer = new ObjectPacker ();
		byte[] sendBytebase = packer.Pack (o);
		short short_request_id = (short)request_id;
		short length = (short)(sendBytebase.Length + 2);

		int sendBufferIn_size = length - 2 + 4;
		byte[] sendBuffer_in = new byte[sendBufferIn_size];

		Array.Copy (BitConverter.GetBytes (length), 0, sendBuffer_in, 0, 2);
		Array.Copy (BitConverter.GetBytes (short_request_id), 0, sendBuffer_in, 2, 2);
		Array.Copy (sendBytebase, 0, sendBuffer_in, 4, length - 2);
		if (short_request_id >0) {
			if (csocket == null || csocket.m_client == null || csocket.symObj == null || !csocket.m_client.Connected) {
				Debug.LogError ("Socket error");
				return;
			} else {
				csocket.SendRequest (ref sendBuffer_in); //Send Data
			}
		}
		return;
	}

	/// <summary>
	/// Returns false and leaves t unchanged when unpacking throws.
	/// </summary>
	public static bool MsgUnpack<T>(ref T t, ref byte[] buf)
	{
		ObjectPacker packer = new ObjectPacker();
		try
		{
			t = packer.Unpack<T>(buf);
			return true;
		}
		catch (System.Exception ex)
		{
			Debug.LogError("Unpack is erro!Type is not match" + ex.ToString());
			return false;
		}
	}
		
	void OnDestroy()
	{
		// C# locks are reentrant, so CloseConnection can take symObj again inside MemsetMsgsBuff.
		lock (csocket.symObj)
		{
			csocket.CloseConnection();
			Debug.Log("---------Socket destoryed-------------");
		}
	}

	/// <summary>
	/// False while a connect is still pending or after the client was closed.
	/// </summary>
	public bool check_connect(){
		if (csocket.m_client != null) {
			return csocket.m_client.Connected;
		} else {
			return false;
		}
	}
}
