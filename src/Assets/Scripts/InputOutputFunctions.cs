/*
 * Converts strings of digits and '-' to and from separator-delimited token sequences, and reads
 * single fields out of such strings. Enccoder writes one token and one separator per recognised
 * character. Deccoder counts separators to get the field count, reads each field with
 * LoadFromString and maps it back through the same paired tables.
 */
using UnityEngine;

public class IOF : MonoBehaviour
{
    /// <summary>
    /// Returns the zero-based numInfo-th field, e.g. "ab•cd•ef" with 1 gives "cd". With fewer
    /// separators it returns the text after the last one, which is empty when the string ends in a
    /// separator.
    /// </summary>
    public static string LoadFromString (string str, int numInfo, char sepSign = '•')
    {
        string s = string.Empty;
        int lvl = 0;
        foreach (char c in str)
        {
            if (c == sepSign)
            {
                if (lvl == numInfo)
                {
                    break;
                }
                else
                {
                    s = string.Empty;
                    lvl++;
                }
            }
            else
            {
                s += c;
            }
        }
        return s;
    }
    public static string Enccoder(string code, char sepSign = '•')
    {
        // chs and strs are parallel, index i pairing a character with its token; Deccoder depends
        // on identical tables, and characters outside chs are dropped.
        char[] chs = { '-', '1', '2', '3', '4', '5', '6', '7', '8', '9', '0' };
        string[] strs = { "g5432f", "hyju23", "l98r3d", "009ldm", "dddf13", "fbhg34", "imnby3", "e3f4g6j", "asc4g5j", "cdcfv45", "13d34f5" };
        string s = string.Empty;
        foreach (char ch in code)
        {
            for (int i = 0; i < chs.Length; i++)
            {
                if (ch == chs[i])
                {
                    s += strs[i] + sepSign;
                }
            }
        }
        return s;
    }
    public static string Deccoder(string code, char sepSign = '•')
    {
        char[] chs = { '-', '1', '2', '3', '4', '5', '6', '7', '8', '9', '0' };
        string[] strs = { "g5432f", "hyju23", "l98r3d", "009ldm", "dddf13", "fbhg34", "imnby3", "e3f4g6j", "asc4g5j", "cdcfv45", "13d34f5" };
        string s = string.Empty;
        int infoCount = 0;
        foreach (char ch in code)
        {
            if (ch == sepSign)
            {
                infoCount++;
            }
        }
        for(int j = 0; j < infoCount; j++)
        {
            for (int i = 0; i < chs.Length; i++)
            {
                if (LoadFromString(code, j, sepSign) == strs[i])
                {
                    s += chs[i];
                    break;
                }
            }
        }
        return s;
    }
}
