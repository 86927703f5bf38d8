/*
 * Read-only view of a single KXPoint for a cursor readout. Each property builds a new UIDate,
 * UITime or UIPrice from the wrapped point on every read, and every price is paired with the
 * point's sspjg. Because fields are read at access time, later changes to the point show up on the
 * next read.
 */
using WCATSWPF.Common; 
using WCATSWPF.ViewModel;
namespace WCATSWPF.ViewModel
{
    public class KXCursor
    {
        KXPoint _point;
        public UIDate Date
        {
            get
            {
                return new UIDate(_point.nDate);
            }
        }
        public UITime Time
        {
            get
            {
                return new UITime(_point.nTime);
            }
        }
        public UIPrice Spjg
        {
            get
            {
                return new UIPrice(_point.spjg,_point.sspjg);
            }
        }
        public UIPrice Kpjg
        {
            get
            {
                return new UIPrice(_point.kpjg, _point.sspjg);
            }
        }
        public UIPrice Zgjg
        {
            get
            {
                return new UIPrice(_point.zgjg, _point.sspjg);
            }
        }
        public UIPrice Zdjg
        {
            get
            {
                return new UIPrice(_point.zdjg, _point.sspjg);
            }
        }
        public KXCursor(KXPoint point)
        {
            _point = point;
        }
    }
}
