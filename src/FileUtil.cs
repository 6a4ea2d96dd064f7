/*
 * Static wrappers over System.IO for checking, deleting, and whole-file reads and writes of text
 * or bytes. Every catch rethrows, so I/O errors reach the caller.
 */
using System.IO;

public class FileUtil
{
    public static bool IsExistFile(string filename)
    {
        return File.Exists(filename);
    }

    /// <summary>
    /// Returns true only when a file existed and was deleted; a missing file is not an error.
    /// </summary>
    public static bool DeleteFile(string filename)
    {
        if (File.Exists(filename))
        {
            File.Delete(filename);
            return true;
        }
        return false;
    }

    public static void WriteText(string filename, string text)
    {
        try
        {
            // append false overwrites any existing file.
            using (var stream = new StreamWriter(filename, false))
            {
                stream.Write(text);
                stream.Flush();
                stream.Close();
            }
        }
        catch (System.Exception e)
        {
            throw e;
        }
    }

    public static string ReadText(string filename)
    {
        string ret = null;
        try
        {
            using (var stream = new StreamReader(filename))
            {
                ret = stream.ReadToEnd();
                stream.Close();
            }
        }
        catch (System.Exception e)
        {
            throw e;
        }
        return ret;
    }

    public static void Write(string filename, byte[] bytes)
    {
        try
        {
            // FileMode.Create makes a new file or truncates an existing one.
            using (var file = new FileStream(filename, FileMode.Create))
            {
                file.Write(bytes, 0, bytes.Length);
                file.Flush();
                file.Close();
            }
        }
        catch (System.Exception e)
        {
            throw e;
        }
    }

    /// <summary>
    /// Returns null, not an empty array, for a zero-length file. A missing file throws from
    /// FileMode.Open.
    /// </summary>
    public static byte[] Read(string filename)
    {
        byte[] ret = null;
        try
        {
            using (var file = new FileStream(filename, FileMode.Open))
            {
                var length = (int)file.Length;
                if (length > 0)
                {
                    ret = new byte[length];

                    var pos = 0;
                    var readLen = 0;
                    // Read may return fewer bytes than requested, so the loop advances pos until
                    // length reaches 0.
                    while (length > 0)
                    {
                        readLen = file.Read(ret, pos, length);
                        pos += readLen;
                        length -= readLen;
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            throw e;
        }
        return ret;
    }
}
