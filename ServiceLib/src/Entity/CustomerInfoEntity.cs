/*
 * Groups what is held about one customer into a single object: a charge summary, lists of cars and
 * houses, and service counts, each a reference set from outside. Its CustomerID is stored
 * separately from the one inside Charge, and nothing keeps the two equal.
 */
using System.Web;
using System.Xml.Serialization;
using System.Collections.Generic;
using BelleRia;
using BelleRia.Base;
namespace ServiceLib.Entity
{
    public class CustomerInfoEntity : NSEntityBase
    {
        private long _CustomerID;

        public long CustomerID
        {
            get { return _CustomerID; }
            set { _CustomerID = value; }
        }

        private CustomerChargeEntity _Charge;

        public CustomerChargeEntity Charge
        {
            get { return _Charge; }
            set { _Charge = value; }
        }


        /// <summary>
        /// Cars and Houses start as null, not as empty lists, until a caller assigns them, as do
        /// Charge and Service.
        /// </summary>
        private List<CarEntity> _Cars;

        public List<CarEntity> Cars
        {
            get { return _Cars; }
            set { _Cars = value; }
        }

        private List<HouseEntity> _Houses;

        public List<HouseEntity> Houses
        {
            get { return _Houses; }
            set { _Houses = value; }
        }

        private ServiceCountEntity _Service;

        public ServiceCountEntity Service
        {
            get { return _Service; }
            set { _Service = value; }
        }
    }
}
