using UnityEngine;
using System.Text;
using System.IO;

public class CrcTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
		string deviceID = SystemInfo.deviceUniqueIdentifier;
		Debug.Log( deviceID );
		byte[] data = Encoding.UTF8.GetBytes( deviceID );
		MemoryStream stream = new MemoryStream( data );
		// The checksum covers the UTF-8 bytes of the device ID, read from the stream's start.
		int crcValue = (int)CRC32.Crc32.GetStreamCRC32(stream);
		
		Debug.Log( crcValue );
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
