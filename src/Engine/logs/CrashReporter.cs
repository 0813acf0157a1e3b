/*
 * Collects formatted exception reports in one shared instance and writes them to a text file on
 * request. ReportCrash stores a report and sets IsCrashReported, but nothing reaches disk until
 * SaveCrashReports runs, which ReportValueProblem also triggers after printing its own message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GameEngine.Engine.logs
{
    public class CrashReporter
    {
        /// <summary>
        /// The single instance is created when the type initializes; the private constructor
        /// prevents others.
        /// </summary>
        public static CrashReporter Instance { get; private set; } = new CrashReporter();
        public bool IsCrashReported { get; private set; }

        List<string> m_crashList;
        List<string> m_problemList;

        float m_timer;

        private CrashReporter()
        {
            IsCrashReported = false;
            m_crashList = new List<string>(10);
            m_problemList = new List<string>(10);
        }

        /// <summary>
        /// Reports stay in memory and this class never clears them, so each save writes every crash
        /// reported so far.
        /// </summary>
        public void ReportCrash(string methodName, Exception e)
        {
            string text = string.Format("Crash: {0}\n{1}", methodName, ParseException(0, e));

            Print(text);
            m_crashList.Add(text);

            IsCrashReported = true;
        }

        /// <summary>
        /// The message reads like "ValueProblem on Foo expected value &lt;0, 10&gt;, received: 12".
        /// It is not added to m_crashList, so the saved file holds only crash reports.
        /// </summary>
        public void ReportValueProblem<T>(string methodName, T fieldValue, T fieldValueMin, T fieldValueMax)
        {
            Print(String.Format("ValueProblem on {0} expected value <{1}, {2}>, received: {3}", methodName, fieldValueMin, fieldValueMax, fieldValue));

            SaveCrashReports();
        }

        private void Print(string text)
        {
        }

        /// <summary>
        /// Recursive: each level's lines are prefixed with level + 1 asterisks, "*" for the outer
        /// exception and "**" for its inner one, and inner exceptions follow the outer text.
        /// </summary>
        private string ParseException(int level, Exception e)
        {
            string text = "";
            string logLevelString = new string('*', level + 1);
            text += string.Format("{0} Level: {1}\n", logLevelString, level);

            if (e.Data != null)
            {
                text += string.Format("{0} Data: {1}\n", logLevelString, e.Data.ToString());
            }
            text += string.Format("{0} HResult: {1}\n", logLevelString, e.HResult.ToString());

            if (e.Source != null)
            {
                text += string.Format("{0} Source: {1}\n", logLevelString, e.Source);
            }
            if (e.Message != null)
            {
                text += string.Format("{0} Message: {1}\n", logLevelString, e.Message);
            }

            if (e.StackTrace != null)
            {
                text += string.Format("{0} Message: {1}\n", logLevelString, e.StackTrace.ToString());
            }

            if (e.InnerException != null)
            {
                text += string.Format("{0} InnerException:\n", logLevelString);
                text += ParseException(level + 1, e.InnerException);
            }

            return text;
        }

        /// <summary>
        /// Joins all crash reports with blank-line gaps and returns without touching the file when
        /// there are none; otherwise it creates or overwrites report.txt in the working directory.
        /// It awaits nothing, so it runs to completion on the caller's thread, and exceptions while
        /// writing are caught and end the method.
        /// </summary>
        public async void SaveCrashReports()
        {
            string filename = "report.txt";
            string everything = "";

            foreach(string crash in m_crashList)
            {
                everything += crash + "\n\n\n";
            }

            if (everything.Length == 0)
			{ 
				return;
			}

            try
            {
				using (FileStream fs = System.IO.File.Create(filename))
			    {
                    Byte[] info = new UTF8Encoding(true).GetBytes(everything);
                    fs.Write(info, 0, info.Length);

                    fs.Flush();
                    fs.Close();
                    return;
				}
			}
			catch(Exception e)
			{
			}
        }
    }
}
