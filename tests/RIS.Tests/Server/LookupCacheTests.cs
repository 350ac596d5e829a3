/*
 * Checks the data store's lookup table cache. A lookup read twice, once by its upper-cased name,
 * must come back as the same object after one GetLookupTable server call, counted through the
 * BeforeWSCall hook. Saving a changed table must raise LookupTableChanged with the upper-cased
 * DataSet name, and later reads give a fresh copy holding the server's key. A change saved in a
 * second store must reach the first at its next lookup control check. Each test unhooks its
 * handlers, and the last restores the description and clears the control state.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Xunit;

namespace RIS.Tests.Server
{
    public class LookupCacheTests
    {
        [Fact]
        public void A_lookup_table_is_read_from_the_server_once_then_from_the_cache()
        {
            RISDataStore store = RISDataStore.getInstance();
            // Clearing the control state first is needed for exactly one server call to be
            // counted.
            store.clearLookupTableControl();
            var calls = new List<string>();
            ServiceWse.WSCall count = (name, args) => calls.Add(name);
            ServiceWse.BeforeWSCall += count;
            try
            {
                Modality first = (Modality)store.getLookupTable("Modality");
                // Callers also ask by the upper-cased name.
                Modality again = (Modality)store.getLookupTable("MODALITY");

                Assert.Same(first, again);
                Assert.Single(calls, "GetLookupTable");
                Assert.Equal("CT1", first.MODALITY.FindByMODALITY_KEY(1).CODE);
            }
            finally
            {
                ServiceWse.BeforeWSCall -= count;
            }
        }

        [Fact]
        public void updateLookupTable_keeps_the_change_and_raises_LookupTableChanged()
        {
            RISDataStore store = RISDataStore.getInstance();
            DeliveryMethod methods = (DeliveryMethod)store.getLookupTable("DeliveryMethod");
            // -1 is the new row's key until it is saved; the assertion below expects a positive
            // key from the server.
            methods.DELIVERY_METHOD.AddDELIVERY_METHODRow(-1m, "Courier");
            var told = new List<string>();
            RISDataStore.LookupTableChangedHandler listen = lookups => told.AddRange(lookups);
            store.LookupTableChanged += listen;
            try
            {
                store.updateLookupTable(methods);

                // The availability screens compare the upper-cased DataSet name.
                Assert.Contains("DELIVERYMETHOD", told);
                DeliveryMethod reread = (DeliveryMethod)store.getLookupTable("DeliveryMethod");
                Assert.NotSame(methods, reread);
                DeliveryMethod.DELIVERY_METHODRow courier = reread.DELIVERY_METHOD.Single(r => r.DESCRIPTION == "Courier");
                Assert.True(courier.DELIVERY_METHOD_KEY > 0);
                // The added row is deleted and saved again, so the seed table is left as it was.
                courier.Delete();
                store.updateLookupTable(reread);
                Assert.DoesNotContain(((DeliveryMethod)store.getLookupTable("DeliveryMethod")).DELIVERY_METHOD, r => r.DESCRIPTION == "Courier");
            }
            finally
            {
                store.LookupTableChanged -= listen;
            }
        }

        [Fact]
        public void A_table_changed_in_another_session_is_dropped_from_the_cache_at_the_next_control()
        {
            RISDataStore store = RISDataStore.getInstance();
            // Reading Status here puts it in this store's cache, so the later control check has
            // something to drop.
            store.getLookupTable("Status");
            RISDataStore other = RISDataStore.getNewInstance();
            Status theirs = (Status)other.getLookupTable("Status");
            string before = theirs.STATUS.FindBySTATUS_KEY(10).DESCRIPTION;
            theirs.STATUS.FindBySTATUS_KEY(10).DESCRIPTION = "Stopped";
            other.updateLookupTable(theirs);
            var told = new List<string>();
            RISDataStore.LookupTableChangedHandler listen = lookups => told.AddRange(lookups);
            store.LookupTableChanged += listen;
            try
            {
                // The control check is what finds the other session's change and raises the event;
                // the next read then fetches the new description.
                store.getLookupTableControl();

                Assert.Contains("STATUS", told);
                Assert.Equal("Stopped", ((Status)store.getLookupTable("Status")).STATUS.FindBySTATUS_KEY(10).DESCRIPTION);
            }
            finally
            {
                store.LookupTableChanged -= listen;
                theirs.STATUS.FindBySTATUS_KEY(10).DESCRIPTION = before;
                other.updateLookupTable(theirs);
                store.clearLookupTableControl();
            }
        }
    }
}
