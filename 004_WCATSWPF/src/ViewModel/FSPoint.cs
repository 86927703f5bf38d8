/*
 * Holds one timeline sample as public fields that the chart, cursor and parameter code read
 * directly.
 */
namespace WCATSWPF.ViewModel
{
    public class FSPoint
    {
        public FSPoint()
        {
        }

        public int time;
        public double cjjg;
        public double cjjj;
        public long cjsl;
        public double cjje;
    }
}
