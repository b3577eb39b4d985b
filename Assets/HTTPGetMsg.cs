/*
 * Sends HTTP GET requests to a configured server and passes each reply to a callback registered
 * under a command string. HtttpRequest adds the command to an in-flight list under a lock,
 * skipping it if already pending, builds the query URL and starts a coroutine. The coroutine polls
 * the WWW until done, looks up the handler, reports failure or the reply bytes, and counts
 * failures in retrytimes. Finally it removes the command from the in-flight list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MsgPack;
using MsgPack.Serialization;


public class HTTPGetMsg : MonoBehaviour
{
    public static HTTPGetMsg instance = null;
    /// <summary>
    /// key : cmdid
    /// value : Response delegate
    /// </summary>
    [HideInInspector]
    public Dictionary<string, www_loaded_handler> Handler = new Dictionary<string, www_loaded_handler>();
    /// <summary>
    /// cmds with a request in flight
    /// </summary>
    private List<string> HttpMsgsCacheList;
    public string HttpServerIp = "http://127.0.0.1:9989";
    [HideInInspector]
    public int retrytimes = 0;
    [HideInInspector]
    public string MyUUID = string.Empty;

    private object httplocker = new object();

    public delegate void www_loaded_handler(bool ret, byte[] msgbytes);

    private void Awake()
    {
        instance = this;
        HttpMsgsCacheList = new List<string>();
    }

    private void Start()
    {

    }
    /// <summary>
    /// cmd cmdid
    /// parameter : param1,param2,param3
    /// </summary>
    /// <param name="cmd"></param>
    /// <param name="parameter"></param>
    public void HtttpRequest(string cmd, string parameter)
    {
        lock (httplocker)
        {
            // A second call for a pending cmd is dropped, not queued, so its parameter is lost.
            if (HttpMsgsCacheList.Contains(cmd))
                return;
            HttpMsgsCacheList.Add(cmd);
        }
        string url = HttpServerIp + "/?cmd=" + cmd + "&uuid=" + MyUUID;
        if (parameter != null)
            url = url + "&" + parameter;
        StartCoroutine(SendAndHandle(cmd , url));
    }

    private IEnumerator SendAndHandle(string cmd, string url)
    {
        www_loaded_handler handler = null;
        if (handler == null)
        {
            WWW www = new WWW(url);
            while (!www.isDone)
            {
                yield return 1;
            }
            // The handler is looked up after the download, so one registered while the request is
            // in flight still gets the result.
            Handler.TryGetValue(cmd, out handler);
            if (www.error != null)
            {
                // Counts failures in a row, since the next success resets it to zero.
                retrytimes += 1;
                if (handler != null)
                    handler(false, null);
            }
            else
            {
                if (handler != null)
                    handler(true, www.bytes);
                retrytimes = 0;
            }
        }
        lock (httplocker)
        {
            // This runs after the handler, so a handler that requests the same cmd again is
            // ignored.
            HttpMsgsCacheList.Remove(cmd);
        }

    }
}
