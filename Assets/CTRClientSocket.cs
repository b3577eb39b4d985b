/*
 * Owns one TCP connection and a receive cache, doing all network waiting on background threads.
 * CreateConnection starts a thread that begins an async connect and waits up to timeOutSeconds for
 * OnConnected to signal; on success it publishes the client and starts a listener thread. The
 * listener polls the socket, reads chunks into revbuffer, and appends them to MsgsCache under
 * symObj, while a consumer removes whole frames from the front under the same lock. Closing, a
 * remote disconnect or a socket error nulls m_client and zeroes the cache, which ends the listener
 * loop.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using System.Net;
using System.Threading;



public class CTRClientSocket
{
	private int timeOutSeconds = 10;
	private ManualResetEvent TimeoutObject = new ManualResetEvent(false);
	/// <summary>
	/// 245760 is 30 × 8192, so the cache holds thirty full reads.
	/// </summary>
	private const int CacheBuffSize = 245760;
	public string SERVER_IP;	//服务器IP与端口定义
	public int SERVER_PORT;		//服务器IP与端口定义
	/// <summary>
	/// Set by CloseConnection and checked at the top of each listener pass.
	/// </summary>
	private bool ListenThreadExitFlag = false;
	private bool IsConnectionSuccessful = false;	// 连接是否成功
	private Thread ListenThread;
	public TcpClient m_client;  //客户端定义
	private int BufferSize = 8192;
	private byte[] revbuffer;
	public int MsgsCacheUsedNumber;
	public byte[] MsgsCache = new byte[CacheBuffSize];
	/// <summary>
	/// Guards MsgsCache and MsgsCacheUsedNumber, which the listener thread and the consumer both
	/// change.
	/// </summary>
	public object symObj = new object();			//读写锁
    public offline_handle offline_function;
    public delegate void offline_handle();
    

    public CTRClientSocket(string ip, int port)						//构造函数
	{
		this.SERVER_IP = ip;
		this.SERVER_PORT = port;
		revbuffer = new byte[BufferSize];
		MemsetMsgsBuff();									//清空缓冲区
		Debug.Log(SERVER_IP);
	}
		
    /// <summary>
    /// Resetting the count is what discards cached data; zeroing every byte clears the rest.
    /// </summary>
    public void MemsetMsgsBuff()
    {

        lock(symObj){
		    this.MsgsCacheUsedNumber = 0;
		    for(int i = 0; i < CacheBuffSize; i++)
				MsgsCache[i] = 0;
		}
	}

	/// <summary>
	/// CreateConnection is asynchronous, so this returns before the new link is up.
	/// </summary>
	public void ReConnect() {
		Debug.LogError ("call  Reconnect ... ");
		this.CloseConnection ();
		this.CreateConnection ();

	}

	public void CloseConnection()
	{
		// Raised before closing so the listener leaves on its next pass.
		this.ListenThreadExitFlag = true;
		if (m_client != null) {
			m_client.Close ();
		}	
		this.m_client = null;
		MemsetMsgsBuff();
	}

	public void CreateConnection()
    {
        // ListenThread first holds this connect thread; InitConnect replaces it with the listener
        // on success.
        ListenThread = new Thread(new ThreadStart(this.InitConnect));
      	ListenThread.Start();
	}

	/// <summary>
	/// Returns the first resolved address as a string, or null (not empty) when resolution fails or
	/// yields no address.
	/// </summary>
	public static string Domain2Ip(string str)
	{
		string _ip = string.Empty;
		try
		{
				IPHostEntry vIPHostEntry = Dns.GetHostEntry(str);
				IPAddress[] vIPAddrlist = vIPHostEntry.AddressList;      //多IP情况,目前只取第一个IP作为登陆服务器对象IP

				_ip = vIPAddrlist[0].ToString();
		} 
		catch(Exception ex)
		{
			_ip = string.Empty;
			Debug.Log(ex);
			return null;
		}
		return _ip;
	}

	private void InitConnect()
    {
		// Cleared first so a signal left from an earlier attempt cannot end the wait at once.
		TimeoutObject.Reset();
		TcpClient client_temp = new TcpClient();
		client_temp.BeginConnect(SERVER_IP, SERVER_PORT,
					new AsyncCallback(OnConnected),client_temp);

		// True means OnConnected ran within ten seconds, whether or not it succeeded; false means
		// the wait timed out.
		if (TimeoutObject.WaitOne(timeOutSeconds * 1000, false))//如果连接中没有失败
		{		
			if (IsConnectionSuccessful)//并且连接成功
			{
				m_client = client_temp;
				// Clears the flag a previous CloseConnection raised; otherwise the new listener
				// would quit immediately.
				ListenThreadExitFlag = false;	
				// Exceptions from the loop are caught and logged so they end only this thread.
				ListenThread = new Thread(() => { try { ListenStart(); } catch (Exception e) { Debug.Log("listen thread ended: " + e.Message); } });
				ListenThread.Start();
				Debug.Log ("Connected successfully  aaa");
			} 
			else//反之则表示连线不成功 
			{
				Debug.Log("------------IP can reached,But Connect refused--------------------");
				client_temp.Close();
				m_client = null;
			}
		}
		else {
			Debug.Log("------------IP Cannot reach in time--------------------");
			client_temp.Close();
			m_client = null;
		}
	}

	/// <summary>
	/// The finally block signals the waiting InitConnect on both success and failure.
	/// </summary>
	private void OnConnected(IAsyncResult asyncresult) {
		try 
		{
			IsConnectionSuccessful = false;
			TcpClient tcpclient = asyncresult.AsyncState as TcpClient;
			// When the client has no underlying socket, EndConnect is skipped and the attempt
			// counts as failed.
			if (tcpclient.Client != null) {
				tcpclient.EndConnect(asyncresult);
				IsConnectionSuccessful = true;
			}


		}
		catch (Exception e) {
			IsConnectionSuccessful = false;
			Debug.Log(e);
			return;
		} finally {
			TimeoutObject.Set();
		}

	}
	private void ListenStart()
	{
		while (true) 
		{
			if (ListenThreadExitFlag) 
			{
				Debug.Log("----------sub thread exit,ListenThreadExitFlag-------------------");
				break;
			}

			if (m_client == null) {
				Debug.Log("sockect has been closed----checkpointA-");
				break;
			}

			// Waits up to 10 ms (10000 microseconds) for readable data.
			if (m_client.Client.Poll(10000, SelectMode.SelectRead))
			{
				try
				{
					lock (symObj){
						// Skips reading while fewer than 8192 bytes are free so Receive cannot
						// overflow the cache; with 240000 used, only 5760 remain, so it waits for
						// the consumer.
						if (CacheBuffSize - MsgsCacheUsedNumber < BufferSize)
						{
							continue;
						} 
					}

					int received = m_client.Client.Receive(revbuffer, BufferSize, 0);
					// Zero bytes from a readable socket means the remote side closed.
					if (received == 0)
					{
						Debug.Log("disconnected by remote server:");
						m_client.Close ();
						m_client = null;
						MemsetMsgsBuff();
						break;
					}
					else if (received < 0)
					{
						Debug.Log("receive" + " SOCKET_ERROR");
						m_client.Close ();
						m_client = null;
						MemsetMsgsBuff();
						break;
					}
					else
					{
						lock (symObj)
						{
							Array.Copy(revbuffer, 0, MsgsCache, MsgsCacheUsedNumber, received);
							MsgsCacheUsedNumber += received;
						}
					}
				}

				catch (SocketException ex)
				{
					Debug.Log("disconnectedc:" + ex.ErrorCode);
					break;
				}
			}
			if (m_client == null)
			{
				Debug.Log("sockect has been closed----checkpointB-");
				break;
			}

			if (m_client.Client.Poll(5000, SelectMode.SelectError))
			{
				Debug.Log("receiv error,socket might be closed");
				m_client.Close();
				m_client = null;
				MemsetMsgsBuff();
				break;
			}
		}
	}//endListenStart


	/// <summary>
	/// Returns true only when Send reports every byte sent; runs on the caller's thread without
	/// taking symObj.
	/// </summary>
	public bool SendRequest(ref byte[] bytesToSend)
	{
		if (m_client == null)
		{
			Debug.Log("CTRSocket has not been created yet!");
			return false;
		}
		if (!m_client.Connected)
		{
			Debug.Log("m_client connected invaliad");
			return false;
		}
			

		try
		{
			int sizeSended = m_client.Client.Send(bytesToSend);//真正sockect发送接口
			Debug.Log(sizeSended);
			if (sizeSended < bytesToSend.Length)
			{
				Debug.Log("sending with a exception");
				return false;
			}
			else if (sizeSended == -1)
			{
				Debug.Log("socket disconnected");
				return false;
			}
			return true;
		}
		catch (SocketException ex)
		{
			Debug.Log("send failed:" + ex.ErrorCode);
			return false;

		}
	}
}
