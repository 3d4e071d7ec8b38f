/*
 * Measures wall-clock time: funcDateTimeStart records a start, and either funcCalTimeSpan overload
 * takes the time elapsed since that start.
 */
namespace PersonalDocumentManage
{
    using System;

    static class ClsDebug
    {
        static DateTime dtStart = new DateTime();

        static public void funcDateTimeStart()
        {
            dtStart = DateTime.Now;
        }

        static public void funcCalTimeSpan()
        {
            funcCalTimeSpan("");
        }

        static public void funcCalTimeSpan(string comment)
        {
            DateTime dtEnd = DateTime.Now;
            TimeSpan tsSpan = dtEnd - dtStart;
        }
    }
}
