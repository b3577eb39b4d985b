/*
 * Packs game configuration objects with MsgPack's ObjectPacker, encrypts them with AES in CBC mode
 * using the shared ivByte and a 16-character key, and writes each one as a whole file. LoadConfig
 * reverses this by reading the file, decrypting it and unpacking it into a caller's variable.
 * WriteConfigServer writes into the streaming assets folder with AllConfDataHandleScript.dataKey,
 * while WriteConfigBack writes into the persistent data folder with a key the caller passes. A
 * file can only be read back with the same key and IV it was written with. IntToByte and ByteToInt
 * apply the same cipher to a single int.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using MsgPack;


public class ConfigurationUtility
{

    /// <summary>
    /// AES加密测试需要的IV数组，随时可以改成别的
    /// </summary>
    public static byte[] ivByte = new byte[] { 17, 172, 33, 101, 73, 188, 203, 153, 175, 206, 90, 111, 178, 197, 232, 61 };

    /// <summary>
    /// Uses Rijndael's defaults (128-bit blocks, CBC, PKCS7 padding), so the output is padded up to
    /// the next multiple of 16 bytes: 4 input bytes give 16, and 16 input bytes give 32.
    /// </summary>
    public static byte[] AESEncrypt(byte[] inputdata, byte[] ivbyte, string strKey)
    {
        // Only the first 16 characters of strKey are used, so a shorter strKey throws
        // ArgumentOutOfRangeException; 16 ASCII characters encode to a 16-byte (AES-128) key, and
        // ivbyte must be 16 bytes to match the block size.
        var aesAlg = System.Security.Cryptography.Rijndael.Create();  //实例化一个 辅助类

        //设置运算的带密的key
        aesAlg.Key = System.Text.Encoding.UTF8.GetBytes(strKey.Substring(0, 16));
        aesAlg.IV = ivbyte;

        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (var cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, aesAlg.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write))
            {
                cryptoStream.Write(inputdata, 0, inputdata.Length);
                // FlushFinalBlock writes the padded last block into memoryStream; reading
                // memoryStream before this would miss that block.
                cryptoStream.FlushFinalBlock();

                var outPuttext = memoryStream.ToArray();
                cryptoStream.Close();
                memoryStream.Close();

                return outPuttext;
            }
        }
    }


    /// <summary>
    /// Reverses AESEncrypt with the same key rule and IV. The result has the ciphertext's length,
    /// so bytes past the plaintext stay zero: a 16-byte encrypted int comes back as 4 data bytes
    /// followed by 12 zeros. Ciphertext whose padding does not check out throws
    /// CryptographicException.
    /// </summary>
    public static byte[] AESDecrypt(byte[] inputdata, byte[] ivbyte, string strKey)
    {
        var aesAlg = System.Security.Cryptography.Rijndael.Create();

        //设置运算带密的key
        aesAlg.Key = System.Text.Encoding.UTF8.GetBytes(strKey.Substring(0, 16));
        //IV可以理解为辅助密码
        aesAlg.IV = ivbyte;

        //定义数组承接解密出的桶
        byte[] inputdatabyte = new byte[inputdata.Length];

        using (MemoryStream memoryStream = new MemoryStream(inputdata))
        {
            using (var cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, aesAlg.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Read))
            {
                int offset = 0, read;
                // Read may return fewer bytes than asked, so offset advances until Read returns 0
                // at the end of the decrypted data.
                while ((read = cryptoStream.Read(inputdatabyte, offset, inputdatabyte.Length - offset)) > 0)
                    offset += read;
                cryptoStream.Close();
                memoryStream.Close();
            }
        }
        return inputdatabyte;
    }

    /// <summary>
    /// Encrypts the 4 bytes of num in the platform's byte order, giving a 16-byte array; ByteToInt
    /// is its inverse.
    /// </summary>
    public static byte[] IntToByte(int num)
    {
        byte[] buf = BitConverter.GetBytes(num);
        buf = AESEncrypt(buf, ivByte, AllConfDataHandleScript.dataKey);
        return buf;
    }

    /// <summary>
    /// Decrypts b and reads its first 4 bytes as an Int32, so b must be ciphertext made with the
    /// same key and IV, such as IntToByte's output.
    /// </summary>
    public static int ByteToInt(byte[] b)
    {
        b = AESDecrypt(b, ivByte, AllConfDataHandleScript.dataKey);
        return BitConverter.ToInt32(b, 0);
    }

    /// <summary>
    /// 生成整个游戏的主配置文件
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="obj"></param>
    public static void WriteConfigServer(string fileName, object obj, bool isWWWLoad = true)
    {
        string path = GetLogicAssetBundlePath(isWWWLoad);

        // fileName is appended directly, so it may name a subfolder, which must already exist or
        // FileStream throws DirectoryNotFoundException.
        path = path + fileName;

        ObjectPacker messagePacker = new ObjectPacker();
        byte[] buf = messagePacker.Pack(obj);

        //加密设置  
        buf = AESEncrypt(buf, ConfigurationUtility.ivByte, AllConfDataHandleScript.dataKey);

        // FileMode.Create truncates an existing file, so each call replaces the whole file.
        FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
        fs.Write(buf, 0, buf.Length);
        fs.Close();
        buf = null;
    }

    /// <summary>
    /// 获取文件包的路径
    /// </summary>
    /// <param name="isWWWLoad">如果是WWW加载必须file:///，但是writeALL不能带</param>
    /// <returns></returns>
    public static string GetLogicAssetBundlePath(bool isWWWLoad = true)
    {
        return Application.streamingAssetsPath + "/";
    }

    public static string GetConfigPath()
    {
        return Application.persistentDataPath + "/";
    }

    /// <summary>
    /// Same pipeline as WriteConfigServer, but into the persistent data folder and with a
    /// caller-supplied key; LoadConfig needs that key to read the file back.
    /// </summary>
    public static void WriteConfigBack(string configfilename, object obj, string key)
    {
        string path = GetConfigPath() + configfilename;
        ObjectPacker messagePacker = new ObjectPacker();
        byte[] buf = messagePacker.Pack(obj);

        //加密设置  
        buf = AESEncrypt(buf, ConfigurationUtility.ivByte, key);

        FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
        fs.Write(buf, 0, buf.Length);
        fs.Close();
        buf = null;
    }

    /// <summary>
    /// Returns false instead of throwing when unpacking fails; t is assigned only on success, so
    /// after a failure it keeps the value it came in with.
    /// </summary>
    public static bool MsgUnpack<T>(ref T t, byte[] buf)
    {
        bool result = false;
        ObjectPacker messagePacker = new ObjectPacker();
        try
        {
            t = messagePacker.Unpack<T>(buf);
            result = true;
        }
        catch (Exception)
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// path must end with a separator, as the paths from GetConfigPath and GetLogicAssetBundlePath
    /// do, because filename is appended directly. A missing file throws FileNotFoundException. The
    /// result of MsgUnpack is discarded, so a file that does not unpack leaves t as it was.
    /// </summary>
    public static void LoadConfig<T>(ref T t, string filename, string path, string key)
    {
        path = path + filename;
        FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
        byte[] filescrBuf = new byte[(int)fs.Length];
        fs.Read(filescrBuf, 0, filescrBuf.Length);
        fs.Close();
        //数据流解密
        filescrBuf = ConfigurationUtility.AESDecrypt(filescrBuf, ConfigurationUtility.ivByte, key);
        ConfigurationUtility.MsgUnpack<T>(ref t, filescrBuf);
        filescrBuf = null;
    }

}
