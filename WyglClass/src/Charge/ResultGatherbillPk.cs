/*
 * Result holding a success flag, error text, and a list of entries, each with one pk string.
 */
using System.Collections.Generic;

namespace WyglClass.Charge
{
    public class ResultGatherbillPk
    {
        public string issuccess { get; set; }

        public string errinfo { get; set; }

        public List<ResultGatherbillPkData> data { get; set; }
    }

    public class ResultGatherbillPkData
    {
        public string pk { get; set; }
    }
}
