/*
 * Carries the identifiers of a patient, an order and a requested procedure, plus a patient name
 * and a user-entered ID, as event data. Values come from the constructors or the read-write
 * properties, and nothing is validated except that an empty user-entered ID is stored as null.
 */
using System;

namespace Velneto.LandeTor.UI.Utils
{
    public class EventPatientArgs: EventArgs
    {
        private Decimal mPatientPK;
        private Decimal mOrderID;
        private Decimal mRequestedProcID;
        private string mPatientName;
        private string mUserEnteredID;
        public Decimal getPatientPK
        {
            get { return mPatientPK; }
            set { mPatientPK = value; }
        }
        public Decimal getOrderID
        {
            get { return mOrderID; }
            set { mOrderID= value; }
        }
        public Decimal getRequestedProcID
        {
            get { return mRequestedProcID; }
            set { mRequestedProcID = value; }
        }
        /// <summary>
        /// Leaves the three decimals at 0 and both strings null until the properties are set.
        /// </summary>
        public EventPatientArgs()
        {
        }
        public string getPatientName
        {
            get { return mPatientName; }
            set { mPatientName = value; }
        }

        /// <summary>
        /// RIS-41362 Issue with Chrome closing without warning after viewing information
        /// </summary>
        public string getUserEnteredID
        {
            get { return mUserEnteredID; }
            set
            {
                // An empty string becomes null, so readers need only test for null; a null value
                // is stored as null as well.
                if (value == "")
                {
                    mUserEnteredID = null;
                }
                else
                {
                    mUserEnteredID = value;
                }
            }
        }

        public EventPatientArgs(Decimal aPatientPK, Decimal aOrderID, Decimal aRequestedProcID, string aPersonName)
        {
            mPatientPK = aPatientPK;
            mOrderID = aOrderID;
            mRequestedProcID = aRequestedProcID;
            mPatientName = aPersonName;
        }

        /// <summary>
        /// Leaves the patient name null.
        /// </summary>
        public EventPatientArgs(Decimal aPatientPK, Decimal aOrderID, Decimal aRequestedProcID)
        {
            mPatientPK = aPatientPK;
            mOrderID = aOrderID;
            mRequestedProcID = aRequestedProcID;
        }
    }
}
