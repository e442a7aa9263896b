/*
 * Loads CSV text from under Application.dataPath and parses it, and turns call-like script strings
 * into EventScripts. ReadLocalCsv reads the whole file as UTF-8 and hands it to GetData, which
 * takes the first line as headers and maps each later row to a dictionary. ReadLinesCsv reads the
 * file the same way but returns the raw lines through ReadCsvLine. GetRow rejoins pieces of a
 * quoted field that a plain comma split broke apart, and ParseScript walks a string such as
 * Func(5,2.0) one call at a time.
 */
using System;
using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class MyTools
{
	//读CSV配置
    public static List<Dictionary<string, string>> ReadLocalCsv(string filepath)
    {
        List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
        // A filepath of "Config/Level" resolves to dataPath + "/Config/Level.csv"; the extension
        // is always appended, so callers pass the name without it.
        string path = Application.dataPath + "/" + filepath + ".csv";

        // A missing file logs an error and yields an empty list instead of throwing.
        if (!File.Exists(path))
        {
            Debug.LogError("找不到配置文件：" + path);
            return list;
        }

        FileStream fileStream = File.Open(path, FileMode.Open);
        byte[] bytes_file = new byte[fileStream.Length];
        int count = fileStream.ReadAtLeast(bytes_file, bytes_file.Length, false);
        // The buffer is sized to the file, so the whole file is read and decoded.
        string txtStr = Encoding.UTF8.GetString(bytes_file, 0, count);
        fileStream.Close();
        list = GetData(filepath, txtStr);
        return list;
    }

    //处理数据
    private static List<Dictionary<string, string>> GetData(string filepath, string txt)
    {
        List<Dictionary<string, string>> listDic = new List<Dictionary<string, string>>();
        //字段
        string[] temp = null;
        //一行行
        string[] line = null;
        //字段长度
        int key_count = 0;

        try
        {
            // Only "\r\n" ends a line, so a file with bare "\n" endings comes through as one
            // header line and no rows; blank lines are dropped by RemoveEmptyEntries.
            line = txt.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            temp = line[0].Split(',');
            key_count = temp.Length;
        }
        catch
        {
            Debug.LogError(filepath + "编码格式有问题");
        }

        for (int i = 1; i < line.Length; i++)
        {
            if (string.IsNullOrEmpty(line[i]))
                continue;
            // Rows whose first cell is empty, such as ",x,y", are skipped too.
            if (line[i][0] == ',')
                continue;
            try
            {
                string[] items = line[i].Split(',');

                Dictionary<string, string> dic = new Dictionary<string, string>();

                // Only as many cells as there are headers are read, so extra cells are ignored. A
                // row with fewer cells throws on items[j] and is dropped by the empty catch: with
                // header "id,name", row "1,Sun" gives {id:1, name:Sun} and row "2" is skipped.
                // Repeated header names make Add throw and drop the row.
                for (int j = 0; j < key_count; j++)
                {
                    dic.Add(temp[j], items[j]);
                }
                listDic.Add(dic);
            }
            catch
            {
            }
        }
        return listDic;
    }

    private static string[] GetRow(string line, int cnt)
    {
        //处理""
        line.Replace("\"\"", "\"");
        //将原始分割的合并还原
        string[] spLine = line.Split(',');
        // When the plain split already gives the expected count, the pieces are returned
        // untouched, quotes included.
        if (spLine.Length == cnt)
            return spLine;
        //存储合并后的字符串
        List<string> newLine = new List<string>();
        //存储单行中""的个数
        int sum = 0;
        int startIndex = 0;
        //是否是换行符引起的""中存在的逗号
        bool isWrap = false;
        for (int i = 0; i < spLine.Length; i++)
        {
            //如果没有""认为不是次引起的问题，判断是否是正常单位中的换行符
            if (spLine[i].IndexOf("\"") == -1 || !isWrap && spLine[i][0] != '"')
            {
                newLine.Add(spLine[i]);
            }
            else
            {
                sum = 0;
                string tempLine = spLine[i];
                for (int x = 0; x < tempLine.Length; x++)
                {
                    if (tempLine[x] == '"')
                        sum++;
                }
                // An even quote count means the quoted field opens and closes inside this piece.
                if (sum % 2 == 0)
                {
                    newLine.Add(spLine[i]);
                }
                else
                {
                    isWrap = true;
                    startIndex = i;
                    i++;
                    // An odd count opens a field that spans commas. Later pieces add their quotes
                    // to sum until one ends with a quote and the total is even, and the pieces
                    // from startIndex to there are joined with commas. With cnt 3, a,"b,c",d
                    // splits into a | "b | c" | d; c" brings sum to 2, giving a | "b,c" | d with
                    // the quotes kept.
                    for (i = startIndex + 1; i < spLine.Length; i++)
                    {
                        string tempLine1 = spLine[i];
                        for (int x = 0; x < tempLine1.Length; x++)
                        {
                            if (tempLine1[x] == '"')
                                sum++;
                        }
                        //判断是否是换行符中的结束符
                        if (spLine[i][spLine[i].Length - 1] == '"' && sum % 2 == 0)
                        {
                            StringBuilder newStr = new StringBuilder();
                            for (; startIndex <= i; startIndex++)
                            {
                                newStr.Append(spLine[startIndex]);
                                if (startIndex != i)
                                    newStr.Append(",");
                            }
                            newLine.Add(newStr.ToString());
                            break;
                        }
                    }
                }
            }
        }
        return newLine.ToArray();
    }
    
    //解析事件相关的，子类中可拓展方法来进行解析
    //格式如：ChangeDialog(3),Func(5,2.0),Func(),
    public static List<EventScripts> ParseScript(string script, char c = ',')
    {
        List<EventScripts> scripts = new List<EventScripts>();
        // All spaces are removed, including those inside parameter values.
        script = script.Replace(" ", "");

        if (script.IndexOf("(") == -1 || script.IndexOf(")") == -1)
        {
            return scripts;
        }
        // Only the first "{" and the first "}" are removed; any others stay in the text.
        if (script.IndexOf("{")!=-1)
        {
            script=script.Remove(script.IndexOf("{"), 1);
        }
        if (script.IndexOf("}") != -1)
        {
            script = script.Remove(script.IndexOf("}"), 1);
        }
        //去除换行符和tab
        script = Regex.Replace(script, @"[\r\n\t]*", "");

        while (script.Length > 0)
        {
            int indexLeft = script.IndexOf("(");
            int indexRight = script.IndexOf(")");
            int paramsLength = indexRight - indexLeft - 1;
            // Text before the first "(" is the name, and each pass removes everything up to the
            // first ")" and the separators after it.
            string func = script.Substring(0, indexLeft);
            string param = script.Substring(indexLeft + 1, paramsLength);

            // TrimStart drops every leading separator, so a trailing comma as in "Func()," leaves
            // an empty string and ends the loop.
            script = script.Remove(0, indexRight + 1).TrimStart(c);

            EventScripts es = new EventScripts();

            // Parameters are split on the same character that separates calls: "Func(5,2.0)"
            // yields ["5","2.0"] and "Func()" yields one empty string. The string[] passes as
            // Object[] by array covariance, and EventScripts casts it back.
            scripts.Add(es.Initialization(func, param.Split(c)));
        }
        return scripts;
    }

    //根据分隔符来分类
    public static string[] SplitString(string str, char c)
    {
        return str.Split(c);
    }

    public static string[] ReadLinesCsv(string filepath)
    {
        // Reads the file as ReadLocalCsv does but returns whole lines, header included, without
        // splitting them into cells.
        string[] strs = new string[0];
        string path = Application.dataPath + "/" + filepath + ".csv";

        if (!File.Exists(path))
        {
            Debug.LogError("找不到配置文件：" + path);
            return strs;
        }

        FileStream fileStream = File.Open(path, FileMode.Open);
        byte[] bytes_file = new byte[fileStream.Length];
        int count = fileStream.ReadAtLeast(bytes_file, bytes_file.Length, false);
        string txtStr = Encoding.UTF8.GetString(bytes_file, 0, count);
        fileStream.Close();
        strs = ReadCsvLine(filepath, txtStr);
        return strs;
    }
    public static string[] ReadCsvLine(string filepath, string txt)
    {
        //字段
        string[] temp = new string[0];
        try
        {
            // As in GetData, only "\r\n" breaks lines and empty lines are removed.
            temp = txt.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        }
        catch
        {
            Debug.LogError(filepath + "编码格式有问题");
        }
        return temp;
    }
}
