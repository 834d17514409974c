/*
 * Loads a CSV text asset from Resources and splits each line on commas that are not inside double
 * quotes, then strips every quote character from each field. One overload returns the whole table
 * as a grid, and the other returns a single column. Both split lines on CRLF, CR or LF.
 */
using UnityEngine;
using SimpleJSON;
using System.Text.RegularExpressions;
using System;
using System.IO;

namespace Assets.Scripts
{
    public class StringReader
    {
        /// <summary>
        /// Matches a comma only when an even number of quotes follows it on the line, which means
        /// the comma is outside any quoted field. For example, a,"b,c",d gives a, b,c and d.
        /// </summary>
        private static string pattern = ",(?=(?:[^\"]*\"[^\"]*\")*(?![^\"]*\"))";

        public StringReader()
        {

        }

        public static string[,] LoadCSV(string sFilePath)
        {
            TextAsset data = Resources.Load<TextAsset>(sFilePath);
            string content = data.ToString();
            string[] lines = content.Split(new string[] { "\r\n", "\r", "\n" }, System.StringSplitOptions.None);

            string[,] returnString = null;
            for (int i = 0; i < lines.Length; i++)
            {
                string[] values = Regex.Split(lines[i].Substring(0, lines[i].Length), pattern);
                if (i == 0)
                {
                    // The column count comes from the first line's field count. Every row,
                    // including any empty trailing line, gets a slot.
                    returnString = new string[lines.Length, values.Length];
                }
                for (int j = 0; j < values.Length; j++)
                {
                    returnString[i, j] = values[j].Replace("\"", string.Empty);
                }
            }

            return returnString;
        }

        public static string[] LoadCSV(string sFilePath, int language)
        {   
            TextAsset data = Resources.Load<TextAsset>(sFilePath);
            string content = data.ToString();
            string[] lines = content.Split(new string[] { "\r\n", "\r", "\n" }, System.StringSplitOptions.None);

            string[] values = new string[lines.Length];
            for (int i = 0; i < lines.Length; i++)
            {
                string[] value = Regex.Split(lines[i].Substring(0, lines[i].Length), pattern);
                // The language index selects a column. A line with fewer fields gives an empty
                // string instead of throwing.
                values[i] = language < value.Length ? value[language].Replace("\"", string.Empty) : string.Empty;
            }

            return values;
        }
    }
}
