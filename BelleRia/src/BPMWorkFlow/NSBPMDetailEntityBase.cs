/*
 * Carries a task ID and term ID for a detail record through plain get/set properties, with no
 * checks; both stay 0 until assigned.
 */
namespace BelleRia.BPMWorkFlow
{
    public class NSBPMDetailEntityBase
    {
        private int _taskID;
        private int _termID;

        public int TaskID
        {
            get
            {
                return _taskID;
            }
            set
            {
                _taskID = value;
            }
        }

        public int TermID
        {
            get
            {
                return _termID;
            }
            set
            {
                _termID = value;
            }
        }
    }
}
