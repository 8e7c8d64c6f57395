/*
 * Holds one passive's type, whether it is active, and the star count that unlocks it, all set once
 * through the constructor and exposed read-only.
 */
using static JALLEVIO.StickmanArcher.Data.Constant;

namespace JALLEVIO.StickmanArcher.Passive
{
    [System.Serializable]
    public class Passive
    {
        private PassiveEnum passive;
        private bool     active;
        private int starUnlock;
        /// <summary>
        /// Leaves the type at its enum default, inactive and with an unlock of 0.
        /// </summary>
        public Passive()
        {
        }
        public Passive(PassiveEnum _passive, bool _active, int starUnlock)
        {
            this.passive = _passive;
            this.active  = _active;
            this.starUnlock = starUnlock;
        }
        public PassiveEnum PassiveType
        {
            get { return passive; }
        }
        public bool Active
        {
            get { return active; }
        }
        public int StarUnLok
        {
            get { return starUnlock; }
        }
    }
}
