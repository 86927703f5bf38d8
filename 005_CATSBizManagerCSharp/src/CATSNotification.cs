/*
 * Holds a notification's title, content, level, type and node, plus its StartDate and EndDate
 * values.
 */
using System;


namespace CATSBizManager_CSharp
{
    public class CATSNotification
    {
        public string Title;
        public string Content;
        public string Level;
        public string sType;
        public string Node;
        public DateTime StartDate;
        public DateTime EndDate;
    }
}
