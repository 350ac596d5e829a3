namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar
{
    /// <summary>
    /// Which modalities a scheduling screen offers for the studies it schedules.
    /// </summary>
    public enum FilterModeEnum
    {
        /// <summary>Modalities of the scheduling group that can do the selected studies.</summary>
        Normal,
        /// <summary>As Normal, for the scheduling group of the study's modality.</summary>
        ModalitySchedule,
        /// <summary>As Normal, for the given scheduling group.</summary>
        BySchedulingGroup,
        /// <summary>As Normal, when an order's schedule is edited.</summary>
        EditOrderSchedule,
        /// <summary>Modalities of the scheduling group, whatever the studies.</summary>
        allModalities,
        /// <summary>Modalities of every scheduling group that can do the studies.</summary>
        AllAvailableFacilities,
        /// <summary>Modalities of the protocol's organization that can do the studies.</summary>
        Protocol,
        /// <summary>As Protocol, for several protocols.</summary>
        Protocols,
        /// <summary>Modalities whose resources can do the studies.</summary>
        Resources,
        /// <summary>Modalities on demand: the study's own modality.</summary>
        Demand,
        /// <summary>No modality is offered.</summary>
        ExcludeAll
    }
}
