/*
 * Wraps a data-service event, recording its type once at construction; outside code can read but
 * not replace either property.
 */
using CATSBizManager_CSharp;

namespace WCATSWPF.DataService
{
    public class DataServiceEvent
    {
        public DataServiceEventType EventType { get; private set; }
        public object EventContent { get; private set; }

        public DataServiceEvent(DataServiceEventType eventType)
        {
            EventType = eventType;
        }
    }
}
