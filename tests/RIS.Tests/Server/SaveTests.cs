/*
 * Builds a new order in a DataSetContainer with one requested procedure and one step, all under
 * negative keys, saves it through orderCreated and reads it back. The returned order key must be
 * positive. The step must come back with a positive ID and status key 1, and the site worklist for
 * the order must carry the step's description.
 */
using System;
using System.Data;
using System.Linq;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Xunit;

namespace RIS.Tests.Server
{
    public class SaveTests
    {
        [Fact]
        public void A_new_order_is_saved_under_a_new_key_and_read_back_with_its_study()
        {
            RISDataStore store = RISDataStore.getInstance();
            DataSetContainer dsc = new DataSetContainer { orderDetail = new OrderDetail(), spsDetail = new SPSDetail() };
            OrderDetail.ORDERSRow order = dsc.orderDetail.ORDERS.NewORDERSRow();
            order.ORDER_KEY = -1;
            order.PATIENT_PERSON_KEY = 202;
            order.REQUEST_DATETIME = DateTime.Now;
            dsc.orderDetail.ORDERS.AddORDERSRow(order);
            SPSDetail.REQUESTED_PROCEDURERow procedure = dsc.spsDetail.REQUESTED_PROCEDURE.NewREQUESTED_PROCEDURERow();
            procedure.REQUESTED_PROCEDURE_ID = -1;
            procedure.RP_CODE_KEY = 11002;
            procedure.PATIENT_PERSON_KEY = 202;
            dsc.spsDetail.REQUESTED_PROCEDURE.AddREQUESTED_PROCEDURERow(procedure);
            SPSDetail.SPSRow step = dsc.spsDetail.SPS.NewSPSRow();
            step.SPS_ID = -1;
            // The step points at the procedure by its temporary key -1, so the link exists before
            // either row has a server key.
            step.REQUESTED_PROCEDURE_ID = -1;
            step.SPS_CODE_KEY = 11002;
            step.MODALITY_KEY = 1;
            step.DESCRIPTION = "CT Chest";
            dsc.spsDetail.SPS.AddSPSRow(step);

            // The whole container is saved in one call, which returns the new order key used for
            // every read below.
            decimal orderKey = store.orderCreated(dsc);

            Assert.True(orderKey > 0);
            DataSetContainer back = store.getOrderDetail(orderKey);
            Assert.Equal(202m, back.orderDetail.ORDERS.Single().PATIENT_PERSON_KEY);
            SPSDetail.SPSRow saved = back.spsDetail.SPS.Single();
            Assert.True(saved.SPS_ID > 0);
            Assert.Equal(1m, saved.STATUS_KEY);
            DataRow row = store.getSiteWorklistByOrder(orderKey).Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal("CT Chest", row["DESCRIPTION"]);
        }
    }
}
